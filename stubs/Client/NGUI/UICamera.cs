// Stand-in for NGUI's UICamera: the last object hit by a tap (lastHit), and Tap(), which delivers a
// finger tap as NGUI does: to an active object whose collider (if any) is enabled, OnPress(true),
// OnPress(false), then OnClick, sent to all its components (UIButton, UIToggle and the game's own).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;

	public static bool Tap(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider c = go.GetComponent<Collider>();
		if (c != null && !c.enabled) return false;
		lastHit = new RaycastHit { collider = c };
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
