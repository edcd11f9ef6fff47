/*
 * GetTime must run first: until the server's gift time arrives, timeKnown stays false and Update
 * keeps the button disabled every frame. A claim clears timeKnown at once, so further taps during
 * the request do nothing. GetTime runs again after every claim, whether it succeeded or failed.
 */
using System;
using UnityEngine;
using ArabicSupport;

// The timed gift button: counts down to the server's next gift time, then a tap claims the gift
public class RefreshTimeGift : MonoBehaviour
{
	private bool timeKnown = false;

	public void GetTime()
	{
		GlobalGameObject.game.api.GetTimeBounse(delegate (BeloteAPI.UserDataResponse response)
		{
			if (response.error != null)
			{
				// On a server error timeKnown stays false, so the button stays disabled until
				// GetTime is called again.
				return;
			}

			timeKnown = true;
			GlobalGameObject.game.refreshGiftTimer = response.user.refreshGiftTimer;
			GetComponentInChildren<CountdownTimer>(true).StartCountdown(GlobalGameObject.game.refreshGiftTimer, true);
		});
	}

	private bool IsReady()
	{
		return timeKnown && DateTime.Now >= GlobalGameObject.game.refreshGiftTimer;
	}

	void Update()
	{
		GetComponent<UIButton>().isEnabled = IsReady();
	}

	void OnClick()
	{
		if (!IsReady())
		{
			return;
		}

		timeKnown = false;
		NetworkLoadingBehaviour.Instance.StartLoading(false);
		GlobalGameObject.game.api.claimTimeBounse(delegate (BeloteAPI.UserDataResponse response)
		{
			NetworkLoadingBehaviour.Instance.EndLoading();
			if (response.error != null)
			{
				GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("حدث خطأ اثناء تنفيذ العملية .... برجاء إعادة المحاولة"), null);
			}
			else
			{
				GlobalGameObject.game.moneyManager.Money = response.user.money;
				GlobalGameObject.game.Save();
			}
			GetTime();
		});
	}
}
