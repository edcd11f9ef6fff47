/*
 * Fills one news feed row: the child texture shows only when an image is given, and null text
 * becomes empty, otherwise converted for NGUI Arabic display.
 */
using UnityEngine;

public class UI_NewsFeedItem : MonoBehaviour
{
    public void FillItemUI(Texture2D image, string text)
    {
        UITexture texture = GetComponentInChildren<UITexture>(true);
        texture.mainTexture = image;
        texture.gameObject.SetActive(image != null);

        GetComponentInChildren<UILabel>(true).text = text == null ? string.Empty : UnityConstants.ConvertToNGUIArabicText(text);
    }
}
