/*
 * Drives an online-status indicator. Each frame it checks the Photon connection, lobby presence,
 * device reachability and two external flags. From these it sets the lamp sprite, shows one of
 * three labels on a sliding character, and may request a Photon reconnect. `connected` remembers
 * that the connected state was reached, so the lamp turns red once per drop. `SyncGuyDisplaying`
 * tracks whether the character is shown, so its tween is toggled only on real changes. Once
 * connected, a coroutine waits three seconds, slides the character out and asks `refreTimeGift`
 * for the time.
 */
using UnityEngine;
using System.Collections;

public class ConnectionStatus : MonoBehaviour 
{
    /// <summary>
    /// Becomes true once every connection condition holds together, and it selects which of the
    /// disconnect branches below a frame enters.
    /// </summary>
    private bool connected = false;
    /// <summary>
    /// Starts true because the character begins on screen; `TweenPosition.Toggle` reverses
    /// direction, so this flag keeps the in and out toggles paired.
    /// </summary>
    private bool SyncGuyDisplaying = true;
    private UISprite lamp;
    private UILabel syncLabel;
    private UILabel connLabel;
    private UILabel discLabel;
    private Transform SyncGuy;
    public GameObject facebookLoginButton;

    public RefreshTimeGift refreTimeGift;


    private void Awake()
    {
        lamp = gameObject.GetComponent<UISprite>();

        // Children are found by exact name, so a renamed child makes `Find` return null and the
        // next line throws inside `Awake`.
        SyncGuy = transform.Find("s_mozamanahGuy");
        syncLabel = SyncGuy.Find("l_mozamana").GetComponent<UILabel>();
        connLabel = SyncGuy.Find("l_connected").GetComponent<UILabel>();
        discLabel = SyncGuy.Find("l_disconnected").GetComponent<UILabel>();
    }

    private void Update()
    {
        // All five conditions must hold for the green state; if any one fails, the frame falls to
        // the branches below.
        if (PhotonNetwork.connected && PhotonNetwork.insideLobby && Application.internetReachability != NetworkReachability.NotReachable && !NGUIMainBehaviour.Reconnectprompted && GlobalPhotonNetworkManager.isInternet)
        {
            connected = true;

            lamp.spriteName = "GreenCircle";
            syncLabel.gameObject.SetActive(false);
            connLabel.gameObject.SetActive(true);
            discLabel.gameObject.SetActive(false);

            // The flag is cleared right after starting the coroutine, so the three-second dismiss
            // starts once per connection and not on every frame.
            if (SyncGuyDisplaying)
            {
                StartCoroutine("DelayDismissGuy");
                SyncGuyDisplaying = false;
            }
        }
        else if (connected)
        {
            // Photon itself dropped after having connected: a reconnect is requested and the
            // syncing label is shown, and clearing `connected` sends later frames to the lower
            // branches.
            if (!PhotonNetwork.connected)
            {
                PhotonNetwork.Reconnect();
                connected = false;

                lamp.spriteName = "RedCircle";
                syncLabel.gameObject.SetActive(true);
                connLabel.gameObject.SetActive(false);
                discLabel.gameObject.SetActive(false);

                if (!SyncGuyDisplaying)
                {
                    SyncGuy.GetComponent<TweenPosition>().Toggle();
                    SyncGuy.GetComponent<Animator>().Play(0);
                    SyncGuyDisplaying = true;
                }
            }
            else if (Application.internetReachability == NetworkReachability.NotReachable || !GlobalPhotonNetworkManager.isInternet)
            {
                connected = false;

                lamp.spriteName = "RedCircle";
                syncLabel.gameObject.SetActive(false);
                connLabel.gameObject.SetActive(false);
                discLabel.gameObject.SetActive(true);

                if (!SyncGuyDisplaying)
                {
                    SyncGuy.GetComponent<TweenPosition>().Toggle();
                    SyncGuy.GetComponent<Animator>().Play(0);
                    SyncGuyDisplaying = true;
                }
            }
            else if(NGUIMainBehaviour.Reconnectprompted)
            {
                connected = false;

                lamp.spriteName = "RedCircle";
                syncLabel.gameObject.SetActive(false);
                connLabel.gameObject.SetActive(false);
                discLabel.gameObject.SetActive(true);

                if (!SyncGuyDisplaying)
                {
                    SyncGuy.GetComponent<TweenPosition>().Toggle();
                    SyncGuy.GetComponent<Animator>().Play(0);
                    SyncGuyDisplaying = true;
                }
            }
        }
        else if (Application.internetReachability == NetworkReachability.NotReachable || !GlobalPhotonNetworkManager.isInternet || NGUIMainBehaviour.Reconnectprompted)
        {
            syncLabel.gameObject.SetActive(false);
            connLabel.gameObject.SetActive(false);
            discLabel.gameObject.SetActive(true);

            if (!SyncGuyDisplaying)
            {
                SyncGuy.GetComponent<TweenPosition>().Toggle();
                SyncGuy.GetComponent<Animator>().Play(0);
                SyncGuyDisplaying = true;
            }
        }
        else if (!PhotonNetwork.connected)
        {
            PhotonNetwork.Reconnect();

            syncLabel.gameObject.SetActive(true);
            connLabel.gameObject.SetActive(false);
            discLabel.gameObject.SetActive(false);

            if (!SyncGuyDisplaying)
            {
                SyncGuy.GetComponent<TweenPosition>().Toggle();
                SyncGuy.GetComponent<Animator>().Play(0);
                SyncGuyDisplaying = true;
            }
        }
    }

    /// <summary>
    /// The three-second wait keeps the connected label visible before the character slides out;
    /// Animator state index 2 plays, then the gift time is refreshed.
    /// </summary>
    IEnumerator DelayDismissGuy()
    {
        yield return new WaitForSeconds(3);
        SyncGuy.GetComponent<TweenPosition>().Toggle();
        SyncGuy.GetComponent<Animator>().Play(2);
        refreTimeGift.GetTime();
    }
}
