// Stand-in for the Kii Cloud Unity SDK's topics and push (KiiCorp.Cloud.Storage): user topics, their
// SUBSCRIBE_TO ACL for any authenticated user, subscriptions, push installation, push messages, and the
// messages a subscribed user receives (through KiiPushPlugin), over the shared KiiCloud.
using System;
using JsonOrg;

namespace KiiCorp.Cloud.Storage
{
	public enum TopicAction { SUBSCRIBE_TO }

	public enum ACLOperation { GRANT }

	public class KiiAnyAuthenticatedUser
	{
		static readonly KiiAnyAuthenticatedUser instance = new KiiAnyAuthenticatedUser();
		KiiAnyAuthenticatedUser() { }
		public static KiiAnyAuthenticatedUser Get() { return instance; }
	}

	public class KiiTopic
	{
		internal readonly string owner;
		readonly string name;

		internal KiiTopic(string owner, string name)
		{
			this.owner = owner;
			this.name = name;
		}

		public string Name { get { return name; } }
		public Uri Uri { get { return new Uri("kiicloud://users/" + owner + "/topics/" + name); } }

		internal static string Me { get { return KiiUser.CurrentUser == null ? null : KiiUser.CurrentUser.ID; } }

		public void Exists(Action<bool?, Exception> callback)
		{
			bool exists = false;
			Kii.Call(() => exists = KiiCloud.TopicExists(owner, name), e => callback(e == null ? exists : (bool?)null, e));
		}

		public void Save(Action<KiiTopic, Exception> callback)
		{
			string me = Me;
			Kii.Call(() => KiiCloud.CreateTopic(me, owner, name), e => callback(this, e));
		}

		public KiiACLEntry Acl(TopicAction action) { return new KiiACLEntry(this); }

		public void SendMessage(KiiPushMessage message, Action<KiiPushMessage, Exception> callback)
		{
			string me = Me, data = message.data.ToString();
			Kii.Call(() => KiiCloud.SendMessage(me, owner, name, data), e => callback(message, e));
		}
	}

	// An ACL entry of a topic: the SUBSCRIBE_TO action for any authenticated user.
	public class KiiACLEntry
	{
		readonly KiiTopic topic;
		internal KiiACLEntry(KiiTopic topic) { this.topic = topic; }

		public KiiACLEntry Subject(KiiAnyAuthenticatedUser subject) { return this; }

		public void Save(ACLOperation operation, Action<KiiACLEntry, Exception> callback)
		{
			string me = KiiTopic.Me;
			Kii.Call(() => KiiCloud.GrantTopicSubscribe(me, topic.owner, topic.Name), e => callback(this, e));
		}
	}

	public class KiiPushSubscription
	{
		readonly KiiUser user;
		internal KiiPushSubscription(KiiUser user) { this.user = user; }

		public void Subscribe(KiiTopic topic, Action<KiiTopic, Exception> callback)
		{
			Kii.Call(() => KiiCloud.Subscribe(user.ID, topic.owner, topic.Name), e => callback(topic, e));
		}
	}

	public class KiiPushInstallation
	{
		public enum DeviceType { ANDROID, IOS }

		internal KiiPushInstallation() { }

		public void Install(string deviceID, DeviceType deviceType, Action<Exception> callback)
		{
			string me = KiiTopic.Me;
			Kii.Call(() => KiiCloud.InstallPush(me, deviceID, deviceType.ToString()), callback);
		}
	}

	public class KiiPushMessageData
	{
		internal readonly JsonObject data = new JsonObject();

		public KiiPushMessageData Put(string key, string value)
		{
			data.Put(key, value);
			return this;
		}
	}

	public class KiiPushMessage
	{
		internal readonly JsonObject data;
		KiiPushMessage(JsonObject data) { this.data = data; }

		public static Builder BuildWith(KiiPushMessageData data) { return new Builder(data); }

		public class Builder
		{
			readonly KiiPushMessageData data;
			internal Builder(KiiPushMessageData data) { this.data = data; }

			public KiiPushMessage Build() { return new KiiPushMessage(new JsonObject(data.data.ToString())); }
		}
	}

	public abstract class ReceivedMessage
	{
		public enum MessageType { PUSH_TO_USER, DIRECT_PUSH }

		readonly JsonObject payload;
		internal ReceivedMessage(JsonObject payload) { this.payload = payload; }

		public abstract MessageType PushMessageType { get; }
		public string GetString(string key) { return payload.Has(key) ? payload.GetString(key) : null; }
		public JsonObject ToJson() { return payload; }
	}

	// A message sent to a user's topic: its data keys plus topic, sender, scopeType and scopeUserID.
	public class PushToUserMessage : ReceivedMessage
	{
		internal PushToUserMessage(JsonObject payload) : base(payload) { }

		public override MessageType PushMessageType { get { return MessageType.PUSH_TO_USER; } }
		public KiiTopic KiiTopic { get { return new KiiTopic(GetString("scopeUserID"), GetString("topic")); } }
	}
}
