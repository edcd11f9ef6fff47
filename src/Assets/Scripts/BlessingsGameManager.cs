/*
 * Shows a blessing sprite at each of four seats for players who have picked a blessing. Start
 * hides all four sprites. UpdateBlessings hides them again, then matches each player in
 * game.networkPlayers to a name label through the player's "name" property. The label's parent
 * object name then selects the South, West, North or East sprite.
 */
using UnityEngine;
using ArabicSupport;

public class BlessingsGameManager : MonoBehaviour {

	public UISprite southBlessing;
	public UISprite westBlessing;
	public UISprite northBlessing;
	public UISprite eastBlessing;
	public UILabel[] PlayersNamesLabels;

	// Use this for initialization
	void Start () {
		southBlessing.enabled = false;
		westBlessing.enabled = false;
		northBlessing.enabled = false;
		eastBlessing.enabled = false;
	}

	public void DisplayPlayersBlessings(string blessS , string blessW , string blessN , string blessE)
	{
	}

	/// <summary>
	/// All four are hidden first, so a player who no longer qualifies loses the sprite on this
	/// call.
	/// </summary>
	public void UpdateBlessings()
	{
		southBlessing.enabled = false;
		westBlessing.enabled = false;
		northBlessing.enabled = false;
		eastBlessing.enabled = false;
		
		foreach (PhotonPlayer p in GlobalGameObject.game.networkPlayers)
		{
			for (int j = 0; j < PlayersNamesLabels.Length; j++)
			{
				// Null slots in networkPlayers and players with no BlessingsIndex property are
				// skipped.
				if (p != null && p.customProperties["BlessingsIndex"] != null && p.customProperties["name"].ToString() == PlayersNamesLabels[j].text)
				{
					// Values below 1 leave the sprite hidden, and an index of 2 selects the sprite
					// named bless2.
					if ((int)p.customProperties["BlessingsIndex"] >= 1)
					{
						if (PlayersNamesLabels[j].transform.parent.name == "Player South")
						{
							southBlessing.enabled=true;
							southBlessing.spriteName="bless"+p.customProperties["BlessingsIndex"].ToString();
						}
						else if (PlayersNamesLabels[j].transform.parent.name == "Player West")
						{
							westBlessing.enabled=true;
							westBlessing.spriteName="bless"+p.customProperties["BlessingsIndex"].ToString();
						}
						else if (PlayersNamesLabels[j].transform.parent.name == "Player North")
						{
							northBlessing.enabled=true;
							northBlessing.spriteName="bless"+p.customProperties["BlessingsIndex"].ToString();
						}
						else if (PlayersNamesLabels[j].transform.parent.name == "Player East")
						{
							eastBlessing.enabled=true;
							eastBlessing.spriteName="bless"+p.customProperties["BlessingsIndex"].ToString();
						}
					}
				}
			}
		}

	}

}
