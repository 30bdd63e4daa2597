using UnityEngine;
using CoverShooter;

/// <summary>
/// Ends the local player's match: on the last death the kill cam and the end screen follow; on a win
/// the winner and the end screen show.
/// </summary>
public class ResetOnDeath : MonoBehaviour
{
    public void OnDead()
    {
        CharacterMotor motor = GetComponent<CharacterMotor>();
        IngameManager manager = IngameManager.instance;
        bool win = FindObjectOfType<PlayerCounterGui>().win;
        if (!motor.isMyPlayer || manager.GameEnded || !(win || manager.DeathTimes.ContainsKey(motor.GetMyID())))
        {
            return;
        }
        manager.GameEnded = true;
        if (win)
        {
            GuiManager.instance.ShowWinner(motor.PlayerName);
            GuiManager.instance.ShowEndScreen();
        }
        else
        {
            manager.StartCoroutine("GameEndCounter");
        }
    }
}
