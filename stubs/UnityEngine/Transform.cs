// Part of the stand-in for the Unity engine (headless): Transform, the parent/child tree with local and
// world position, rotation and scale, child lookup by path and enumeration of the children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		internal Vector3 mLocalPosition;
		internal Quaternion mLocalRotation = Quaternion.identity;
		internal Vector3 mLocalScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return mParent is null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent is null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent is null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent is null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		/// <summary>World scale, ignoring rotation (as Unity's approximation).</summary>
		public Vector3 lossyScale { get { return mParent is null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = mLocalRotation * Vector3.Scale(mLocalScale, p) + mLocalPosition;
			return mParent is null ? v : mParent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = mParent is null ? p : mParent.InverseTransformPoint(p);
			v = Quaternion.Inverse(mLocalRotation) * (v - mLocalPosition);
			return new Vector3(Divide(v.x, mLocalScale.x), Divide(v.y, mLocalScale.y), Divide(v.z, mLocalScale.z));
		}

		static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

		// ---- tree ----

		/// <summary>Setting the parent keeps the world position, rotation and scale (as Unity).</summary>
		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, mParent))
			{
				return;
			}
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			if (mParent != null)
			{
				EngineLoop.RemoveRef(mParent.mChildren, this);
			}
			mParent = p;
			if (p != null)
			{
				p.mChildren.Add(this);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p is null ? Vector3.one : p.lossyScale;
				mLocalScale = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
			}
			bool now = gameObject.activeInHierarchy;
			if (was != now && gameObject.mInScene)
			{
				if (now)
				{
					EngineLoop.Activate(gameObject);
				}
				else
				{
					EngineLoop.Deactivate(gameObject);
				}
			}
		}

		public Transform root { get { return mParent is null ? this : mParent.root; } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }

		/// <summary>A descendant by path "a/b/c" (inactive ones included), or null.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in t.mChildren)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next is null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		/// <summary>
		/// This enumerates a copy of the children taken when the loop starts, so a child reparented
		/// during the loop is still visited. Unity walks the live child list by index, so there the
		/// same loop skips children.
		/// </summary>
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
	}
}
