/*
 * Fades a confirmation dialog in, reports yes or no through GlobalGameObject.game.Confirm, then
 * fades out and destroys itself. No2 only deactivates it and reports nothing.
 */
using UnityEngine;

public class ConfirmationPopup : MonoBehaviour {
	private UIPanel panel;
	
	public UILabel messageLabel;
	public string customMessage;
	
	public float tweenTime = 0.2f;
	
	void Awake () {
		panel = GetComponent<UIPanel>();
	}

	void Start () {

		panel.alpha = 0;
		// An empty customMessage keeps the label's existing text.
		if (!string.IsNullOrEmpty(customMessage)) {
			messageLabel.text = customMessage;
		}
		TweenAlpha.Begin(gameObject, tweenTime, 1);
	}
	
	public void Yes () {
		GlobalGameObject.game.Confirm(true);
		Close();
	}
	
	public void No () {
		GlobalGameObject.game.Confirm(false);
		Close();
	}
    
    public void No2()
    {
        
        gameObject.SetActive( false);
    }
    
	public void Close () {
		TweenAlpha.Begin(gameObject, tweenTime, 0f).AddOnFinished(delegate {
			Destroy(gameObject);
		});
	}
}
