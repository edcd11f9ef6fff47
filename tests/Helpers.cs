using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The Unity stand-in keeps static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	// A GameNetworkController from the Unity stand-in (its Start not run; its Awake finds no scene UI and
	// only logs that), holding the GameModel and a HandCards per player as startGameController joins them.
	public static GameNetworkController Controller()
	{
		// Clears the static state left by earlier tests before any object is built.
		Runtime.Reset();
		GameNetworkController gnc = new GameObject("GameController").AddComponent<GameNetworkController>();
		gnc.model = new GameModel();
		gnc.pcCards = new Dictionary<Player, HandCards>();
		// One hand per model player, keyed by the same Player objects the model holds.
		foreach (Player player in gnc.model.Players)
		{
			HandCards hand = new GameObject("Hand").AddComponent<ComputerHandCards>();
			hand.player = player;
			hand.model = gnc.model;
			gnc.pcCards[player] = hand;
		}
		return gnc;
	}
}
