/*
 * Puts the text in the child label and fades the bubble in; each Show restarts the hide timer, so
 * the bubble fades out showTime seconds after the last call.
 */
using UnityEngine;

public class ChatBubble : MonoBehaviour {

	public float showTime = 3f;
	public float fadeDuration = 0.15f;

	public void Show(string text) {
		GetComponentInChildren<UILabel>().text = text;
		TweenAlpha.Begin(gameObject, fadeDuration, 1f);
		CancelInvoke("Hide");
		Invoke("Hide", showTime);
	}

	public void Hide() {
		CancelInvoke("Hide");
		TweenAlpha.Begin(gameObject, fadeDuration, 0f);
	}
}
