using UnityEngine;

/// <summary>
/// The end screen. Its Animator moves it aside once the kill cam starts.
/// </summary>
public class EndScreenGui : MonoBehaviour
{
}
