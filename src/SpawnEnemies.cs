using UnityEngine;
using CoverShooter;

/// <summary>
/// The bots of an offline match, one on each spawn point after the players' own.
/// </summary>
public class SpawnEnemies : MonoBehaviour
{
    [SerializeField]
    int BotCount = 9;
    [SerializeField]
    string BotPrefab = "Bot";

    public void Awake2(Transform player)
    {
        if (!PhotonNetwork.offlineMode)
        {
            return;
        }
        Vector3[] points = GetComponent<IngameScript>().SpawnPoints;
        for (int i = 0; i < BotCount; i++)
        {
            Vector3 point = points[(i + 2) % points.Length];
            GameObject bot = PhotonNetwork.Instantiate(BotPrefab, point, Quaternion.LookRotation(new Vector3(0, point.y, 0) - point, Vector3.up), 0);
            bot.GetComponent<CharacterMotor>().PlayerName = "Bot " + (i + 1);
        }
    }
}
