// Stand-in for UnityEngine.SceneManagement: scene switches at the end of the frame through Runtime.SceneBuilder.
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Runtime.sceneName }; }
		public static void LoadScene(string sceneName) { Runtime.pendingScene = sceneName; }
	}
}
