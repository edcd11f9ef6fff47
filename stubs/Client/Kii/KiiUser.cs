// Stand-in for the Kii Cloud Unity SDK's users (KiiCorp.Cloud.Storage.KiiUser, UserFields, IdentityData,
// Connector.Provider): registration (pseudo and e-mail), login, user fields and passwords on the shared
// KiiCloud; the signed-in user is this player's (a static of this client). Facebook/Twitter sign-in is not
// rebuilt: those calls answer as for a social account that is not signed in.
using System;
using System.Collections.Generic;
using JsonOrg;
using KiiCorp.Cloud.Storage.Connector;
using UnityEngine.StandIn;

namespace KiiCorp.Cloud.Storage.Connector
{
	public enum Provider { FACEBOOK, TWITTER }

	public class SocialAccountInfo
	{
		public string SocialAccountId { get; internal set; }
	}
}

namespace KiiCorp.Cloud.Storage
{
	public class UserFields
	{
		public string Displayname { get; set; }
	}

	public class IdentityData
	{
		internal string Email { get; private set; }

		public class Builder
		{
			readonly string email;
			Builder(string email) { this.email = email; }

			public static Builder CreateWithEmail(string email)
			{
				if (string.IsNullOrEmpty(email) || email.IndexOf('@') < 1) throw new ArgumentException("Invalid email address: " + email);
				return new Builder(email);
			}

			public IdentityData Build() { return new IdentityData { Email = email }; }
		}
	}

	public class KiiUser
	{
		public enum NotificationMethod { EMAIL }

		static KiiUser current;

		string id, userName, email, token;
		JsonObject fields = new JsonObject();

		public static KiiUser CurrentUser { get { return current; } }
		public static string AccessToken { get { return current == null ? null : current.token; } }

		public string ID { get { return id; } }
		public string Email { get { return email; } }
		/// <summary>
		/// This is always a new, empty dictionary in this stub, even for a user the SDK would
		/// report as linked to a social account.
		/// </summary>
		public Dictionary<Provider, SocialAccountInfo> LinkedSocialAccounts { get { return new Dictionary<Provider, SocialAccountInfo>(); } }
		public KiiPushSubscription PushSubscription { get { return new KiiPushSubscription(this); } }

		public string GetString(string key) { return fields.GetString(key); }
		public KiiTopic Topic(string name) { return new KiiTopic(id, name); }

		public Dictionary<string, object> GetAccessTokenDictionary()
		{
			if (token == null) return null;
			return new Dictionary<string, object> { { "access_token", token }, { "expires_at", DateTime.MaxValue } };
		}

		KiiUser Load(string view)
		{
			JsonObject v = new JsonObject(view);
			id = v.GetString("id");
			userName = v.IsNull("userName") ? null : v.GetString("userName");
			email = v.IsNull("email") ? null : v.GetString("email");
			fields = v.GetJsonObject("fields");
			if (v.Has("token")) token = v.GetString("token");
			return this;
		}

		static KiiUser SignIn(KiiUser user)
		{
			current = user;
			return user;
		}

		static void SignInWith(Func<string> request, Action<KiiUser, Exception> callback)
		{
			string view = null;
			Kii.Call(() => view = request(), e => callback(e == null ? SignIn(new KiiUser().Load(view)) : null, e));
		}

		public static void RegisterAsPseudoUser(UserFields userFields, Action<KiiUser, Exception> callback)
		{
			SignInWith(() => KiiCloud.RegisterPseudoUser(userFields == null ? null : userFields.Displayname), callback);
		}

		public static void LoginWithToken(string accessToken, Action<KiiUser, Exception> callback)
		{
			SignInWith(() => KiiCloud.LoginWithToken(accessToken), callback);
		}

		// userIdentifier: the user name or the e-mail address.
		public static void LogIn(string userIdentifier, string password, Action<KiiUser, Exception> callback)
		{
			SignInWith(() => KiiCloud.LogIn(userIdentifier, password), callback);
		}

		public static void LogOut()
		{
			current = null;
		}

		public static void LoginWithFacebookToken(string facebookToken, Action<KiiUser, Exception> callback)
		{
			Runtime.Post(() => callback(null, NotSignedIn(Provider.FACEBOOK)));
		}

		public static void LoginWithSocialNetwork(Dictionary<string, string> accessCredential, Provider provider, Action<KiiUser, Exception> callback)
		{
			Runtime.Post(() => callback(null, NotSignedIn(provider)));
		}

		public void LinkWithSocialNetwork(Dictionary<string, string> accessCredential, Provider provider, Action<KiiUser, Exception> callback)
		{
			Runtime.Post(() => callback(this, NotSignedIn(provider)));
		}

		static Exception NotSignedIn(Provider provider)
		{
			return new CloudException("Unauthorized: the " + provider + " account is not signed in");
		}

		public static void ChangePassword(string newPassword, string oldPassword, Action<Exception> callback)
		{
			string me = current == null ? null : current.id;
			Kii.Call(() => KiiCloud.ChangePassword(me, newPassword, oldPassword), callback);
		}

		public static void ResetPassword(string email, NotificationMethod method, Action<Exception> callback)
		{
			Kii.Call(() => KiiCloud.ResetPassword(email), callback);
		}

		// A reference to the user with that id (nothing is read from the cloud).
		public static KiiUser UserWithID(string userId)
		{
			return new KiiUser { id = userId };
		}

		public static KiiUser FindUserByEmail(string email)
		{
			return new KiiUser().Load(Kii.Now(() => KiiCloud.FindUserByEmail(email)));
		}

		public static Builder BuilderWithEmail(string email)
		{
			if (string.IsNullOrEmpty(email) || email.IndexOf('@') < 1) throw new ArgumentException("Invalid email address: " + email);
			return new Builder(email);
		}

		/// <summary>
		/// The development flag is ignored here, and a plain installation is returned. The SDK uses
		/// the flag to choose between the development and production push environments.
		/// </summary>
		public static KiiPushInstallation PushInstallation(bool development)
		{
			return new KiiPushInstallation();
		}

		public void Register(string password, Action<KiiUser, Exception> callback)
		{
			string view = null;
			Kii.Call(() => view = KiiCloud.RegisterUser(userName, email, password), e => callback(e == null ? SignIn(Load(view)) : this, e));
		}

		public void Update(UserFields userFields, Action<KiiUser, Exception> callback)
		{
			Update(null, userFields, callback);
		}

		public void Update(IdentityData identity, UserFields userFields, Action<KiiUser, Exception> callback)
		{
			string view = null;
			Kii.Call(() => view = KiiCloud.UpdateUser(id, identity == null ? null : identity.Email, userFields == null ? null : userFields.Displayname), e =>
			{
				if (e == null) Load(view);
				callback(this, e);
			});
		}

		public void Refresh(Action<KiiUser, Exception> callback)
		{
			string view = null;
			Kii.Call(() => view = KiiCloud.GetUser(id), e =>
			{
				if (e == null) Load(view);
				callback(this, e);
			});
		}

		public class Builder
		{
			readonly string email;
			string userName;
			internal Builder(string email) { this.email = email; }

			public Builder SetName(string userName)
			{
				this.userName = userName;
				return this;
			}

			public KiiUser Build() { return new KiiUser { email = email, userName = userName }; }
		}
	}
}
