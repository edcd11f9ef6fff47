/*
 * Offers to reconnect after the internet connection drops. Yes clears the offline flag and reloads
 * the loading scene. No sets the offline flag and closes the rooms panel. Either way the popup
 * fades out and is deactivated, not destroyed.
 */
using UnityEngine;

public class RoomDisconnectPopup : MonoBehaviour {
    private UIPanel panel;

    public UILabel messageLabel;
    string customMessage;

    public float tweenTime = 0.2f;

    void Awake()
    {
        panel = GetComponent<UIPanel>();

        // The message is set here, so Start always finds customMessage already filled in.
        customMessage = ArabicSupport.ArabicFixer.Fix("انقطع الاتصال بالإنترنت. هل ترغب بمحاولة الاتصال الآن؟");
    }

    void Start()
    {

        panel.alpha = 0;
        if (!string.IsNullOrEmpty(customMessage))
        {
            messageLabel.text = customMessage;
        }
        TweenAlpha.Begin(gameObject, tweenTime, 1);
    }

    public void Yes()
    {
        Debug.Log("YESYESYESYESYESYESYESYES");
        // The static flag is shared with NGUIMainBehaviour, so the choice outlives this popup.
        NGUIMainBehaviour.playOffline = false;
        GlobalGameObject.game.LoadScene("LoadingScene");
        Close();
    }

    public void No()
    {
        Debug.Log("NONONONONONONONONONONONONO");
        NGUIMainBehaviour.playOffline = true;
        RoomsManager.Instance.CloseRoomsPanel();
        Close();
    }

    public void Close()
    {
        TweenAlpha.Begin(gameObject, tweenTime, 0f).AddOnFinished(delegate
        {
            gameObject.SetActive(false);
        });
    }
}
