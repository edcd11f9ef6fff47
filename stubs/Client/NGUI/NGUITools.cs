// Stand-in for NGUI's NGUITools helpers that the game uses: AddChild (also as a GameObject extension) and Destroy.
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab under parent, on the parent's layer, at its origin with unit scale.
	public static GameObject AddChild(this GameObject parent, GameObject prefab)
	{
		if (parent == null) return Object.Instantiate(prefab);
		GameObject go = Object.Instantiate(prefab, parent.transform);
		Transform t = go.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	// As NGUI does while playing: the object leaves its parent (a grid no longer counts it) at once, and is
	// destroyed at the end of the frame.
	public static void Destroy(Object obj)
	{
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.SetActive(false);
			go.transform.parent = null;
		}
		Object.Destroy(obj);
	}
}
