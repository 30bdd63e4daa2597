// Stand-in for a vehicle kit's scene controller: a plain component that the match enables and disables.
using UnityEngine;

public class MSSceneControllerFree : MonoBehaviour { }
