// Stand-in for Unity's UnityEngine.Transform: local position/rotation/scale under a parent, and the children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position {
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : parentT.rotation.Inverse() * value; }
		}

		/// <summary>
		/// Multiplies the local scales axis by axis and ignores rotation, whereas Unity builds
		/// lossyScale from the world matrix, so the two differ when a rotated child sits under a
		/// non-uniformly scaled parent.
		/// </summary>
		public Vector3 lossyScale { get { return parentT == null ? localScl : Mul(parentT.lossyScale, localScl); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent { get { return parentT; } set { SetParent(value); } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				localScl = p == null ? scale : Div(scale, p.lossyScale);
			}
			Engine.ActiveChanged(go, was);
		}

		public void SetAsLastSibling()
		{
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Add(this);
		}

		public Transform GetChild(int index) { return children[index]; }

		// A path of child names; a placeholder answers a missing child with a placeholder child.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = t.children.Find(c => c.name == part);
				if (next == null && !go.placeholder) return null;
				if (next == null) {
					next = new GameObject(part) { placeholder = true }.transform;
					next.SetParent(t, false);
				}
				t = next;
			}
			return t;
		}

		public void Translate(Vector3 translation) { position += rotation * translation; }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Mul(lossyScale, p); }
		/// <summary>
		/// Internal here, whereas Unity's InverseTransformPoint is public, so game code cannot call
		/// it.
		/// </summary>
		internal Vector3 InverseTransformPoint(Vector3 p) { return Div(rotation.Inverse() * (p - position), lossyScale); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
	}
}
