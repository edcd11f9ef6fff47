/*
 * Fills and fades in a player profile popup. Show turns total experience into a level and level
 * progress through GameExperienceManager, and writes rank, level, name and money into the labels
 * array by fixed index. It also sets the avatar and rank sprites and fills three bars: level
 * progress, win rate and loss rate. Show stores the player id used by AddFriend, which sends a
 * friend request after confirmation for a non-negative id and shows a refusal for a negative (AI)
 * id.
 */
using UnityEngine;

public class InGameProfile : MonoBehaviour {

    /// <summary>
    /// labels needs at least five entries, each with a UILabel. sliders needs at least three, each
    /// with a UIProgressBar among its children.
    /// </summary>
    public GameObject[] labels;
    public GameObject[] sliders;

    [Header("level")]
    public UILabel levelPrecentage;
    [Header("won")]
    public UILabel wonPrecentage;
    [Header("lose")]
    public UILabel losePrecenatge;
    public UISprite avatar;
    public UISprite RankSprite;

    public GameObject PremiumBoard;

    private int playerId;
    private string AIName;

    public float fadeDuration = 0.15f;

    /// <summary>
    /// A null name returns before anything changes, so the popup keeps its previous contents and is
    /// not faded in.
    /// </summary>
    public void Show(int lastRank, int highestRank, string name, int money, int avatarIndex, int totalExp, int noGames, int gamesWon, int playerId, bool isPremium) {
        if (name == null) {
            return;
        }

        GameExperienceManager xp = new GameExperienceManager(totalExp);
        this.playerId = playerId;
        this.AIName = name;
        // LAST RN
        labels[0].GetComponent<UILabel>().text = lastRank + "";
        // HIGHEST RANK
        labels[1].GetComponent<UILabel>().text = highestRank + "";
        // LEVEL
        labels[2].GetComponent<UILabel>().text = "" + xp.Level;
        // NAME
        labels[3].GetComponent<UILabel>().text = name;
        // MONEY
        labels[4].GetComponent<UILabel>().text = "" + money;
        //rank
        GlobalGameObject.game.RankSpriteUpdate(RankSprite, GlobalGameObject.game.GetEloRank(lastRank));

        //avatar
        avatar.spriteName = "avatar" + avatarIndex;

        //premium
        if (PremiumBoard != null)
        {
            PremiumBoard.SetActive(isPremium);
        }

        Transform slider = null;
        //  Level
        slider = sliders[0].transform;
        // For example, 150 exp into a 300-exp level gives 0.5, so the label shows "50%" and the
        // bar is at half.
        float levelPrecentage = GetPercentage(xp.Exp, xp.GetLevelExp());
        this.levelPrecentage.text = ((int) (levelPrecentage*100)) + "%";
        slider.GetComponentInChildren<UIProgressBar>().value = levelPrecentage;
        
        // Won
        slider = sliders[1].transform;
        // For example, 30 wins in 40 games gives "75%". A player with no games gets 0 through
        // GetPercentage.
        float wonPrecenatge = GetPercentage(gamesWon, noGames);
        this.wonPrecentage.text = ((int) (wonPrecenatge*100)) + "%";
        slider.GetComponentInChildren<UIProgressBar>().value = wonPrecenatge;

        // Lost
        slider = sliders[2].transform;
        // Losses are counted as games minus wins, e.g. 10 of 40 gives "25%".
        float lostPrecentage = GetPercentage(noGames-gamesWon, noGames);
        this.losePrecenatge.text = ((int) (lostPrecentage*100)) + "%";
        slider.GetComponentInChildren<UIProgressBar>().value = lostPrecentage;
        TweenAlpha.Begin(gameObject, fadeDuration, 1f);
    }

    public void Hide() {
        TweenAlpha.Begin(gameObject, fadeDuration, 0f);
    }

    /// <summary>
    /// Only 0/0 is special-cased to 0. Any other input is plain float division, so a zero b with a
    /// nonzero a gives infinity.
    /// </summary>
    private float GetPercentage(int a, int b) {
        if (a == 0 && b == 0) {
            return 0;
		} else {
            return (float)a / (float)b;
        }
    }

    /// <summary>
    /// Uses the playerId stored by the last Show call. It follows the same request flow as the
    /// in-scene AddFriend, except that code 10 shows a fixed Arabic text rather than a localized
    /// term.
    /// </summary>
    public void AddFriend() {
        if (playerId >= 0) {
            GlobalGameObject.game.PromptForConfirmation((bool conf) => {
                if (conf) {
                    PhotonPlayer[] players = PhotonNetwork.playerList;
                    foreach (PhotonPlayer p in players) {
                        if (p.ID == playerId) {
                            // we found him
                            NetworkLoadingBehaviour.Instance.StartLoading(false);
                            GlobalGameObject.game.api.AddFriend(p.name, (BeloteAPI.BeloteAPIError error) => {
                                NetworkLoadingBehaviour.Instance.EndLoading();
                                if (error != null) {
                                    if (error.code == 7) {
                                        GlobalGameObject.game.ShowMessage(p.customProperties["name"] + " " + ArabicSupport.ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation("is already your friend")));
                                    } else if (error.code == 10) {
										GlobalGameObject.game.ShowMessage(ArabicSupport.ArabicFixer.Fix("لا يمكنك إضافة هذا اللاعب"));
									} else {
                                        GlobalGameObject.game.ShowMessage(error.message);
                                    }
                                } else {
                                    GlobalGameObject.game.ShowMessage("Friend request sent");
                                    GlobalGameObject.game.analyticsManager.RequestedFriend(GlobalGameObject.game.experienceManager.Level);
                                }
                            });
                        }
                    }
                }
            }, null, "تأكيد", "إلغاء");
        } else {
			GlobalGameObject.game.ShowMessage(ArabicSupport.ArabicFixer.Fix("لا يمكنك إضافة اللاعب الآلي"));
        }
    }

}
