// Stand-in for Unity's Transform and RectTransform: a real parent/child tree with local position, rotation and scale
// kept as plain values; world values are composed through the parents (position = parent.position +
// parent.rotation * (parent.lossyScale scaled localPosition)). RectTransform adds the UI layout values as plain state.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		Vector3? eulerHint;   // the angles last set through localEulerAngles, given back as set

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; eulerHint = null; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles
		{
			get { return eulerHint ?? localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); eulerHint = value; }
		}

		/// <summary>
		/// Internal here, though Unity exposes lossyScale as a public read-only property.
		/// </summary>
		internal Vector3 lossyScale
		{
			get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
		}
		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, localPos); }
			set
			{
				if (parentT == null) { localPos = value; return; }
				Vector3 v = Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
				Vector3 s = parentT.lossyScale;
				localPos = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
			}
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles
		{
			get { return parentT == null ? localEulerAngles : rotation.eulerAngles; }
			set { if (parentT == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		internal void CopyFrom(Transform t)
		{
			localPos = t.localPos;
			localRot = t.localRot;
			localScl = t.localScl;
			eulerHint = t.eulerHint;
			if (t is RectTransform a && this is RectTransform b) b.sizeDelta = a.sizeDelta;
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
		public void Rotate(Vector3 eulers) { localRotation = localRot * Quaternion.Euler(eulers); }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == this) return;
			bool wasActive = go.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			Vector3? hint = parentT == null ? eulerHint : null;
			parentT?.children.Remove(this);
			parentT = parent;
			parent?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				if (hint != null && parent == null) eulerHint = hint;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.HierarchyChanged(go, wasActive);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// A root always reports 0 here and SetSiblingIndex ignores it, while Unity keeps root
		/// objects ordered within their scene.
		/// </summary>
		public int GetSiblingIndex() { return parentT == null ? 0 : parentT.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if (parentT == null) return;
			var list = parentT.children;
			list.Remove(this);
			list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
		}
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		// A child by name, or a path "a/b/c". On a blank placeholder a missing child is made as a blank child.
		public Transform Find(string n)
		{
			var t = FindExisting(n);
			// Unity's Find returns null for a missing child; building the path out of new
			// placeholder children is this stub's own behaviour.
			if (t != null || !go.placeholder) return t;
			t = this;
			foreach (var part in n.Split('/'))
			{
				var next = t.FindExisting(part);
				if (next == null)
				{
					var g = new GameObject(part, go.isAsset) { placeholder = true };
					g.tr.SetParent(t, false);
					next = g.tr;
				}
				t = next;
			}
			return t;
		}
		internal Transform FindExisting(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				Transform found = null;
				foreach (var c in t.children)
					if (c.go.name == part && !c.destroyed) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
	}

	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// anchoredPosition is simply localPosition's x and y here, whereas Unity measures it from
		/// the anchor reference point.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		// Centred on its pivot (anchors are not modelled: the size is sizeDelta).
		public Rect rect
		{
			get { var s = sizeDelta; return new Rect(-s.x / 2f, -s.y / 2f, s.x, s.y); }
		}
	}
}
