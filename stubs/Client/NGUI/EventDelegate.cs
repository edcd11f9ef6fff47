// Stand-in for NGUI's EventDelegate: a callback (a delegate, or a method named on a MonoBehaviour,
// parameterless or given a scene object) kept in the lists that buttons, toggles, inputs and tweens execute.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;

	readonly Callback callback;
	readonly MonoBehaviour target;
	readonly string methodName;
	readonly UnityEngine.Object argument;

	public EventDelegate(Callback call) { callback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	// a scene file's entry whose parameter is an object of the scene (remapped when the object is copied)
	public EventDelegate(MonoBehaviour target, string methodName, UnityEngine.Object argument) : this(target, methodName) { this.argument = argument; }

	public bool Execute()
	{
		if (callback != null)
		{
			callback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, argument == null ? Type.EmptyTypes : new[] { argument.GetType() }, null);
			if (m == null) continue;
			m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, argument == null ? null : new object[] { argument }, null);
			return true;
		}
		Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
		return false;
	}

	/// <summary>
	/// Only another EventDelegate can match here, unlike NGUI, whose Equals also accepts a bare
	/// Callback.
	/// </summary>
	public override bool Equals(object obj)
	{
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (callback != null || d.callback != null) return Equals(callback, d.callback);
		return target == d.target && methodName == d.methodName;
	}

	public override int GetHashCode()
	{
		return callback != null ? callback.GetHashCode() : (methodName ?? "").GetHashCode();
	}

	// Runs each delegate still in the list when its turn comes; one-shot delegates leave the list.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d == null || !list.Contains(d)) continue;
			d.Execute();
			if (d.oneShot) list.Remove(d);
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, new EventDelegate(callback));
	}

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
	{
		int i = list.IndexOf(ev);
		if (i >= 0) return list[i];
		list.Add(ev);
		return ev;
	}

	public static void Set(List<EventDelegate> list, EventDelegate ev)
	{
		list.Clear();
		list.Add(ev);
	}
}
