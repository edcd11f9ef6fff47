/*
 * Stores two teams' scores per round in parallel arrays of 100 slots; AddScore writes both at
 * index roundsPlayed and then advances it.
 */
using UnityEngine;

public class TableRoundScore
{

		public int roundsPlayed;
		public int[] team1;
		public int[] team2;

		public TableRoundScore()
		{
				this.roundsPlayed = 0;
				this.team1 = new int[100];
				this.team2 = new int[100];
		}

		public void AddScore(int team1Score, int team2Score)
		{
				team1 [roundsPlayed] = team1Score;
				team2 [roundsPlayed] = team2Score;
				roundsPlayed++;
		}
}
