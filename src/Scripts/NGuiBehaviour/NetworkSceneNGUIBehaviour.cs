/*
 * Drives the in-game interface for a networked match. At start it fills the west, north and east
 * seats with AI profiles from the network controller, and it caches the level, percentage and
 * experience-slider widgets of the win and loss screens. Clicks on a player (profile, friend,
 * gift) turn the clicked seat into a network id: a negative id is treated as an AI seat, and any
 * other id is matched against PhotonNetwork.playerList so its custom properties can be read.
 * Rematch votes count up to four, at which point scores reset and a new game starts. The end
 * screens point a shared set of animated fields at the winning or losing widgets, and Update then
 * moves the earned experience into those widgets over time.
 */
using ArabicSupport;
using UnityEngine;

public class NetworkSceneNGUIBehaviour : NGuiBehaviour {

    protected override void Start()
    {
        base.Start();

        // Seats are labelled "1# ", "2# " and "3# " in west, north, east order. Each level comes
        // from a fresh GameExperienceManager built from that AI's total experience.
        GameProfileData aiProfile = GetAiProfile(GameNetworkController.networkInstance.GetAIForDifficulty(HandCardPosition.WEST));
        SetPlayerInfo(HandCardPosition.WEST, aiProfile.avatarIndex,
                      "1# " + aiProfile.name,
                      new GameExperienceManager(aiProfile.totalExp).Level,
                      false,
                      aiProfile.elo);

        aiProfile = GetAiProfile(GameNetworkController.networkInstance.GetAIForDifficulty(HandCardPosition.NORTH));
        SetPlayerInfo(HandCardPosition.NORTH, aiProfile.avatarIndex, "2# " + aiProfile.name,
                      new GameExperienceManager(aiProfile.totalExp).Level, false,
                      aiProfile.elo);

        aiProfile = GetAiProfile(GameNetworkController.networkInstance.GetAIForDifficulty(HandCardPosition.EAST));
        SetPlayerInfo(HandCardPosition.EAST, aiProfile.avatarIndex, "3# " + aiProfile.name,
                      new GameExperienceManager(aiProfile.totalExp).Level, false,
                      aiProfile.elo);


		// These cached widgets are copied into the animated fields by ShowWinningScreen and
		// ShowLossScreen, so Start must have run before either end screen is shown.
		winningLevel = winningScreen.transform.FindDeepChild ("Level").GetComponent<UILabel>();
		lossLevel = lossScreen.transform.FindDeepChild ("Level").GetComponent<UILabel>();
		
		winningPercentage = winningScreen.transform.FindDeepChild ("Percentage").GetComponent<UILabel>();
		lossPercentage = lossScreen.transform.FindDeepChild ("Percentage").GetComponent<UILabel>();

		winningSlider = winningScreen.transform.FindDeepChild ("ExpSlider").GetComponent<UIProgressBar>();
		lossSlider = lossScreen.transform.FindDeepChild ("ExpSlider").GetComponent<UIProgressBar>();
    }

    /// <summary>
    /// Gives the seat the AI profile the controller assigns to it. WEST gets an Arabic prefix with
    /// "1#", NORTH " 2#", EAST " 3#" and any other seat " 4#". Each label passes through
    /// ArabicFixer.Fix first, and the AI name is appended after fixing.
    /// </summary>
    public void ReplacePlayerWithBot(HandCardPosition pos)
    {
        GameProfileData aiProfile = GetAiProfile(GameNetworkController.networkInstance.GetAIForDifficulty(pos));
        SetPlayerInfo(pos, aiProfile.avatarIndex,
                    ((pos == HandCardPosition.WEST) ? ArabicFixer.Fix("لاعب آلي 1#") :
                    ((pos == HandCardPosition.NORTH) ? ArabicFixer.Fix(" 2#") :
                     (pos == HandCardPosition.EAST) ? ArabicFixer.Fix(" 3#") : ArabicFixer.Fix(" 4#"))) + aiProfile.name,
                    new GameExperienceManager(aiProfile.totalExp).Level, false,
                    aiProfile.elo);
    }

    /// <summary>
    /// If no player in PhotonNetwork.playerList has the seat's id, the default-constructed
    /// GameProfileData is what reaches the popup.
    /// </summary>
    public override void ShowProfile() {
        GameProfileData profile = new GameProfileData();
        HandCardPosition position = GetClickedPlayer();
        int playerId = GameNetworkController.networkInstance.GetIdFromPosition(position);
        // A negative id marks an AI seat. The profile-view analytics event is recorded only for
        // human seats.
        if (playerId < 0) {
            // AI
            int gameAiForDifficulty = GameNetworkController.networkInstance.GetAIForDifficulty(position);
            profile = GetAiProfile(gameAiForDifficulty);
        } else {
            GlobalGameObject.game.analyticsManager.ViewedProfileIngame();
            foreach (PhotonPlayer p in PhotonNetwork.playerList)
            {
                if (p.ID == playerId)
                {
                    Debug.Log("WTTTF=====>" + p.customProperties["noGames"]);
                    // Each custom property is cast straight to its type, so an entry that is
                    // missing or holds another type throws instead of falling back.
                    profile = new GameProfileData((int) p.customProperties["lastRank"], (int) p.customProperties["highestRank"], (string)p.customProperties["name"], (int)p.customProperties["money"], (int)p.customProperties["avatarIndex"], (int)p.customProperties["totalExp"], (int)p.customProperties["noGames"], (int)p.customProperties["gamesWon"], (int)p.customProperties["elo"], (int)p.customProperties["highestElo"],(bool)p.customProperties["goldUser"]);
                }
            }
        }

        // elo and highestElo go into the popup's first two parameters, which InGameProfile.Show
        // names lastRank and highestRank; the first of them also drives its rank sprite through
        // GetEloRank.
        profilePopup.Show(profile.elo,profile.highestElo,profile.name, profile.money, profile.avatarIndex, profile.totalExp, profile.noGames, profile.gamesWon, playerId, profile.isPremium);
    }

    /// <summary>
    /// Fades waitingText out and waitingMidGame in, both over fadeDuration.
    /// </summary>
    public void WaitingForRound()
    {
        TweenAlpha.Begin(waitingText.gameObject, fadeDuration, 0f);
        TweenAlpha.Begin(waitingMidGame.gameObject, fadeDuration, 1f);
    }

    public override void ShowBubble(HandCardPosition pos, int selectedPack, int chatToSend, bool isPremium) {
        base.ShowBubble(pos, selectedPack, chatToSend,isPremium);

        // Only a bubble at SOUTH is forwarded through SendChat; bubbles for the other seats are
        // shown locally only.
        if (pos == HandCardPosition.SOUTH) {
            GameNetworkController.networkInstance.SendChat(selectedPack, chatToSend);
        }
        
    }

    /// <summary>
    /// For a human seat it asks for confirmation with two button labels. After confirming, it looks
    /// up the PhotonPlayer with the seat's id, shows the loading overlay and sends the request. The
    /// callback always ends the loading overlay before it reports the result. For an AI seat no
    /// request is made and only a localized refusal is shown.
    /// </summary>
    public override void AddFriend()
    {
        HandCardPosition position = GetClickedPlayer();
        int playerId = GameNetworkController.networkInstance.GetIdFromPosition(position);
        if (playerId >= 0)
        {
            GlobalGameObject.game.PromptForConfirmation((bool conf) => {
                if (conf)
                {
                    PhotonPlayer[] players = PhotonNetwork.playerList;
                    foreach (PhotonPlayer p in players)
                    {
                        if (p.ID == playerId)
                        {
                            // we found him
                            NetworkLoadingBehaviour.Instance.StartLoading(false);
                            // The request uses the PhotonPlayer name, while the messages use the
                            // "name" custom property.
                            GlobalGameObject.game.api.AddFriend(p.name, (BeloteAPI.BeloteAPIError error) => {
                                NetworkLoadingBehaviour.Instance.EndLoading();
                                if (error != null)
                                {
                                    // Error code 7 and code 10 map to localized messages; any
                                    // other error shows the server's own message text.
                                    if (error.code == 7)
                                    {
                                        GlobalGameObject.game.ShowMessage(p.customProperties["name"] + " " + ArabicSupport.ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation("is already your friend")));
                                    }
                                    else if (error.code == 10)
                                    {
                                        GlobalGameObject.game.ShowMessage(ArabicSupport.ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation("User Blocked Friend Requests")));
                                    }
                                    else
                                    {
                                        GlobalGameObject.game.ShowMessage(error.message);
                                    }
                                    
                                }
                                else
                                {
                                    GlobalGameObject.game.ShowMessage("Friend request sent");
                                    // A successful request is logged together with the local
                                    // player's current level.
                                    GlobalGameObject.game.analyticsManager.RequestedFriend(GlobalGameObject.game.experienceManager.Level);
                                }
                            });
                        }
                    }
                }
            }, null,  "تأكيد", "إلغاء");
        }
        else
        {
            // NOT A PLAYER
            int gameAiForDifficulty = GameNetworkController.networkInstance.GetAIForDifficulty(position);
            // The refusal text is built from the AI profile's name and a localized term.
            GameProfileData profile = GetAiProfile(gameAiForDifficulty);
            GlobalGameObject.game.ShowMessage(profile.name + " " + ArabicSupport.ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation("doesn't befriend humans")));
        }
    }

    public override void SendGift()
    {
        HandCardPosition position = GetClickedPlayer();
        int playerId = GameNetworkController.networkInstance.GetIdFromPosition(position);
        // For a human seat, the gift menu gets the Photon name, the display name and the avatar
        // index from custom properties.
        if (playerId >= 0)
        {
            // HUMAN
            foreach (PhotonPlayer p in PhotonNetwork.playerList) {
                if (p.ID == playerId) {
                    sendGift.ShowSendGiftMenu(p.name, (string)p.customProperties["name"], (int)p.customProperties["avatarIndex"]);
                }
            }
        }
        else
        {
            // AI
            int gameAiForDifficulty = GameNetworkController.networkInstance.GetAIForDifficulty(position);
            GameProfileData profile = GetAiProfile(gameAiForDifficulty);
            GlobalGameObject.game.ShowMessage(profile.name + " " + ArabicSupport.ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation("doesn't accept gifts from humans")));
        }
    }

    /// <summary>
    /// The label is updated with rematchStatus + 1 before SendRematch runs, so when three votes are
    /// already in, the count of 4 starts the game here first. Both Rematch buttons are then
    /// disabled so the local player cannot vote again.
    /// </summary>
    public override void Rematch()
    {
        UpdateRematchStatus (GameNetworkController.networkInstance.rematchStatus + 1);
        GameNetworkController.networkInstance.SendRematch ();
        winningScreen.transform.Find ("Buttons/Rematch").GetComponent<UIButton> ().isEnabled = false;
        lossScreen.transform.Find ("Buttons/Rematch").GetComponent<UIButton> ().isEnabled = false;
    }

    /// <summary>
    /// Writes "count/4" on both end screens, e.g. 2 gives "2/4". At 4 it fades the last trick and
    /// both end screens, resets scores and starts a game. At 0 it re-enables both Rematch buttons.
    /// Values from 1 to 3 only change the labels.
    /// </summary>
    public void UpdateRematchStatus(int count)
    {
        winningScreen.transform.Find ("Buttons/Rematch/RematchStatus").GetComponent<UILabel> ().text = count + "/4";
        lossScreen.transform.Find ("Buttons/Rematch/RematchStatus").GetComponent<UILabel> ().text = count + "/4";

        if (count == 4) {
            TweenAlpha.Begin(lastTrick.gameObject, fadeDuration, 0f);
            GameNetworkController.networkInstance.ResetScores ();

            GameNetworkController.networkInstance.startGame ();
            TweenAlpha.Begin (winningScreen.gameObject, fadeDuration, 0.0f);
            TweenAlpha.Begin (lossScreen.gameObject, fadeDuration, 0.0f);
        } else if (count == 0) {
            winningScreen.transform.Find ("Buttons/Rematch").GetComponent<UIButton> ().isEnabled = true;
            lossScreen.transform.Find ("Buttons/Rematch").GetComponent<UIButton> ().isEnabled = true;
        }
    }

	public override void ShowTableNGUI() {
        // The table view stays blocked with a message until the network controller reports
        // gameHosted.
        if (!GameNetworkController.networkInstance.gameHosted)
        {
            GlobalGameObject.game.ShowMessage("Game hasn't started yet");
        }
        else
        {
            base.ShowTableNGUI();
        }
    }

    /// <summary>
    /// The base screen gets everything except the exp and elo bonuses. The animated fields must
    /// point at the winning widgets before EndScreenCommonSetup runs, because that method and
    /// Update write through them.
    /// </summary>
    public void ShowWinningScreen(int ourScore, int theirScore, int moneyWon, int expBonus, int eloBonus, int myId, int myFriendId, int enemyId1, int enemyId2)
    {
        base.ShowWinningScreen(ourScore, theirScore, moneyWon, myId, myFriendId, enemyId1, enemyId2);
		
		animatedLevelLabel = winningLevel;
		animatedPercentageLabel = winningPercentage;
		animatedSlider  = winningSlider;

        animatedElo = winningScreen.transform.FindDeepChild("elo").GetComponent<UILabel>();
        animatedElo.text = "+" + eloBonus;

        EndScreenCommonSetup(winningScreen.transform, moneyWon, expBonus, eloBonus);
    }

    public void ShowLossScreen(int ourScore, int theirScore, int moneyLost, int expBonus, int eloLost, int myId, int myFriendId, int enemyId1, int enemyId2) 
	{
        base.ShowLossScreen(ourScore, theirScore, moneyLost, myId, myFriendId, enemyId1, enemyId2);
		animatedLevelLabel = lossLevel;
		animatedPercentageLabel = lossPercentage;
		animatedSlider  = lossSlider;

        animatedElo = lossScreen.transform.FindDeepChild("elo").GetComponent<UILabel>();
        // For example, an eloLost of 12 shows "-12", and 0 shows "0" with no sign.
        animatedElo.text = ((eloLost == 0) ? string.Empty : "-") + eloLost;

        EndScreenCommonSetup(lossScreen.transform, moneyLost, expBonus, eloLost);
    }

    /// <summary>
    /// Resets the animation and rewinds a copy of the experience manager to the total from before
    /// this match. For example, with TotalExp 1200 and exp 200 the manager starts at 1000, and
    /// Update adds the 200 back gradually. animatedExpValue holds the full award and
    /// animatedCurrentExpValue holds the part not yet added.
    /// </summary>
    private void EndScreenCommonSetup(Transform popup, int money, int exp, int elo) {
        animatedMoney = popup.FindDeepChild("money").GetComponent<UILabel>();
        animatedMoney.text = "" + money;

        animatedExp = popup.FindDeepChild("exp").GetComponent<UILabel>();
        animatedExp.text = "+" + exp;

        animationCurrentTime = 0;
        animatedExpValue = animatedCurrentExpValue = exp;
        animatedExpManager = new GameExperienceManager(GlobalGameObject.game.experienceManager.TotalExp - exp);

        // The starting label uses an Arabic suffix, but Update rewrites it as "Lv. " plus the
        // level on the next frame that an end screen is visible.
        animatedLevelLabel.text = animatedExpManager.Level + ArabicSupport.ArabicFixer.Fix(" مستوى ");
        // The percentage is progress within the current level, e.g. 150 of 300 gives 0.5 and
        // "50%". The int cast truncates, so 0.999 shows "99%".
        float percentage = (float) animatedExpManager.Exp / (float) animatedExpManager.GetLevelExp();
        animatedPercentageLabel.text = ((int) (percentage*100)) + "%";
        animatedSlider.value = percentage;
    }


    protected override void Update()
    {
        base.Update();
        // Runs while either end screen has any alpha. animationCurrentTime counts milliseconds
        // built from smoothDeltaTime.
        if (winningScreen.alpha > 0 || lossScreen.alpha > 0) {
            animationCurrentTime += Time.smoothDeltaTime*1000;
            if (animationCurrentTime < 3500) {
                // The remaining experience is interpolated from the full award down to 0 over
                // animationTime (2500 ms), and only the drop since the last frame is added. For
                // example, with an award of 200, at 1250 ms the remainder is 100; if the previous
                // remainder was 120, 20 is added. Past 2500 ms the remainder stays 0, so the
                // frames up to 3500 ms add nothing.
                int expDifference = (int) Mathf.Lerp((float) animatedExpValue, 0, Mathf.Min(animationCurrentTime/animationTime, 1.0f));
                animatedExpManager.AddExperience(animatedCurrentExpValue - expDifference);
                animatedCurrentExpValue = expDifference;
                animatedLevelLabel.text = "Lv. " + animatedExpManager.Level;
                float percentage = (float) animatedExpManager.Exp / (float) animatedExpManager.GetLevelExp();
                animatedPercentageLabel.text = ((int)(percentage * 100)) + "%";
                animatedSlider.value = percentage;
            }
        }
    }

	

	/// <summary>
	/// Per-screen widgets cached once in Start.
	/// </summary>
	UILabel winningLevel;
	UILabel lossLevel;

	UILabel winningPercentage;
	UILabel lossPercentage;

	UIProgressBar winningSlider;
	UIProgressBar lossSlider;

	/// <summary>
	/// These point at whichever end screen was shown last and are the only widgets Update animates.
	/// </summary>
	GameExperienceManager animatedExpManager;
	UILabel animatedLevelLabel;
	UILabel animatedPercentageLabel;
	UIProgressBar animatedSlider;

	/// <summary>
	/// animatedExpValue is the total award and animatedCurrentExpValue is what is still to be
	/// added.
	/// </summary>
	int animatedExpValue;
    int animatedCurrentExpValue;
	/// <summary>
	/// Elapsed and total animation time, both in milliseconds.
	/// </summary>
	float animationCurrentTime;
	float animationTime = 2500f;

	UILabel animatedElo;
	UILabel animatedMoney;
	UILabel animatedExp;

}
