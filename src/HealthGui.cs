using UnityEngine;
using UnityEngine.UI;
using CoverShooter;

/// <summary>
/// Shows the health of the character in view: the local player's, or the one the kill cam follows.
/// </summary>
public class HealthGui : MonoBehaviour
{
    public static CharacterHealth characterHealth;
    [SerializeField]
    Text text;

    void Update()
    {
        if (!characterHealth && CharacterMotor.myPlayer)
        {
            characterHealth = CharacterMotor.myPlayer.GetComponent<CharacterHealth>();
        }
        if (characterHealth)
        {
            text.text = Mathf.CeilToInt(characterHealth.Health).ToString();
        }
    }
}
