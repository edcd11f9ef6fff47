/*
 * Profile popup filled on Reset: if otherUser is set it shows that user once, then clears
 * otherUser and otherUserId so the next Reset falls back to the local player. For another user the
 * change-name button hides and add-friend shows only when the id is known and not already a
 * friend; for the local player change-name shows and add-friend hides. AddFriend sends a request
 * for the shown user and reports the API's answer.
 */
using UnityEngine;
using ArabicSupport;
using I2.Loc;

// Profile popup: the player's own profile, or another player's (otherUser, set by MenuManager) until it closes
public class NGUIProfileBehaviour : NGUIMenuBehaviour {

	public string otherUserId;
	public BeloteAPI.BeloteAPIUser otherUser;
	// set when leaving for the store's packs tab, which then scrolls to the change-name pack
	public bool scrollChangeName;

	public UILabel nameLabel;
	public UILabel levelLabel;
	public UIProgressBar expBar;
	public UILabel moneyLabel;
	public UILabel gamesLabel;
	public UILabel gamesWonLabel;
	public UISprite avatar;
	public UISprite rankSprite;
	public GameObject premiumBadge;
	public GameObject changeNameButton;
	public GameObject addFriendButton;

	private string shownUserId;

	protected override void Reset() {
		GlobalGameObject game = GlobalGameObject.game;
		if (otherUser != null) {
			Show(otherUser.name, otherUser.activeAvatar, new GameExperienceManager(otherUser.exp), otherUser.money, otherUser.noGames, otherUser.gamesWon, otherUser.elo, otherUser.isPremium);
			// Kept in shownUserId because AddFriend runs after the public fields are cleared.
			shownUserId = otherUserId;
			otherUser = null;
			otherUserId = null;
			changeNameButton.SetActive(false);
			addFriendButton.SetActive(shownUserId != null && !game.friNotiManager.friendIds.Contains(shownUserId));
		} else {
			Show(game.userName, game.storeManager.AvatarIndex, game.experienceManager, game.moneyManager.Money, game.profileManager.NoGames, game.profileManager.GamesWon, game.elo, game.storeManager.HasPremiumPack());
			shownUserId = null;
			changeNameButton.SetActive(true);
			addFriendButton.SetActive(false);
		}
	}

	private void Show(string userName, int avatarIndex, GameExperienceManager xp, int money, int noGames, int gamesWon, int elo, bool isPremium) {
		nameLabel.text = userName;
		avatar.spriteName = "avatar" + avatarIndex;
		levelLabel.text = "Lvl. " + xp.Level;
		// Fill is the experience inside the current level over that level's total, so 50 of 200
		// gives 0.25.
		expBar.value = (float)xp.Exp / xp.GetLevelExp();
		moneyLabel.text = money + "";
		gamesLabel.text = noGames + "";
		gamesWonLabel.text = gamesWon + "";
		GlobalGameObject.game.RankSpriteUpdate(rankSprite, GlobalGameObject.game.GetEloRank(elo));
		premiumBadge.SetActive(isPremium);
	}

	public void ChangeName() {
		scrollChangeName = true;
		Close();
		menuManager.OpenStorePacksMenu();
	}

	public void AddFriend() {
		NetworkLoadingBehaviour.Instance.StartLoading(false);
		GlobalGameObject.game.api.AddFriend(shownUserId, delegate(BeloteAPI.BeloteAPIError error) {
			NetworkLoadingBehaviour.Instance.EndLoading();
			// On success the button hides so the request isn't sent twice from this view, and the
			// player's level goes to analytics.
			if (error == null) {
				addFriendButton.SetActive(false);
				GlobalGameObject.game.ShowMessage("Friend request sent");
				GlobalGameObject.game.analyticsManager.RequestedFriend(GlobalGameObject.game.experienceManager.Level);
			} else if (error.code == 7) {
				GlobalGameObject.game.ShowMessage(ArabicFixer.Fix(LocalizationManager.GetTermTranslation("Friend already added")));
			} else if (error.code == 10) {
				GlobalGameObject.game.ShowMessage(ArabicFixer.Fix(LocalizationManager.GetTermTranslation("User Blocked Friend Requests")));
			} else {
				GlobalGameObject.game.ShowMessage("Error adding friend");
			}
		});
	}
}
