/*
 * Redeems the promo code typed into a UIInput through the game API, with the loading overlay shown
 * while the request runs. Error code 18 gets its own message and any other error a general one. On
 * success the local money is replaced by the server's value, the gain is shown, the input is
 * cleared and the parent panel's TweenAlpha is toggled.
 */
using UnityEngine;
using ArabicSupport;

public class PromoCode : MonoBehaviour {

	public PromoCode()
    {

	}

    public void CheckAndActivatePromoCode( UIInput input)
    {
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        GlobalGameObject.game.api.ClaimPromoCode(input.value, delegate (BeloteAPI.UserDataResponse responce)
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            
            if (responce.error != null)
            {
                Debug.Log(222 + "Promooooooo" + responce.error.message);

                if (responce.error.code == 18)
                {
                    GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("هذا الرمز الترويجي تم استخدامه مسبقا  "));
                }
                else
                {
                    GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("هذا الرمز الترويجي غير صحيح، تأكد من الرمز وحاول مرة اخري "));
                }
            }
            else
            {
                // The gain is computed before Money is overwritten; for example, local 500 and
                // server 1500 show 1000.
                int DiffrenceCount = responce.user.money - GlobalGameObject.game.moneyManager.Money;
                GlobalGameObject.game.moneyManager.Money = responce.user.money; 
                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("مبروك لقد حصلت على " + DiffrenceCount + "  عملة تحدي"));
                input.Clear();
                GetComponentInParent<TweenAlpha>().Toggle();
            }
        });
    }
}
