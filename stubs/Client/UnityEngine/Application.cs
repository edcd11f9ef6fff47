// Stand-in for UnityEngine.Application, Screen and SleepTimeout: an Android device whose data folder and connectivity the host sets.
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability
		{
			get { return Runtime.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}
		public static string persistentDataPath { get { return Runtime.DataPath ?? ""; } }
		public static int targetFrameRate = -1;
		public static string identifier = "com.belote.baloot";

		[System.Obsolete("Use SceneManager.GetActiveScene().name")]
		public static string loadedLevelName { get { return Runtime.sceneName; } }

		public static void Quit() { Runtime.Quit(); }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Screen
	{
		/// <summary>
		/// These sizes are fixed and can be assigned here, unlike Unity, where they are read-only
		/// and come from the actual screen.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
