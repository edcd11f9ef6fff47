/*
 * Transform helpers that search by name through all descendants, get child components sorted by
 * name, and walk up the parent chain, starting with the transform itself, for a component.
 */
using System;
using System.Linq;
using UnityEngine;

public static class TransformDeepChildExtension
{
	public static Transform FindDeepChild(this Transform parent, string name)
	{
		// Checks the direct children first, then searches each child's subtree in order, depth
		// first; returns null when no descendant has the name.
		Transform result = parent.Find(name);
		if (result != null)
			return result;
		foreach (Transform child in parent)
		{
			result = child.FindDeepChild(name);
			if (result != null)
				return result;
		}
		return null;
	}

	public static T[] GetOrderedComponentsInChildren<T>(this Transform parent) where T : Component
	{
		return parent.GetComponentsInChildren<T>().OrderBy(c => c.name, StringComparer.Ordinal).ToArray();
	}

	public static T GetComponentInParents<T>(this Transform child) where T : Component
	{
		for (Transform t = child; t != null; t = t.parent)
		{
			T component = t.GetComponent<T>();
			if (component != null)
				return component;
		}
		return null;
	}
}
