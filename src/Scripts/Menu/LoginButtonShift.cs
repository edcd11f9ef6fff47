/*
 * Turns one button into either logout or login, depending on whether the game reports the player
 * as registered. The label is chosen when the object is enabled. A click by a registered player
 * logs out through Facebook when fbid is set, and through email otherwise; a click by anyone else
 * opens LoginMenu through the MenuManager.
 */
using UnityEngine;
using ArabicSupport;

public class LoginButtonShift : MonoBehaviour
{
    public UILabel MyLabel;
    public NGUISettingsBehaviour settings;
    public MenuManager menuMng;
    public NGUIMenuBehaviour LoginMenu;

    void OnEnable()
    {

        if (GlobalGameObject.game.IsRegistered())
        {
            MyLabel.GetComponent<UILabel>().text = ArabicFixer.Fix("تسجيل الخروج");
        }
        else if (!GlobalGameObject.game.IsRegistered())
        {
            MyLabel.GetComponent<UILabel>().text = ArabicFixer.Fix("تسجيل الدخول");
        }
    }

    void OnClick()
    {
        if (GlobalGameObject.game.IsRegistered())
        {
            // A non-empty fbid marks a Facebook login, which is undone through ToggleFacebook; the
            // label switches to the not-registered text before either logout starts.
            if (!string.IsNullOrEmpty(GlobalGameObject.game.fbid))
            {
                MyLabel.GetComponent<UILabel>().text = ArabicFixer.Fix("تسجيل الدخول");

                settings.GetComponent<NGUISettingsBehaviour>().ToggleFacebook();


            }
            else
            {
                MyLabel.GetComponent<UILabel>().text = ArabicFixer.Fix("تسجيل الدخول");
                settings.GetComponent<NGUISettingsBehaviour>().LogoutEmail();
            }
        }
        else
        {

            // CurrentMenu must be set before Open is called on it.
            menuMng.GetComponent<MenuManager>().CurrentMenu = LoginMenu;
            menuMng.GetComponent<MenuManager>().CurrentMenu.Open();

        }
    }
}
