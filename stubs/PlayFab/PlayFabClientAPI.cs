// Stand-in for the PlayFab SDK: the client API and its models, backed by an in-process store.
namespace PlayFab { }
namespace PlayFab.ClientModels { }
