/*
 * Settings popup actions: ToggleFacebook links Facebook when no fbid is stored and otherwise logs
 * out, as the e-mail logout does. Logout needs Photon connected, refreshed data and network
 * reachability; it then logs out of Kii, clears the stored token and account ids, reconnects to
 * Kii, and saves once connected.
 */
using UnityEngine;
using KiiCorp.Cloud.Storage;

// The settings popup: Facebook link/unlink and e-mail logout
public class NGUISettingsBehaviour : NGUIMenuBehaviour
{
    protected override void Reset()
    {
    }

    public void ToggleFacebook()
    {
        if (string.IsNullOrEmpty(GlobalGameObject.game.fbid))
        {
            ((NGUIMainBehaviour)MenuManager.Instance.MainMenu).LinkFacebook();
        }
        else
        {
            Logout();
        }
    }

    public void LogoutEmail()
    {
        Logout();
    }

    // Leaves the linked account on this device and carries on as a new guest
    private void Logout()
    {
        if (!GlobalGameObject.game.photonManager.connected || !GlobalGameObject.game.dataRefreshed || Application.internetReachability == NetworkReachability.NotReachable)
        {
            GlobalGameObject.game.ShowMessage("You must be online to logout");
            return;
        }

        NetworkLoadingBehaviour.Instance.StartLoading(false);
        KiiUser.LogOut();
        PlayerPrefs.SetString("token", string.Empty);
        GlobalGameObject.game.email = null;
        GlobalGameObject.game.fbid = null;
        GlobalGameObject.game.tid = null;
        // Set before Connect so it is in place for the connection this call starts, ending the
        // loading screen there.
        GlobalGameObject.game.kiiManager.connectedCallback = delegate
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            GlobalGameObject.game.Save();
        };
        GlobalGameObject.game.kiiManager.Connect();
    }
}
