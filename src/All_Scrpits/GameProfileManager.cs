/*
 * Keeps the player's lifetime game tally and rank values for the shared profile. Each win or loss
 * raises the game count and saves at once through the static GlobalGameObject.game, so that object
 * and its managers must exist before either call. Losses are never stored; they are derived as
 * games minus wins.
 */
using UnityEngine;
using ArabicSupport;

public class GameProfileManager {
    int noGames;
    int gamesWon;
    int noFriendsPlayed;
    int multiplayerGames;
    int dualMultiplayerGames;
    int lastRank;
    int highestRank;
    int currentNumberofNewtworkGameWon;

    public GameProfileManager (int noGames, int gamesWon, int lastRank, int highestRank, int currentNumberofNewtworkGameWon)
    {
        this.noGames = noGames;
        this.gamesWon = gamesWon;
        this.lastRank = lastRank;
        this.highestRank = highestRank;
        this.currentNumberofNewtworkGameWon = currentNumberofNewtworkGameWon;
    }

    /// <summary>
    /// Leaves every counter at zero; Load uses it when no save can be read.
    /// </summary>
    public GameProfileManager()
    {

    }

    public void wonGame()
    {
       gamesWon = gamesWon + 1;
        FinishedGame();
    }

    public void lostGame()
    {
        FinishedGame();
    }

    /// <summary>
    /// Both results end here. A win has already raised gamesWon before this counts the game, so one
    /// Save writes both totals.
    /// </summary>
    void FinishedGame()
    {
        noGames = noGames + 1;
        GlobalGameObject.game.Save();
    }

    public int NoGames
    {
        get
        {
            return noGames;
        }
    }

    public int GamesWon
    {
        get
        {
            return gamesWon;
        }
    }

    /// <summary>
    /// Derived value: 10 games with 4 won gives 6 lost.
    /// </summary>
    public int GamesLost
    {
        get
        {
            return noGames - gamesWon;
        }
    }

    public int NoFriendsPlayed
    {
        get
        {
            return noFriendsPlayed;
        }
    }

    public int MultiplayerGames
    {
        get
        {
            return multiplayerGames;
        }
    }

    public int DualMultiplayerGames
    {
        get
        {
            return dualMultiplayerGames;
        }
    }

    public int HighestRank
    {
        get
        {
            return highestRank;
        }

        set {
            highestRank = value;
        }
    }

    public int LastRank
    {
        get
        {
            return lastRank;
        }

        set
        {
            lastRank = value;
        }
    }

    public int CurrentNumberofNewtworkGameWon
    {
        get
        {
            return currentNumberofNewtworkGameWon;
        }

        set
        {
            currentNumberofNewtworkGameWon = value;
        }
    }
}
