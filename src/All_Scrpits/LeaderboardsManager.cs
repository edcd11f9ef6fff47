using UnityEngine;

public class LeaderboardsManager : MonoBehaviour
{
    [HideInInspector]
    public int submittedElo;

    public void SubmitElo(int elo)
    {
        submittedElo = elo;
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
