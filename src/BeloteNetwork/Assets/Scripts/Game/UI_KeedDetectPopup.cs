/*
 * Fills and opens the keed verdict popup: a result line chosen by isKeedRight and isMine, green
 * when isMine and red otherwise, the checker's name and avatar, and, when a cheater name is given,
 * that player with two card sprites.
 */
using UnityEngine;
using ArabicSupport;

// The keed verdict popup (p_KeedPopup inside the keed panel; KeedBehaviour.Close hides it)
[RequireComponent(typeof(UIPanel))]
public class UI_KeedDetectPopup : MonoBehaviour
{
	public static UI_KeedDetectPopup Instance;

	public UILabel resultLabel;
	public UILabel checkerNameLabel;
	public UISprite checkerAvatarSprite;
	public GameObject cheaterContainer;
	public UILabel cheaterNameLabel;
	public UISprite cheaterAvatarSprite;
	public UISprite firstCard;
	public UISprite secondCard;

	void Awake()
	{
		// The last popup to wake becomes Instance.
		Instance = this;
	}

	public void ShowCheatDetectPopup(bool isMine, string checkerName, int checkerAvatar, bool isKeedRight, string cheaterName, int cheaterAvatar, string card1Sprite, string card2Sprite)
	{
		resultLabel.text = ArabicFixer.Fix((isKeedRight ? "قيد صحيح" : "قيد خاطئ") + " - " + (isMine ? "النقاط لفريقك" : "النقاط للفريق الخصم"));
		resultLabel.color = isMine ? Color.green : Color.red;

		checkerNameLabel.text = checkerName;
		checkerAvatarSprite.spriteName = "avatar" + checkerAvatar;

		// A null cheaterName hides the cheater block and leaves its old values in place.
		cheaterContainer.SetActive(cheaterName != null);
		if (cheaterName != null)
		{
			cheaterNameLabel.text = cheaterName;
			cheaterAvatarSprite.spriteName = "avatar" + cheaterAvatar;
			firstCard.spriteName = card1Sprite;
			secondCard.spriteName = card2Sprite;
		}

		// Sets the panel alpha to 1 before the scale animation starts.
		GetComponentInChildren<UI_popupAnimControl>().AnimateOpenEnableAlpha(GetComponent<UIPanel>());
	}
}
