/*
 * Observer list with a changed flag: notifyObservers calls observers only after setChanged, clears
 * the flag before calling, and iterates a snapshot, so observers added during notification wait
 * for the next one.
 */
using System;
using System.Collections.Generic;

public class Observable
{
	private readonly List<Action<Observable, object>> observers = new List<Action<Observable, object>>();
	private bool changed;

	public virtual void addObserver(Action<Observable, object> observer)
	{
		observers.Add(observer);
	}

	protected virtual void setChanged()
	{
		changed = true;
	}

	public virtual void notifyObservers()
	{
		notifyObservers(null);
	}

	public virtual void notifyObservers(object arg)
	{
		if (!changed)
		{
			return;
		}
		changed = false;
		foreach (Action<Observable, object> observer in observers.ToArray())
		{
			observer(this, arg);
		}
	}
}
