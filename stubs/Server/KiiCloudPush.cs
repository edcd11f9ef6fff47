// Stand-in for Kii Cloud's push service: user-scope topics, their ACLs and subscriptions, push
// installations, and the per-user inboxes that the clients' KiiPushPlugin stand-ins poll.
// A message sent to a topic is queued for every subscribed user who has installed push as an Android device
// (the game runs as its Android build: its device tokens are Android ones, which no other device type reaches).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static partial class KiiCloud
{
	class Topic
	{
		public string Owner, Name;
		public bool AnyUserMaySubscribe;
		public List<string> Subscribers = new List<string>();
	}

	static Topic FindTopic(string owner, string name)
	{
		Topic t;
		if (!Data.Topics.TryGetValue(owner + "/" + name, out t)) throw new KiiCloudException(404, "Requested entity not found: TOPIC_NOT_FOUND " + owner + "/" + name);
		return t;
	}

	static void CheckOwner(string userId, string owner)
	{
		if (userId == null || userId != owner) throw new KiiCloudException(403, "Forbidden: the topic belongs to user " + owner);
	}

	public static bool TopicExists(string owner, string name)
	{
		lock (sync) return Data.Topics.ContainsKey(owner + "/" + name);
	}

	public static void CreateTopic(string userId, string owner, string name)
	{
		lock (sync)
		{
			CheckOwner(userId, owner);
			UserById(owner);
			if (Data.Topics.ContainsKey(owner + "/" + name)) throw new KiiCloudException(409, "Conflict: TOPIC_ALREADY_EXISTS " + name);
			Data.Topics[owner + "/" + name] = new Topic { Owner = owner, Name = name };
			Save();
		}
	}

	// The owner grants SUBSCRIBE_TO to any authenticated user.
	public static void GrantTopicSubscribe(string userId, string owner, string name)
	{
		lock (sync)
		{
			CheckOwner(userId, owner);
			FindTopic(owner, name).AnyUserMaySubscribe = true;
			Save();
		}
	}

	public static void Subscribe(string userId, string owner, string name)
	{
		lock (sync)
		{
			Topic t = FindTopic(owner, name);
			if (userId == null || (userId != owner && !t.AnyUserMaySubscribe)) throw new KiiCloudException(403, "Forbidden: no SUBSCRIBE_TO permission on " + name);
			if (t.Subscribers.Contains(userId)) throw new KiiCloudException(409, "Conflict: PUSH_SUBSCRIPTION_ALREADY_EXISTS " + name);
			t.Subscribers.Add(userId);
			Save();
		}
	}

	public static void InstallPush(string userId, string deviceToken, string deviceType)
	{
		lock (sync)
		{
			if (string.IsNullOrEmpty(deviceToken)) throw new KiiCloudException(400, "Bad request: INVALID_INPUT_DATA installationRegistrationID");
			UserById(userId).PushInstalled = deviceType == "ANDROID";
			Save();
		}
	}

	// dataJson: the message's data (a JSON object of strings); the payload adds topic, sender, scopeType, scopeUserID.
	// Any signed-in user may send (the game's server code grants that on the users' topics).
	public static void SendMessage(string userId, string owner, string name, string dataJson)
	{
		lock (sync)
		{
			if (userId == null) throw new KiiCloudException(401, "Unauthorized: no signed-in user");
			Topic t = FindTopic(owner, name);
			foreach (string s in t.Subscribers.Where(s => Data.Users.ContainsKey(s) && Data.Users[s].PushInstalled))
			{
				JsonObject payload = (JsonObject)JsonNode.Parse(dataJson);
				payload["topic"] = name;
				payload["sender"] = userId;
				payload["scopeType"] = "User";
				payload["scopeUserID"] = owner;
				List<JsonObject> inbox;
				if (!Data.Inbox.TryGetValue(s, out inbox)) Data.Inbox[s] = inbox = new List<JsonObject>();
				inbox.Add(payload);
			}
			Save();
		}
	}

	// The user's waiting push payloads (JSON text), oldest first; they leave the inbox.
	public static List<string> TakeMessages(string userId)
	{
		lock (sync)
		{
			List<JsonObject> inbox;
			if (userId == null || !Data.Inbox.TryGetValue(userId, out inbox) || inbox.Count == 0) return new List<string>();
			Data.Inbox.Remove(userId);
			Save();
			return inbox.Select(p => Json(p)).ToList();
		}
	}
}
