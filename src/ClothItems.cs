using UnityEngine;

/// <summary>
/// The riders' clothes: hats and skins, by the ids the lobby stores.
/// </summary>
public class ClothItems : ScriptableObject
{
}
