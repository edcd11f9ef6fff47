/*
 * Button that sends one emoji throw during an online game. On click, addAction picks the target
 * seat from the parent ThrowingEmoji and asks the API to use the emoji. On success it updates the
 * stored emojis and money, queues the throw on the local ActionsAnimationController and sends it
 * to the other players by RPC. It then updates the button's owned count or coin display.
 */
using UnityEngine;
using ArabicSupport;

public class AddActionButn : MonoBehaviour
{
    public HandCardPosition ActionTo;
    public EmojsAction Action;

    public GameNetworkController NetworkController;
    public ActionsAnimationController Controller;
    public TweenPosition MyContainer;
    public TweenPosition AvatarButton;
    public TweenPosition ThrowingEmojisButton;

    public UILabel counter;

    public GameObject unityPrefab;

    void Awake()
    {

    }

    /// <summary>
    /// Translates the parent ThrowingEmoji's avatar choice into a seat; any value other than east,
    /// west or north falls back to EAST.
    /// </summary>
    public void SetActionTo()
    {

        ThrowingEmoji.ThrowingEmojiAvatar heroTargetPosition = GetComponentInParent<ThrowingEmoji>().throwingEmojiAvatar;
        if (heroTargetPosition == ThrowingEmoji.ThrowingEmojiAvatar.east)
        {
            ActionTo = HandCardPosition.EAST;
        }
        else if (heroTargetPosition == ThrowingEmoji.ThrowingEmojiAvatar.west)
        {
            ActionTo = HandCardPosition.WEST;
        }
        else if (heroTargetPosition == ThrowingEmoji.ThrowingEmojiAvatar.north)
        {
            ActionTo = HandCardPosition.NORTH;
        }
        else
        {
            ActionTo = HandCardPosition.EAST;
        }
    }

    public void addAction()
    {
        // Does nothing until the network controller reports the game as started.
        if (NetworkController.gameStarted)
        {
            Debug.Log((int)Action.ActionType);
            SetActionTo();
            // The container is hidden before the server answers, whatever the result.
            MyContainer.PlayReverse();

            GlobalGameObject.game.api.UseEmoji((int)Action.ActionType, delegate (BeloteAPI.UserDataResponse respone)
            {
                Debug.Log(respone);
                if (respone.error != null)
                {
                    // Error code 1 gets its own message; any other error shows a general one, and
                    // nothing is queued or sent.
                    if (respone.error.code == 1)
                    {
                        GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("لا يوجد رصيد كافي"));
                    }
                    else
                    {
                        GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("حدث خطأ اثناء تنفيذ العملية .... برجاء إعادة المحاولة"));
                    }
                }
                else
                {
                    GlobalGameObject.game.analyticsManager.ThrowinEmojisUsed(Action.ActionType.ToString());
                    // The sender is the local player's seat, found through myId, playerById and
                    // pcCards.
                    Action.From = NetworkController.pcCards[NetworkController.playerById[NetworkController.myId]].handCardPosition;
                    Action.To = ActionTo;
                    // A null PrefabName sends the throw down the sprite path of
                    // ActionsAnimationController.
                    Action.PrefabName = unityPrefab != null ? unityPrefab.name : null;
                    GlobalGameObject.game.storeManager.EmojisOwned = respone.user.emojisOwned;
                    if (GlobalGameObject.game.storeManager.EmojisOwned[(int)Action.ActionType] == 0)
                    {
                        GlobalGameObject.game.analyticsManager.BuyEmojiInGame(Action.ActionType.ToString());
                    }
                    GlobalGameObject.game.moneyManager.Money = respone.user.money;
                    GlobalGameObject.game.moneyManager.Hardcurrency = respone.user.hardcurrency;
                    GlobalGameObject.game.Save();
                    // Action itself, not a copy, is queued, so its From, To and PrefabName are set
                    // again on the next use of this button.
                    Controller.AddTargetPos(Action);
                    AvatarButton.PlayReverse();
                    ThrowingEmojisButton.PlayReverse();
                    Debug.Log("shedooooooooooooooooooooooooooooooooooooo00000000000000000");
                    Debug.Log("from =" + NetworkController.GetIdFromPosition(Action.From) + "\t to " + NetworkController.GetIdFromPosition(this.Action.To));
                    // Other clients receive player ids from GetIdFromPosition in place of seats,
                    // along with the action type and prefab name.
                    NetworkController.pv.RPC("addActionRPC", PhotonTargets.Others, NetworkController.GetIdFromPosition(Action.From), NetworkController.GetIdFromPosition(Action.To), Action.ActionType, unityPrefab != null ? unityPrefab.name : null);

                    // With none of this emoji left, the Coins child is shown and the counter
                    // hidden; otherwise the counter shows the owned count.
                    if (GlobalGameObject.game.storeManager.EmojisOwned[(int)Action.ActionType] == 0)
                    {
                        transform.Find("Coins").gameObject.SetActive(true);
                        counter.transform.parent.gameObject.SetActive(false);
                    }
                    else
                    {
                        transform.Find("Coins").gameObject.SetActive(false);
                        counter.transform.parent.gameObject.SetActive(true);
                        counter.text = GlobalGameObject.game.storeManager.EmojisOwned[(int)Action.ActionType] + "";
                    }
                }
            });
        }
    }

    void OnClick()
    {
        addAction();
    }
}
