// Stand-in for UnityEngine.Transform: parent/children, sibling order, path Find, local and world position/rotation/scale.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// localPosition, localRotation and localScale are plain fields in this stub, whereas Unity
		/// exposes them as properties.
		/// </summary>
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform() { }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			for (var t = p; t != null; t = t.parentT)
				if (t == this) { Debug.LogError("Cannot make a Transform a child of itself or of its children."); return; }
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			Detach();
			parentT = p;
			if (p != null) p.children.Add(this);
			else if (!go.prefab) Runtime.roots.Add(go);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Runtime.Refresh(go);
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		internal void Detach()
		{
			if (parentT != null) parentT.children.Remove(this);
			else Runtime.roots.Remove(go);
			parentT = null;
		}
		List<Transform> Siblings { get { return parentT != null ? parentT.children : null; } }

		public Transform root
		{
			get
			{
				var t = this;
				while (t.parentT != null) t = t.parentT;
				return t;
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children)
					if (c.go.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void SetSiblingIndex(int index)
		{
			if (Siblings == null)
			{
				Runtime.roots.Remove(go);
				Runtime.roots.Insert(System.Math.Max(0, System.Math.Min(index, Runtime.roots.Count)), go);
				return;
			}
			var s = Siblings;
			s.Remove(this);
			s.Insert(System.Math.Max(0, System.Math.Min(index, s.Count)), this);
		}

		/// <summary>
		/// lossyScale is internal in this stub, whereas in Unity it is a public read-only property.
		/// </summary>
		internal Vector3 lossyScale
		{
			get
			{
				var s = localScale;
				for (var t = parentT; t != null; t = t.parentT)
					s = Vector3.Scale(s, t.localScale);
				return s;
			}
		}
		public Quaternion rotation
		{
			get { return parentT != null ? parentT.rotation * localRotation : localRotation; }
			set { localRotation = parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value; }
		}
		public Vector3 position
		{
			get { return parentT != null ? parentT.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parentT != null ? parentT.InverseTransformPoint(value) : value; }
		}
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		/// <summary>
		/// InverseTransformPoint is internal in this stub, whereas Unity's is public.
		/// </summary>
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(rotation) * (p - position);
			var s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
	}
}
