/*
 * Offline game screen against computer players: Start fills the west, north and east seats with AI
 * profiles labelled 1# to 3#, and the profile, friend and gift actions are overridden to use those
 * profiles. A negative id from the network controller marks a bot seat; any other id shows the
 * local player's own stats. The winning screen also shows the newly unlocked AI, when there is
 * one.
 */
using ArabicSupport;
using I2.Loc;
using UnityEngine;

public class AISceneNGUIBehaviour : NGuiBehaviour {

	protected override void Start() {
		base.Start();
		SetBotInfo(HandCardPosition.WEST, "1# ");
		SetBotInfo(HandCardPosition.NORTH, "2# ");
		SetBotInfo(HandCardPosition.EAST, "3# ");
	}

	private void SetBotInfo(HandCardPosition pos, string prefix) {
		// The seat's AI comes from the network controller by the current difficulty; its level is
		// derived from the AI's total experience.
		GameProfileData aiProfile = GetAiProfile(GameNetworkController.networkInstance.GetAIForDifficulty(pos));
		SetPlayerInfo(pos, aiProfile.avatarIndex, prefix + aiProfile.name, new GameExperienceManager(aiProfile.totalExp).Level, false, aiProfile.elo);
	}

	public override void ShowProfile() {
		HandCardPosition position = GetClickedPlayer();
		int playerId = GameNetworkController.networkInstance.GetIdFromPosition(position);
		if (playerId < 0) {
			GameProfileData profile = GetAiProfile(GameNetworkController.networkInstance.GetAIForDifficulty(position));
			profilePopup.Show(profile.elo, profile.highestElo, profile.name, profile.money, profile.avatarIndex, profile.totalExp, profile.noGames, profile.gamesWon, playerId, profile.isPremium);
		} else {
			GlobalGameObject game = GlobalGameObject.game;
			profilePopup.Show(game.elo, game.highestElo, game.userName, game.moneyManager.Money, game.storeManager.AvatarIndex, game.experienceManager.TotalExp,
				game.profileManager.NoGames, game.profileManager.GamesWon, playerId, game.storeManager.HasPremiumPack());
		}
	}

	public override void AddFriend() {
		GameProfileData profile = GetAiProfile(GameNetworkController.networkInstance.GetAIForDifficulty(GetClickedPlayer()));
		// Shows the bot's name followed by a localized, Arabic-shaped refusal.
		GlobalGameObject.game.ShowMessage(profile.name + " " + ArabicFixer.Fix(LocalizationManager.GetTermTranslation("doesn't befriend humans")));
	}

	public override void SendGift() {
		GameProfileData profile = GetAiProfile(GameNetworkController.networkInstance.GetAIForDifficulty(GetClickedPlayer()));
		GlobalGameObject.game.ShowMessage(profile.name + " " + ArabicFixer.Fix(LocalizationManager.GetTermTranslation("doesn't accept gifts from humans")));
	}

	// The offline game passes the newly unlocked AI level (-1 for none) where the online game passes the money won.
	public override void ShowWinningScreen(int ourScore, int theirScore, int newAi, int myId, int myFriendId, int enemyId1, int enemyId2) {
		base.ShowWinningScreen(ourScore, theirScore, newAi, myId, myFriendId, enemyId1, enemyId2);

		Transform unlocked = winningScreen.transform.FindDeepChild("NewAI");
		// A newAi of -1 hides the NewAI block; 3, for example, shows "3# " and that AI's name.
		unlocked.gameObject.SetActive(newAi >= 0);
		if (newAi >= 0) {
			unlocked.GetComponentInChildren<UILabel>().text = newAi + "# " + GetAiProfile(newAi).name;
		}
	}
}
