/*
 * Builds the score table from the network controller's TableRoundScore and treats its arrays as
 * running totals, so each row shows a round's gain as the difference from the previous entry. Rows
 * are cloned from rowTemplate on demand and reused. When fewer rounds exist than rows, every row
 * is destroyed and rebuilt. A sum row appears after two or more rounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TableContentScript : MonoBehaviour
{
		public GameObject rowTemplate;
		public GameObject sum;
		public GameObject chatBlocker;
		private UIGrid roundsGrid;
		private List<GameObject> rows = new List<GameObject>();

		private void Awake()
		{
				roundsGrid = GetComponent<UIGrid>();
		}

		public void ReloadRows()
		{
				TableRoundScore tableRoundScore = GameNetworkController.networkInstance.tableRoundScore;
				if(tableRoundScore == null)
						return;
				int roundsPlayed = tableRoundScore.roundsPlayed;
				int totalScoreTeam1 = 0;
				int totalScoreTeam2 = 0;
				// Growing only appends rows, so existing rows are rewritten in place below.
				if (rows.Count > roundsPlayed)
				{
						foreach (GameObject go in rows)
								NGUITools.Destroy(go);
						rows = new List<GameObject>();
				}
				for (int i = 0; i < roundsPlayed; i++)
				{
						// Stored totals of 80 and then 162 give rows of 80 and 82; the sum row
						// then shows 162, the last total.
						int scoreTeam1 = i == 0 ? tableRoundScore.team1[i] : tableRoundScore.team1[i] - tableRoundScore.team1[i - 1];
						int scoreTeam2 = i == 0 ? tableRoundScore.team2[i] : tableRoundScore.team2[i] - tableRoundScore.team2[i - 1];
						if(rows.Count <= i)
						{
								GameObject row = NGUITools.AddChild(roundsGrid.gameObject, rowTemplate);
								rows.Add(row);
								row.SetActive(true);
						}
						Transform grid = rows[i].transform.Find("Grid").transform;
						grid.Find("team1").transform.GetComponent<UILabel>().text = scoreTeam1 + "";
						grid.Find("team2").transform.GetComponent<UILabel>().text = scoreTeam2 + "";
						rows[i].transform.Find("Round Grid/1").GetComponent<UILabel>().text = "  " + (i + 1);
						totalScoreTeam1 += scoreTeam1;
						totalScoreTeam2 += scoreTeam2;
				}
				if(roundsPlayed > 1)
				{
						sum.SetActive(true);
						Transform sumGrid = sum.transform.Find("Grid").transform;
						sumGrid.Find("team1").transform.GetComponent<UILabel>().text = totalScoreTeam1 + "";
						sumGrid.Find("team2").transform.GetComponent<UILabel>().text = totalScoreTeam2 + "";
						// Moves the sum row to the grid's last child index before Reposition, so
						// it follows the rows added in this call.
						sum.transform.SetSiblingIndex(roundsGrid.transform.childCount - 1);
						roundsGrid.Reposition();
				}
				else
				{
						sum.SetActive(false);
				}
		}

		public void ChangeChatBlocker()
		{
				// Checks the alpha of the panel two levels up. Above 0.5, chat is blocked and,
				// past seven rows, the view springs to y = 127 + 75 per extra row at strength 8,
				// so nine rows give y 277.
				if(transform.parent.parent.GetComponent<UIPanel>().alpha > 0.5f)
				{
						chatBlocker.SetActive(true);
						if(rows.Count > 7)
								SpringPanel.Begin(gameObject, new Vector3(0, 127 + (rows.Count - 7) * 75), 8);
				}
				else
				{
						chatBlocker.SetActive(false);
				}
		}
}
