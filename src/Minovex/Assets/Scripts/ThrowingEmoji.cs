/*
 * Fills a grid with throwable emoji buttons once, at `Start`. Each entry of the store's
 * owned-emoji list loads the `ThrowingEmojis` prefab named by its 1-based position. It then shows
 * either the owned quantity or a coin price. The prefab's `AddActionButn` is wired to the network
 * controller, this container's tween, and the profile and emoji button tweens of the seat in
 * `throwingEmojiAvatar`. Finally the prefab is cloned under the grid and the clone is registered
 * with the animation controller. The seat is read only during this fill, so a later `SetAvatar`
 * call does not rewire existing buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThrowingEmoji : MonoBehaviour
{
    public GameObject throwningEmojiGrid;

    public GameObject westProfileAndEmojiButton;
    public GameObject eastProfileAndEmojiButton;
    public GameObject northProfileAndEmojiButton;

    public ActionsAnimationController controller;
    public GameNetworkController network;

    /// <summary>
    /// Seat used to pick the profile and emoji buttons; it defaults to east.
    /// </summary>
    public ThrowingEmojiAvatar throwingEmojiAvatar = ThrowingEmojiAvatar.east;

    private void Start()
    {
        FillThrowningEmojis();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Matching is a case-sensitive substring test, tried as East, then West, then North; e.g.
    /// "SeatWest" gives west, while "west" or any unmatched string falls back to east.
    /// </summary>
    public void SetAvatar(string avatar)
    {
        if (avatar.Contains("East"))
        {
            throwingEmojiAvatar = ThrowingEmojiAvatar.east;
        }
        else if (avatar.Contains("West"))
        {
            throwingEmojiAvatar = ThrowingEmojiAvatar.west;
        }
        else if(avatar.Contains("North"))
        {
            throwingEmojiAvatar = ThrowingEmojiAvatar.north;
        }
        else
        {
            throwingEmojiAvatar = ThrowingEmojiAvatar.east;
        }
    }

    public enum ThrowingEmojiAvatar
    {
        west,
        east,
        north
    }

    private void FillThrowningEmojis()
    {
        print("emojiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiii");
        // Each value is the owned count of one emoji, and its position names the prefab, so list
        // order must follow the prefab file names 1, 2, 3 and so on.
        List<int> emojis = GlobalGameObject.game.storeManager.EmojisOwned;
        print(emojis.Count);
        int i = 1;
        foreach (int emoji in emojis)
        {
            GameObject th_EmojiPrefab = Resources.Load<GameObject>("ThrowingEmojis/" + i);
            // A count above zero shows the number in the first child of Quantity and hides Coins;
            // zero or below shows Coins instead.
            if (emoji > 0)
            {
                th_EmojiPrefab.transform.Find("Quantity").GetChild(0).GetComponent<UILabel>().text = emoji.ToString();
                th_EmojiPrefab.transform.Find("Quantity").gameObject.SetActive(true);
                th_EmojiPrefab.transform.Find("Coins").gameObject.SetActive(false);
            }
            else
            {
                print(th_EmojiPrefab.transform.Find("Coins").tag);
                th_EmojiPrefab.transform.Find("Quantity").gameObject.SetActive(false);
                th_EmojiPrefab.transform.Find("Coins").gameObject.SetActive(true);
            }

            AddActionButn addEmojiAction = th_EmojiPrefab.GetComponent<AddActionButn>();
            addEmojiAction.NetworkController = network;
            addEmojiAction.MyContainer = this.GetComponent<TweenPosition>();
            // The nested conditional picks the west seat, then the east seat, and otherwise the
            // north seat's ProfileButton tween; the EmojiButton line below follows the same order.
            addEmojiAction.AvatarButton = throwingEmojiAvatar == ThrowingEmojiAvatar.west ? westProfileAndEmojiButton.transform.Find("ProfileButton").GetComponent<TweenPosition>()
                                                                                          : throwingEmojiAvatar == ThrowingEmojiAvatar.east ? eastProfileAndEmojiButton.transform.Find("ProfileButton").GetComponent<TweenPosition>()
                                                                                                                                            : northProfileAndEmojiButton.transform.Find("ProfileButton").GetComponent<TweenPosition>();
                                                                                          
            addEmojiAction.ThrowingEmojisButton = throwingEmojiAvatar == ThrowingEmojiAvatar.west ? westProfileAndEmojiButton.transform.Find("EmojiButton").GetComponent<TweenPosition>()
                                                                                                 : throwingEmojiAvatar == ThrowingEmojiAvatar.east ? eastProfileAndEmojiButton.transform.Find("EmojiButton").GetComponent<TweenPosition>() 
                                                                                                                                                   : northProfileAndEmojiButton.transform.Find("EmojiButton").GetComponent<TweenPosition>();
            addEmojiAction.Controller = controller;

            // `AddChild` clones the configured prefab under the grid, and the clone's component,
            // not the prefab's, goes into `AllEmojiAction`.
            addEmojiAction.Controller.AllEmojiAction.Add(NGUITools.AddChild(throwningEmojiGrid, th_EmojiPrefab).GetComponent<AddActionButn>());
            i++;
        }
        // The `UIGrid` is enabled only after every child is added, so it arranges the full set.
        throwningEmojiGrid.GetComponent<UIGrid>().enabled = true;
    }
}
