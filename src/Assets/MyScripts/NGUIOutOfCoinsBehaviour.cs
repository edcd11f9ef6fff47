/*
 * Runs a single out-of-coins panel that fades in over a freshly captured blur texture and offers a
 * rewarded video, the store, or asking friends for help. Awake keeps the first instance, and later
 * copies remove their own component. Instance logs an error when read before any Awake has run.
 */
using ArabicSupport;
using I2.Loc;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class NGUIOutOfCoinsBehaviour : MonoBehaviour {
   
    private static NGUIOutOfCoinsBehaviour instance;
    private UIPanel panel;
    public MenuManager menuManager;
    public NGUIFriendBehaviour friendBehaviour;

    public static NGUIOutOfCoinsBehaviour Instance
    {
        get
        {
            if (!instance)
            {
                Debug.LogError("This shouldn't be called in this scenario");
            }
            return instance;
        }
    }

    void Awake() {
        if(instance == null) {
            instance = this;
        }
        if(this != instance) {
            // Destroy(this) removes only this component, leaving the duplicate's GameObject in
            // place.
            Destroy(this);
        }
        else {
            panel = GetComponent<UIPanel>();
        }
    }

    /// <summary>
    /// The panel fades in only after the blur capture calls back, with the captured texture placed
    /// on the "Blur" child.
    /// </summary>
    public void Show() {
        GlobalGameObject.game.blurGenerator.Capture(
            delegate (Texture tex) {
                transform.Find("Blur").GetComponent<UITexture>().mainTexture = tex;
                TweenAlpha.Begin(panel.gameObject, 0.15f, 1.0f);
            }
        );
    }

    public void Hide() {
        TweenAlpha.Begin(panel.gameObject, 0.15f, 0.0f);
    }

    /// <summary>
    /// After a successful ad, the balance is set from the server's user data rather than added
    /// locally. The success message always names 200 coins, whatever the response holds.
    /// </summary>
    public void WatchVideo() {
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.adColonyManager.ShowRewardedAd(
            delegate (bool success) {
                if(success) {
                    GlobalGameObject.game.api.ClaimVideoBonus(
                        delegate (BeloteAPI.UserDataResponse response) {
                            NetworkLoadingBehaviour.Instance.EndLoading();
                            if(response.error == null) {
                                GlobalGameObject.game.moneyManager.Money = response.user.money;
                                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix(string.Format(LocalizationManager.GetTermTranslation("Congrats, You've been rewarded {0} coins"), 200)), null);
                            }
                            else {
                                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("حدث خطأ اثناء تنفيذ العملية .... برجاء إعادة المحاولة"), null);
                            }
                        },
                        0
                    );
                    // Hide runs as soon as the bonus request starts, without waiting for its
                    // reply.
                    Hide();
                }
                else {
                    GlobalGameObject.game.ShowMessage(ArabicFixer.Fix(string.Format(LocalizationManager.GetTermTranslation("Error loading reward video"))), null);
                    NetworkLoadingBehaviour.Instance.EndLoading();
                }
            }
        );
    }

    public void BuyCoins() {
        Hide();
        menuManager.OpenStoreMenu();
    }

    /// <summary>
    /// CurrentMenu is reassigned to MainMenu right after Close is started, so a callback that runs
    /// later reopens the main menu and then shows the friends panel.
    /// </summary>
    public void AskForHelp() {
        Hide();
        menuManager.CurrentMenu.Close(
            delegate {
                menuManager.CurrentMenu.Open(null);
                friendBehaviour.Show(true, true);
            }
        );
        menuManager.CurrentMenu = menuManager.MainMenu;
    }
}
