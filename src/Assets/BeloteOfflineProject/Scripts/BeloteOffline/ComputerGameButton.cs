using System.Linq;
using UnityEngine;

// The game-mode chooser's choice of a game against three computer players, at the strongest level the player has unlocked
// (level 0 at first; beating level n unlocks n + 1, GameNetworkController adds n to DefeatedBots).
public class ComputerGameButton : MonoBehaviour
{
	void OnClick()
	{
		GlobalGameObject game = GlobalGameObject.game;
		game.networkGame = false;
		game.aiDifficulty = game.aIManager.DefeatedBots.Count == 0 ? 0 : game.aIManager.DefeatedBots.Max() + 1;
		game.LoadScene("GameScene");
	}
}
