// Stand-in for Unity's GameObject: a named node of the scene carrying components, with a Transform (always a
// RectTransform here, so UI code can cast it) and an active flag. Asset objects (prefabs loaded from Resources or a
// bundle) live outside the scene: no messages, not found by Find. A blank placeholder (art that is not there, or a
// serialized reference the missing scene would have set) answers GetComponent<T>() for a component it lacks by adding one,
// and Transform.Find of a child it lacks by adding a blank child.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly Transform tr;
		internal bool activeFlag = true;
		internal bool isAsset;        // a prefab/asset: outside the scene
		internal bool placeholder;    // blank stand-in for missing art or a missing scene object
		internal bool keepOnLoad;     // DontDestroyOnLoad (roots)

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			tr = new RectTransform();
			tr.go = this;
			components.Add(tr);
			if (!asset) Engine.sceneObjects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public int layer { get; set; }

		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get { return activeFlag && (tr.parentT == null || tr.parentT.go.activeInHierarchy); }
		}

		public void SetActive(bool value) { Engine.SetActive(this, value); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType, true); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
				return AddComponent(type);
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (var c in components)
				if (c.GetType().Name == type && !c.destroyed) return c;
			if (placeholder)
			{
				var t = Engine.FindType(type);
				if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return AddComponent(t);
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			var all = GetComponentsInChildren<T>(false);
			if (all.Length > 0) return all[0];
			return placeholder ? GetComponent<T>() : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.activeFlag) return;
			foreach (var c in g.components)
				if (c is T t && !c.destroyed) list.Add(t);
			foreach (var child in g.tr.children) Collect(child.go, includeInactive, list);
		}

		// Finds an active scene object by name, or by a path "a/b" from a root.
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.Trim('/').Split(new[] { '/' }, 2);
				foreach (var g in Engine.sceneObjects)
					if (!g.destroyed && g.tr.parentT == null && g.name == parts[0])
					{
						var t = g.tr.FindExisting(parts[1]);
						if (t != null && t.go.activeInHierarchy) return t.go;
					}
				return null;
			}
			foreach (var g in Engine.sceneObjects)
				if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		// Calls the method of that name on every script of this object and its children (active ones, as Unity).
		public void BroadcastMessage(string methodName, object parameter) { Engine.Broadcast(this, methodName, parameter); }
	}
}
