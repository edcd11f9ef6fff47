/*
 * Shows a one-button message popup. Start copies message into the label, then fades and animates
 * it open. Close plays the close animation and destroys the object 0.3 seconds later.
 */
using UnityEngine;

public class MessagePopup : MonoBehaviour {
	private UIPanel panel;

	[SerializeField] private UILabel messageLbl;
	
	public string message;
	
	private UIButton btn;

	public float tweenTime = 0.2f;
	
	/// <summary>
	/// Replaces every button handler with the given one, followed by Close, so a click runs the
	/// caller's action and then closes. It uses btn, so it must be set after Awake.
	/// </summary>
	public EventDelegate OnClick {
		set {
			btn.onClick.Clear();
			btn.onClick.Add(value);
			btn.onClick.Add(new EventDelegate(delegate {
				Close();
			}));
		}
	}
	
	void Awake () {
		panel = GetComponent<UIPanel>();
        btn = GetComponentInChildren<UIButton>();
    }
	
	void Start () {
	

		messageLbl.text = message;
		panel.alpha = 0;
		TweenAlpha.Begin(gameObject, tweenTime, 1);
        GetComponentInChildren<UI_popupAnimControl>().AnimateOpen();
	}
	
	public void Close () {
        GetComponentInChildren<UI_popupAnimControl>().AnimateClose(null, panel,false);
        Destroy(gameObject,0.3f);

	}
}
