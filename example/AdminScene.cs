using UnityEngine;

namespace Host
{
	// AdminScene (started with --admin): the object carrying ServerKiiInitialize, the developer's scene that sets
	// up the Kii backend (system topics, ACLs) and checks that a player cannot drop or overwrite the game's buckets.
	public static partial class Scenes
	{
		static void AdminScene()
		{
			GameObject go = new GameObject("ServerKiiInitialize");
			go.SetActive(false);
			ServerKiiInitialize kii = go.AddComponent<ServerKiiInitialize>();
			kii.AppID = "belote-app";
			kii.AppKey = "belote-key";
			go.SetActive(true);
		}
	}
}
