// Stand-in for Stan's Assets (Android Native / Ultimate Mobile): singletons, Twitter sign-in (nobody signs in here) and local notifications (each gets an id; none fires here).
using System;
using UnityEngine.StandIn;

public abstract class SA_Singleton<T> where T : SA_Singleton<T>, new()
{
	static T instance;

	public static T Instance
	{
		get { return instance ?? (instance = new T()); }
	}
}

public class TWResult
{
	public readonly bool IsSucceeded;
	public readonly string data;

	internal TWResult(bool isSucceeded, string data)
	{
		IsSucceeded = isSucceeded;
		this.data = data;
	}
}

public class SPTwitter : SA_Singleton<SPTwitter>
{
	public event Action<TWResult> OnTwitterInitedAction;
	public event Action<TWResult> OnAuthCompleteAction;
	public bool IsInited { get; private set; }
	public bool IsAuthed { get; private set; }

	public void Init()
	{
		IsInited = true;
		Runtime.Post(() => { if (OnTwitterInitedAction != null) OnTwitterInitedAction(new TWResult(true, "Twitter inited")); });
	}

	public void AuthenticateUser()
	{
		Runtime.Post(() => { if (OnAuthCompleteAction != null) OnAuthCompleteAction(new TWResult(false, "Twitter sign-in is not available")); });
	}
}

public class AndroidTwitterManager : SA_Singleton<AndroidTwitterManager>
{
	public string AccessToken;
	public string AccessTokenSecret;
}

public class UM_NotificationController : SA_Singleton<UM_NotificationController>
{
	int lastId;

	/// <summary>
	/// title and fireAt are ignored here, and ids just count up from 1 within the process.
	/// </summary>
	public int ScheduleLocalNotification(string title, DateTime fireAt)
	{
		return ++lastId;
	}

	public void CancelLocalNotification(int id)
	{
	}
}
