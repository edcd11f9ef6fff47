/*
 * Holds the state of one game: two teams, the four players seated in a fixed array, the shared
 * trick table, the current player and dealer, the trump colour and the bid card. Seats alternate
 * between teams, so turn order and partner lookups are done with index arithmetic on the array.
 * prepareNextRound resets per-round state and moves the dealer and current player forward between
 * rounds. Setting BidCard notifies observers.
 */
using UnityEngine;

public class GameModel : Observable
{

	protected internal readonly Team firstTeam;
	protected internal readonly Team secondTeam;
	protected internal readonly Player[] players;
	protected internal readonly CardTable table;
	protected internal Player currentPlayer;
	protected internal Player currentDistributer;
	protected internal CardColor trumpColor;
	protected internal CardModel bidCard;

    protected internal int drawPoints;


	public GameModel()
	{
		firstTeam = new Team("Team 1", this);
		secondTeam = new Team("Team 2", this);
        drawPoints = 0;

		table = new CardTable();

		// Seats alternate teams (team 1, team 2, team 1, team 2), so partners sit two places
		// apart.
		players = new Player[4]; // Creating 4 players

        players[0] = firstTeam.FirstPlayer;
        players[0].ID = -1;
        players[1] = secondTeam.FirstPlayer;
        players[1].ID = -2;
        players[2] = firstTeam.SecondPlayer;
        players[2].ID = -3;
        players[3] = secondTeam.SecondPlayer;
        players[3].ID = -4;

        // The first player to act sits after the dealer, since getNextPlayer(players[3]) is
        // players[2].
        currentPlayer = players[2];
		currentDistributer = players[3];

	}

	public virtual Team FirstTeam
	{
		get
		{
			return firstTeam;
		}
	}

	public virtual Team SecondTeam
	{
		get
		{
			return secondTeam;
		}
	}

	public virtual Player CurrentPlayer
	{
		get
		{
			return currentPlayer;
		}
		set
		{
			currentPlayer = value;
		}
	}

	public virtual Player CurrentDistributer
	{
		get
		{
			return currentDistributer;
		}
		set
		{
			currentDistributer = value;
		}
	}

	public virtual Player[] Players
	{
		get
		{
			return players;
		}
	}

	/// <summary>
	/// Turn order moves down the array with wraparound: players[0] gives index -1, which maps to 4
	/// + -1 = 3. A player not in the array gives IndexOf -1, so index -2 maps to players[2].
	/// </summary>
	public virtual Player getNextPlayer(Player player)
	{
		int index = System.Array.IndexOf(players, player) - 1;
		return players[index < 0 ? 4 + index : index];
	}

	/// <summary>
	/// Two seats back wraps to the partner: 0 gives 2, 1 gives 3, 3 gives 1.
	/// </summary>
	public virtual Player getMyTeamMate(Player player)
	{
		int index = System.Array.IndexOf(players, player) - 2;
		return players[index < 0 ? 4 + index : index];
	}

	/// <summary>
	/// Three seats back is one seat forward: 0 gives 1, 3 gives 0.
	/// </summary>
	public virtual Player getMyFirstNonTeamMate(Player player)
	{
		int index = System.Array.IndexOf(players, player) - 3;
		return players[index < 0 ? 4 + index : index];
	}

	public virtual Player getMySecondNonTeamMate(Player player)
	{
		return getNextPlayer(player);
	}

	public virtual void nextPlayer()
	{
		CurrentPlayer = getNextPlayer(CurrentPlayer);
	}

	public virtual void nextDistributer()
	{
		CurrentDistributer = getNextPlayer(CurrentDistributer);
        Debug.Log("Supposed Distributer " + CurrentDistributer.ID);
    }

	public virtual CardColor TrumpColor
	{
		get
		{
			return trumpColor;
		}
		set
		{
			trumpColor = value;
		}
	}

	public virtual CardModel BidCard
	{
		get
		{
			return bidCard;
		}
		// Every assignment, null included, marks the model changed and notifies observers with the
		// new card.
		set
		{
			bidCard = value;
			setChanged();
			notifyObservers(value);
		}
	}

	public virtual Player Taker
	{
		get
		{
			foreach (Player player in players)
			{
				if (player.Taker)
				{
					return player;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Returns null for a player on neither team; getOppositeTeam would then throw on the null
	/// team.
	/// </summary>
	public virtual Team getTeam(Player player)
	{
		Team team = null;
		if (firstTeam.FirstPlayer.Equals(player) || firstTeam.SecondPlayer.Equals(player))
		{
			team = firstTeam;
		}
		else if (secondTeam.FirstPlayer.Equals(player) || secondTeam.SecondPlayer.Equals(player))
		{
			team = secondTeam;
		}
		return team;
	}

	public virtual Team getMyOppositeTeam(Player player)
	{
		return getOppositeTeam(getTeam(player));
	}

	public virtual Team getOppositeTeam(Team team)
	{
		Team opTeam = null;
		if (team.Equals(firstTeam))
		{
			opTeam = secondTeam;
		}
		else if (team.Equals(secondTeam))
		{
			opTeam = firstTeam;
		}
		return opTeam;
	}

	public virtual CardTable Table
	{
		get
		{
			return table;
		}
	}

    public virtual int DrawPoints
    {
        get
        {
            return drawPoints;
        }
        set
        {
            drawPoints = value;
        }
    }

	/// <summary>
	/// Clears taker flags and projects and resets trump and bid. It then moves the dealer unless
	/// the round was passed, so the same dealer deals again after a pass. The current player is set
	/// only after that step, to the seat after the dealer. Finally each player's entry in the
	/// network controller's pcCards is reset.
	/// </summary>
	public virtual void prepareNextRound(bool passedRound = false)
	{
        foreach (Player p in players)
        {
            p.IsTaker = false;
            p.hand.projects.Clear();
        }
		TrumpColor = CardColor.NONE;
		BidCard = null;
        if (!passedRound)
        { 
		    nextDistributer();
        }
        CurrentPlayer = getNextPlayer(CurrentDistributer);
        Debug.Log("Dist ID " + currentPlayer.ID);
        Debug.Log("Dist ID " + passedRound);
        foreach (Player p in Players)
        {
            GameNetworkController.networkInstance.pcCards[p].Reset();
        }
    }
}
