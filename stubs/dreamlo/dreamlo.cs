// Stand-in for dreamlo, a web leaderboard and promo code service: not the service; the scene's
// board keeps every score it was sent, under the ids that were set.
using System.Collections.Generic;
using UnityEngine;

public class dreamloLeaderBoard : MonoBehaviour
{
    public string privateCode, publicCode;
    public readonly List<string[]> sent = new List<string[]>();

    public static dreamloLeaderBoard GetSceneDreamloLeaderboard() { return FindObjectOfType<dreamloLeaderBoard>(); }

    public void SetIDs(string privateCode, string publicCode)
    {
        this.privateCode = privateCode;
        this.publicCode = publicCode;
    }

    /// <summary>Kept as { private id, public id, name, score }.</summary>
    public void AddScore2(string playerName, int totalScore) { sent.Add(new[] { privateCode, publicCode, playerName, totalScore.ToString() }); }
}

public class dreamloPromoCode : MonoBehaviour
{
    public static dreamloPromoCode GetSceneDreamloPromoCode() { return FindObjectOfType<dreamloPromoCode>(); }
}
