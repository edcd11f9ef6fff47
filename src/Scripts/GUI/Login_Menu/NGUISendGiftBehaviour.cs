/*
 * Shows a gift panel for one receiver and sends the coins chosen on a slider. The panel only
 * appears for level 10 or higher, and only when the server reports a non-zero daily gift
 * allowance. The cap is the lower of that allowance and the player's coins. ShowSendGiftMenu must
 * run before SendGift, because it sets receiverId and maxMoney. ChangeMoneyLabel and SendGift both
 * turn the slider into coins with the same formula. The sending flag stops repeat sends until the
 * server answers.
 */
using UnityEngine;
using ArabicSupport;
using UnityStandardAssets.ImageEffects;

public class NGUISendGiftBehaviour : MonoBehaviour {
	public UIPanel sendMenuGift;
	public UISlider uiSlider;
	public UILabel moneyLabel;
	public UILabel totalMoneyLabel;

	int maxMoney;
	int value;
	int index;
	string receiverId;
	bool sending;
	
	public void ShowSendGiftMenu(string receiverId, string receiverName, int receiverAvatar) {
		this.receiverId = receiverId;
		
		transform.FindDeepChild("avatar").GetComponent<UISprite>().spriteName = "avatar" + receiverAvatar;
		transform.FindDeepChild("name").GetComponent<UILabel>().text = receiverName;
		
		// The avatar and name are filled in before this check, so a refused player changes the
		// panel's contents but never sees it fade in.
		if (GlobalGameObject.game.experienceManager.Level < 10) {
			GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("عفوا ارسال الهداية متاح فقط بداية من المستوي العاشر"));
			return;
		}

		NetworkLoadingBehaviour.Instance.StartLoading();
		GlobalGameObject.game.api.GetAvaliableGoldGift(delegate(int GiftAMount) {
			NetworkLoadingBehaviour.Instance.EndLoading();
			if (GiftAMount == 0) {
				GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("عفوا لقد تجاوزت الحد المسموح لارسال الهداية يومياً"));
				return;
			}
			// Example: an allowance of 500 with 300 coins gives maxMoney 300, and an allowance of
			// 200 with 300 coins gives 200.
			if (GiftAMount > GlobalGameObject.game.moneyManager.Money) {
				this.maxMoney = GlobalGameObject.game.moneyManager.Money;
			}
			else {
				this.maxMoney = GiftAMount;
			}
			totalMoneyLabel.text = this.maxMoney + string.Empty;
			Debug.Log("max money" + GiftAMount);
			// The slider starts at one tenth, so a cap of 300 shows 30 in the label.
			uiSlider.value = 0.1f;
			
			ChangeMoneyLabel();
			// The fade-in waits for the blur capture callback; the captured texture is not used
			// here.
			GlobalGameObject.game.blurGenerator.Capture(delegate(Texture tex) {
				TweenAlpha.Begin(gameObject, 0.15f, 1f);
			});
		});
	}
	
	public void HideSendGiftMenu() {
		TweenAlpha.Begin(gameObject, 0.15f, 0f);
	}
	
	public void ChangeMoneyLabel() {
		// The cast truncates: a slider at 0.337 with a cap of 100 gives 33.
		value = (int)(uiSlider.value * maxMoney);
		moneyLabel.text = string.Empty + value;
	}
	
	public void SendGift() {
		if (sending) return;
		sending = true;
		
		int amount = (int)(uiSlider.value * maxMoney);
		
		// This is zero when the slider is at 0 or the cap is 0. The flag is cleared so the player
		// can try again.
		if (amount <= 0) {
			GlobalGameObject.game.ShowMessage(ArabicFixer.Fix(I2.Loc.LocalizationManager.GetTermTranslation("Invalid amount of coins")));
			sending = false;
			return;
		}
		
		NetworkLoadingBehaviour.Instance.StartLoading();
		GlobalGameObject.game.api.SendGift(receiverId, amount, delegate(BeloteAPI.UserDataResponse response) {
			NetworkLoadingBehaviour.Instance.EndLoading();
			// Cleared on both error and success, so a failed send can be retried.
			sending = false;
			if (response.error != null) {
				GlobalGameObject.game.ShowMessage("An error occured while sending the gift");
				return;
			}
			// The local balance is replaced by the server's figure instead of having the amount
			// subtracted.
			GlobalGameObject.game.moneyManager.Money = response.user.money;
			HideSendGiftMenu();
			
			GlobalGameObject.game.analyticsManager.SentGift(amount);
		});
	}
}
