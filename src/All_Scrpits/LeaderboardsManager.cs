/*
 * Logs each submitted elo and opens the leaderboard menu found in the scene, but only if that menu
 * exists and is hidden (alpha 0).
 */
using UnityEngine;

public class LeaderboardsManager : MonoBehaviour
{
    public void SubmitElo(int elo)
    {
        Debug.Log("Leaderboard: submitted elo " + elo);
    }

    public void ShowLeaderboards()
    {
        NGUILeaderboardsBehaviour leaderboards = FindObjectOfType<NGUILeaderboardsBehaviour>();
        if (leaderboards != null && leaderboards.leaderboardMenu.alpha == 0)
        {
            leaderboards.ToggleShow();
        }
    }
}
