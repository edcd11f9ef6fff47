/*
 * Shows a chat button's text in the chat bubble when clicked, unless the bubble is already open.
 * CloseBubble clears the opened flag after its delay.
 */
using UnityEngine;

public class ChatButton : MonoBehaviour
{
    public GameObject ChatBubble;
    public GameObject MyContainer;

    void OnClick()
    {
        if (!ChatBubble.GetComponent<CloseBubble>().opened)
        {
            ChatBubble.GetComponent<CloseBubble>().opened = true;
            MyContainer.GetComponent<TweenPosition>().Toggle();
            ChatBubble.GetComponent<TweenAlpha>().Toggle();
            // The bubble's label receives this button's own label text.
            ChatBubble.GetComponentInChildren<UILabel>().text = GetComponentInChildren<UILabel>().text;
            ChatBubble.GetComponent<CloseBubble>().Close();
            SoundManager.PlaySFX("ChatPopup");
        }
    }
}
