// Stand-in for NGUI's UICamera: the last object hit by a tap (lastHit), and Tap(), which delivers a
// finger tap as NGUI does: to an active object whose collider (if any) is enabled, OnPress(true),
// OnPress(false), then OnClick, sent to all its components (UIButton, UIToggle and the game's own); Drag(), a finger's
// drag on it (OnPress, OnDrag), as a UIDragScrollView passes on to its scroll view.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;

	public static bool Tap(GameObject go)
	{
		if (!Touchable(go)) return false;
		lastHit = new RaycastHit { collider = go.GetComponent<Collider>() };
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	// A finger put down on the object and moved by delta (OnPress(true), OnDrag(delta)), held while `held` runs (the
	// frames it stays down), then lifted (OnPress(false)).
	public static bool Drag(GameObject go, Vector2 delta, System.Action held)
	{
		if (!Touchable(go)) return false;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		held();
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	static bool Touchable(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider c = go.GetComponent<Collider>();
		return c == null || c.enabled;
	}
}
