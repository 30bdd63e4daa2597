using System;
using PlayFab.SharedModels;

namespace PlayFab.AuthenticationModels
{
    /// <summary>
    /// Identifies an entity by its id and type together.
    /// </summary>
    [Serializable]
    public class EntityKey
    {
        /// <summary>
        /// Unique ID of the entity.
        /// </summary>
        public string Id;

        /// <summary>
        /// Entity type. See https://playfab.com/docs/entity-key/#entity-types
        /// </summary>
        public string Type;
    }

    /// <summary>
    /// Client requests a new entity token for a different entity on behalf of the current entity.
    /// </summary>
    [Serializable]
    public class GetEntityTokenRequest : PlayFabRequestCommon
    {
        /// <summary>
        /// Entity to request the token for. Defaults to the entity this action is being performed on.
        /// </summary>
        public EntityKey Entity;
    }

    /// <summary>
    /// Returns the token together with the entity it applies to. The expiry is nullable and may be
    /// absent.
    /// </summary>
    [Serializable]
    public class GetEntityTokenResponse : PlayFabResultCommon
    {
        /// <summary>
        /// Entity the resulting token applies to.
        /// </summary>
        public EntityKey Entity;

        /// <summary>
        /// The entity authentication token.
        /// </summary>
        public string EntityToken;

        /// <summary>
        /// When the token expires. Clients should refresh the token before then.
        /// </summary>
        public DateTime? TokenExpiration;
    }
}
