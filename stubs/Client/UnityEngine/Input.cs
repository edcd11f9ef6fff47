// Stand-in for UnityEngine.Input: keys pressed through Runtime.PressKey are down for one frame; no mouse or touch.
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		C = 99, D = 100, I = 105, J = 106, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, X = 120, Z = 122,
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Runtime.keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Runtime.keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
	}
}
