// Stand-in for UnityEngine's scene components the scripts touch: Collider, BoxCollider, Collider2D, Camera, Animator,
// ParticleSystem; Physics and Physics2D (nothing is hit: no geometry here), Ray, RaycastHit(2D).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public class Collider2D : Behaviour { }

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	public static class Physics2D
	{
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance) { return default(RaycastHit2D); }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (var c in allCameras)
					if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				var l = new List<Camera>();
				foreach (var o in Runtime.FindObjects(typeof(Camera)))
					if (((Camera)o).enabled) l.Add((Camera)o);
				return l.ToArray();
			}
		}

		/// <summary>
		/// Returns the screen point unchanged, whereas Unity maps it through the camera's
		/// projection into world space.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
	}

	public class Animator : Behaviour
	{
		public void Play(int stateNameHash) { }
		public void SetTrigger(string name) { }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}
}
