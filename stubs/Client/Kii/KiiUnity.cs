// Stand-in for the Kii Cloud Unity SDK's Unity side: KiiInitializeBehaviour (KiiCorp.Cloud.Unity), the
// KiiPushPlugin behaviour (device token, received push messages: it polls the signed-in user's inbox on
// the shared KiiCloud each frame), and the SDK namespaces the game only imports.
using System;
using JsonOrg;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using UnityEngine.StandIn;

namespace KiiCorp.Cloud.Unity
{
	public class KiiInitializeBehaviour : MonoBehaviour
	{
		public string AppID;
		public string AppKey;

		public virtual void Awake()
		{
			Kii.Initialize(AppID, AppKey);
			DontDestroyOnLoad(gameObject);
		}
	}
}

namespace KiiCorp.Cloud.Analytics { internal static class Imported { } }
namespace KiiCorp.Cloud.Internal { internal static class Imported { } }

public class KiiPushPlugin : MonoBehaviour
{
	public event Action<ReceivedMessage> OnPushMessageReceived;

	string deviceToken;

	public void RegisterPush(Action<string, Exception> callback)
	{
		if (deviceToken == null) deviceToken = "device-" + Guid.NewGuid().ToString("N");
		string token = deviceToken;
		Runtime.Post(() => callback(token, null));
	}

	public void ClearListener()
	{
		OnPushMessageReceived = null;
	}

	void Update()
	{
		if (deviceToken == null || KiiUser.CurrentUser == null) return;
		foreach (string payload in KiiCloud.TakeMessages(KiiUser.CurrentUser.ID))
		{
			try
			{
				if (OnPushMessageReceived != null) OnPushMessageReceived(new PushToUserMessage(new JsonObject(payload)));
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
