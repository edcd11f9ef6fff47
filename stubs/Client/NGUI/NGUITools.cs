// Stand-in for NGUI's NGUITools helpers that the game uses: AddChild (also as a GameObject extension).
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
}
