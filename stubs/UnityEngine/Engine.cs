// Stand-in for the Unity player loop: the object registry, the script lifecycle, coroutines, Invoke, Destroy,
// Instantiate, scene switching, and the filling of serialized references. Driven by EngineHost.RunFrame.
//
// One frame, in Unity's order: a pending scene switch; Start of scripts not yet started; FixedUpdate, the physics step
// (Rigidbody) and WaitForFixedUpdate coroutines (a fixed step follows game time, so there is none while timeScale is 0);
// Update; coroutines (null = next frame, WaitForSeconds on Time.time, nested
// coroutines, CustomYieldInstruction.keepWaiting, AsyncOperation.isDone); Invoke; LateUpdate; OnGUI; at the end of the
// frame WaitForEndOfFrame coroutines, deferred Destroy (OnDisable, OnDestroy) and Input.EndFrame().
// Messages (Awake, OnEnable, Start, Update, ...) are found by name through reflection, private or public. An exception
// thrown by a script is caught per call and logged with Debug.LogException, and the loop goes on.
//
// Serialized references: the scene files and prefabs are not there, so when a game script (a MonoBehaviour type from
// outside this assembly) is added, each of its serialized instance fields (public or [SerializeField], not
// [NonSerialized], not [HideInInspector]) of an engine-object type that is still null is filled:
//  - a game script type: the scene's existing object of that type if there is one (active or not), unless the script
//    holds several of that type (slots, cards: its own parts); else, like the rest, a blank placeholder;
//  - GameObject / Transform / any other component type: a new child GameObject (inactive for a game script, as a
//    popup or panel sits in a scene until shown; else active, in a holder object of its own, as a part sits in a
//    screen's layout, so that a screen that hides a part's parent does not hide itself) named after the field and
//    marked as a placeholder (GetComponent<T>() on it adds a T, see GameObject), carrying that component;
//  - an asset type (Sprite, Texture, AudioClip, Material, ...): a blank asset named after the field;
//  - arrays and List<> of engine objects, [Serializable] game classes, numbers, enums or strings: empty ones (Unity
//    never leaves a serialized array null); the empty elements of an array the script sized itself: placeholders;
//    a string: "";
//  - a [Serializable] game class held by value: a new instance whose own fields are filled the same way.
// Placeholder scripts fill their own fields in turn, up to a depth of 6 (deeper ones stay null). Fields of the game's
// own types that are not engine objects are left alone. Then what the host registered as the scene's data for that
// script type (EngineHost.RegisterSceneData: e.g. how many objects a serialized array holds) is applied, before Awake.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly Dictionary<string, Type[][]> scenes = new Dictionary<string, Type[][]>();
		internal static readonly List<string> sceneOrder = new List<string>();
		internal static string sceneName = "";
		static string pendingScene;
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		sealed class Invocation { internal MonoBehaviour owner; internal string method; internal float at; }

		internal static void Reset()
		{
			foreach (var g in sceneObjects.ToArray()) MarkDestroyed(g);
			sceneObjects.Clear();
			scenes.Clear();
			sceneData.Clear();
			sceneOrder.Clear();
			sceneName = "";
			pendingScene = null;
			pendingOps.Clear();
			startQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			Time.Reset();
		}

		// ---------- messages ----------

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (methods.TryGetValue(key, out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && !mi.IsAbstract && !mi.ContainsGenericParameters && mi.GetParameters().Length == argCount) { m = mi; break; }
			methods[key] = m;
			return m;
		}

		internal static bool HasMethod(MonoBehaviour b, string name, int argCount) { return FindMethod(b.GetType(), name, argCount) != null; }

		// Calls a message or a named method; an exception is logged. Returns the method's result.
		internal static object Call(MonoBehaviour b, string name, params object[] args)
		{
			var m = FindMethod(b.GetType(), name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		// For StartCoroutine(methodName[, value]) / Invoke: the method with the value as its argument, or with none.
		internal static object CallForResult(MonoBehaviour b, string name, object arg)
		{
			if (arg != null && FindMethod(b.GetType(), name, 1) != null) return Call(b, name, arg);
			if (FindMethod(b.GetType(), name, 0) != null) return Call(b, name);
			if (FindMethod(b.GetType(), name, 1) != null) return Call(b, name, new object[] { null });
			Debug.LogError("Method '" + name + "' not found on " + b.GetType().Name);
			return null;
		}

		internal static void Broadcast(GameObject g, string name, object arg)
		{
			foreach (var b in g.GetComponentsInChildren<MonoBehaviour>(false))
			{
				if (arg != null && HasMethod(b, name, 1)) Call(b, name, arg);
				else if (HasMethod(b, name, 0)) Call(b, name);
			}
		}

		// Every script of the live scene (active objects), in creation order.
		internal static List<MonoBehaviour> LiveScripts()
		{
			var list = new List<MonoBehaviour>();
			foreach (var g in sceneObjects.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (var c in g.components)
						if (c is MonoBehaviour b && !b.destroyed) list.Add(b);
			return list;
		}

		internal static void SendToAll(string name, object arg)
		{
			foreach (var b in LiveScripts())
				if (!b.destroyed && b.awoken && HasMethod(b, name, 1)) Call(b, name, arg);
		}

		// ---------- lifecycle ----------

		static bool IsLive(GameObject g) { return g != null && !g.isAsset && !g.destroyed && g.activeInHierarchy; }

		static void Activate(MonoBehaviour b)
		{
			if (b.destroyed || !IsLive(b.go)) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabledFlag && !b.enableCalled && !b.destroyed && IsLive(b.go))
			{
				b.enableCalled = true;
				Call(b, "OnEnable");
				QueueStart(b);
			}
		}

		static void QueueStart(MonoBehaviour b)
		{
			if (b.started || b.startQueued) return;
			b.startQueued = true;
			startQueue.Add(b);
		}

		static void Deactivate(MonoBehaviour b)
		{
			if (!b.enableCalled) return;
			b.enableCalled = false;
			Call(b, "OnDisable");
		}

		// Scripts of g and its children that are active in the hierarchy given that g is.
		static List<MonoBehaviour> ScriptsUnder(GameObject g)
		{
			var list = new List<MonoBehaviour>();
			Collect(g, list);
			return list;
		}
		static void Collect(GameObject g, List<MonoBehaviour> list)
		{
			if (!g.activeFlag || g.destroyed) return;
			foreach (var c in g.components) if (c is MonoBehaviour b && !b.destroyed) list.Add(b);
			foreach (var t in g.tr.children.ToArray()) Collect(t.go, list);
		}

		internal static void SetActive(GameObject g, bool value)
		{
			if (g.activeFlag == value) return;
			bool was = g.activeInHierarchy;
			g.activeFlag = value;
			HierarchyChanged(g, was);
		}

		internal static void HierarchyChanged(GameObject g, bool wasActive)
		{
			if (g.isAsset || g.destroyed) return;
			bool now = g.activeInHierarchy;
			if (now == wasActive) return;
			if (now)
				foreach (var b in ScriptsUnder(g)) Activate(b);
			else
			{
				bool flag = g.activeFlag;
				g.activeFlag = true;                 // to walk the subtree that just went inactive
				var scripts = ScriptsUnder(g);
				g.activeFlag = flag;
				foreach (var b in scripts) { StopCoroutines(b, c => true); Deactivate(b); }
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			if (!(behaviour is MonoBehaviour b) || b.go == null || !IsLive(b.go) || b.destroyed) return;
			if (b.enabledFlag) Activate(b);
			else Deactivate(b);
		}

		internal static Component AddComponent(GameObject g, Type type, bool run)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return g.tr;
			var c = (Component)CreateObject(type);
			c.go = g;
			g.components.Add(c);
			// A body of the missing scene or prefab (a blank placeholder) is held where it is until a script hands it to physics.
			if (c is Rigidbody body && g.placeholder) body.isKinematic = true;
			if (c is MonoBehaviour b)
			{
				FillReferences(b);
				if (run) Activate(b);
			}
			return c;
		}

		internal static object CreateObject(Type type)
		{
			try { return Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return RuntimeHelpers.GetUninitializedObject(type); }
		}

		// ---------- serialized references ----------

		static int fillDepth;

		internal static bool IsGameType(Type t) { return t.Assembly != engineAssembly && t.Assembly != typeof(object).Assembly; }

		internal static bool IsEngineRef(Type t)
		{
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) return true;
			return typeof(Object).IsAssignableFrom(t) && t.Assembly == engineAssembly && t != typeof(Object)
				&& !typeof(AssetBundle).IsAssignableFrom(t) && t != typeof(AssetBundleManifest);
		}

		internal static IEnumerable<FieldInfo> InstanceFields(Type type, Type stopAt)
		{
			for (var t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static bool IsSerializedField(FieldInfo f)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral;
		}

		static void FillReferences(MonoBehaviour b)
		{
			if (!IsGameType(b.GetType())) return;
			FillFields(b, b.GetType(), typeof(MonoBehaviour), b, 0);
			if (sceneData.TryGetValue((sceneName, b.GetType().Name), out var json))
				using (var doc = System.Text.Json.JsonDocument.Parse(json)) ApplySceneData(b, b, doc.RootElement);
		}

		// What the scene file would set on its objects of a script type (scene, type name) -> JSON object, registered by
		// the host: an array or List<> of engine objects or [Serializable] classes as a length, of engine objects also as a
		// list of names (new child objects, or blank assets, in order; "a/b" = b under a new child a; the holders of all
		// but the first hidden, as a screen's tabs show one view), of [Serializable] classes also as a list of nested
		// objects; a single engine object as such a name (where the scene nests it, active; "../b" beside the owner,
		// hidden), or null where the scene leaves it empty; a [Serializable] class or an engine object's settings as a
		// nested object; a number or a text as such; an event (a slider's change) as the name of the owner's method
		// that it calls. The key ".." names the scene object that the owner's own object sits under.
		internal static readonly Dictionary<(string, string), string> sceneData = new Dictionary<(string, string), string>();

		static void ApplySceneData(object target, MonoBehaviour owner, System.Text.Json.JsonElement data)
		{
			foreach (var p in data.EnumerateObject())
			{
				if (p.Name == ".." && target == (object)owner)
				{
					owner.go.tr.SetParent(new GameObject(p.Value.GetString()).tr, false);
					continue;
				}
				var f = InstanceFields(target.GetType(), typeof(MonoBehaviour)).FirstOrDefault(x => x.Name == p.Name);
				if (f != null && SetObjectList(target, f, p.Value, owner)) continue;
				if (f != null && IsEngineRef(f.FieldType) && p.Value.ValueKind == System.Text.Json.JsonValueKind.Null)
				{
					f.SetValue(target, null); // a reference the scene leaves empty
					continue;
				}
				if (f != null && IsEngineRef(f.FieldType) && !f.FieldType.IsAbstract && p.Value.ValueKind == System.Text.Json.JsonValueKind.String)
				{
					// Named where it sits in the scene, it is shown there (a part of a screen, not a popup); a name
					// "../b" puts it beside the owner instead (a popup that the owner's popup opens in its place), hidden
					// until shown like any popup.
					string at = p.Value.GetString();
					// The blank one filled in before (a popup other scripts may already hold) is moved there.
					var filled = f.GetValue(target) as Object;
					var filledGo = (filled as Component)?.go ?? filled as GameObject;
					var o = ScenePlaceholder(owner, at, f.FieldType, filledGo != null && filledGo.placeholder && filledGo.tr.parentT == owner.go.tr ? filled : null);
					((o as Component)?.go ?? o as GameObject)?.SetActive(!at.StartsWith("../"));
					f.SetValue(target, o);
				}
				else if (f != null && p.Value.ValueKind == System.Text.Json.JsonValueKind.Object && f.GetValue(target) != null)
					ApplySceneData(f.GetValue(target), owner, p.Value);
				else if (f != null && !IsEngineRef(f.FieldType) && (f.FieldType.IsPrimitive || f.FieldType == typeof(string)))
					f.SetValue(target, System.Text.Json.JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType));
				else if (f != null && f.GetValue(target) is Events.UnityEventBase ev && p.Value.ValueKind == System.Text.Json.JsonValueKind.String)
					ev.AddPersistent(owner, p.Value.GetString());
				else
					Debug.LogError("Scene data: cannot set " + target.GetType().Name + "." + p.Name);
			}
		}

		// A serialized array or List<> of engine objects or of [Serializable] game classes, given as a count (engine
		// objects also as a list of names): that many new elements (child objects of the owner, blank assets, or
		// instances with their fields filled). False if the field or the value is not of that kind.
		internal static bool SetObjectList(object target, FieldInfo f, System.Text.Json.JsonElement value, MonoBehaviour owner)
		{
			Type ft = f.FieldType;
			Type element = ft.IsArray ? ft.GetElementType()
				: ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
			if (element == null || !(IsEngineRef(element) || IsSerializableClass(element))) return false;
			// [Serializable] classes may also be given as a list of nested objects (what the scene sets on each).
			bool nested = value.ValueKind == System.Text.Json.JsonValueKind.Array && !IsEngineRef(element)
				&& value.EnumerateArray().All(e => e.ValueKind == System.Text.Json.JsonValueKind.Object);
			if (value.ValueKind != System.Text.Json.JsonValueKind.Number && !nested && !(value.ValueKind == System.Text.Json.JsonValueKind.Array && IsEngineRef(element)
				&& value.EnumerateArray().All(e => e.ValueKind == System.Text.Json.JsonValueKind.String))) return false;
			var names = value.ValueKind == System.Text.Json.JsonValueKind.Number || nested
				? Enumerable.Range(0, nested ? value.GetArrayLength() : value.GetInt32()).Select(i => f.Name + i).ToArray()
				: value.EnumerateArray().Select(e => e.GetString()).ToArray();
			IList list = ft.IsArray ? Array.CreateInstance(element, names.Length) : (IList)Activator.CreateInstance(ft);
			for (int i = 0; i < names.Length; i++)
			{
				object o;
				if (IsEngineRef(element))
				{
					o = ScenePlaceholder(owner, names[i], element);
					// Views in holders of their own (the scroll views of a screen's tabs): the scene shows the first.
					var holder = ((o as Component)?.go ?? o as GameObject)?.tr.parentT;
					if (i > 0 && names[i].Contains('/') && holder != owner.go.tr) holder.go.activeFlag = false;
				}
				else
				{
					o = CreateObject(element);
					FillFields(o, element, typeof(object), owner, 1);
					if (nested) ApplySceneData(o, owner, value[i]);
				}
				if (ft.IsArray) list[i] = o; else list.Add(o);
			}
			f.SetValue(target, list);
			return true;
		}

		// A game class marked [Serializable] that a script holds by value in the Inspector (Unity always creates it).
		static bool IsSerializableClass(Type t) { return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && IsGameType(t) && !typeof(Object).IsAssignableFrom(t); }

		static void FillFields(object target, Type type, Type stopAt, MonoBehaviour owner, int depth)
		{
			foreach (var f in InstanceFields(type, stopAt))
			{
				if (!IsSerializedField(f) || f.IsDefined(typeof(HideInInspector), true)) continue;
				Type ft = f.FieldType;
				if (f.GetValue(target) is Array array && ft.IsArray && IsEngineRef(ft.GetElementType()))
				{
					// An array the script sized itself: the scene sets each of its elements.
					for (int i = 0; i < array.Length; i++)
						if (array.GetValue(i) == null) array.SetValue(Placeholder(owner, f.Name + i, ft.GetElementType()), i);
					continue;
				}
				if (f.GetValue(target) is Array sized && ft.IsArray && IsSerializableClass(ft.GetElementType()) && depth < 3)
				{
					// Unity never leaves an element of a serialized array of a [Serializable] class null.
					for (int i = 0; i < sized.Length; i++)
						if (sized.GetValue(i) == null)
						{
							object value = CreateObject(ft.GetElementType());
							FillFields(value, ft.GetElementType(), typeof(object), owner, depth + 1);
							sized.SetValue(value, i);
						}
					continue;
				}
				if (f.GetValue(target) != null) continue;
				Type element = ft.IsArray && ft.GetArrayRank() == 1 ? ft.GetElementType()
					: ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
				if (element != null && (IsEngineRef(element) || IsSerializableClass(element) || element.IsPrimitive || element.IsEnum || element == typeof(string)))
					f.SetValue(target, ft.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(ft));
				else if (ft == typeof(string))
					f.SetValue(target, "");
				else if (IsEngineRef(ft))
				{
					var value = Placeholder(owner, f.Name, ft);
					if (value != null) f.SetValue(target, value);
				}
				else if (IsSerializableClass(ft) && depth < 3)
				{
					object value = CreateObject(ft);
					FillFields(value, ft, typeof(object), owner, depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		// A new object for an element of a list the scene sets; a name "a/b/c" puts object c under the objects a and b (as a
		// grid sits in a scroll view); ".." is the owner's parent.
		static Object ScenePlaceholder(MonoBehaviour owner, string path, Type type, Object existing = null)
		{
			string[] parts = path.Split('/');
			var o = existing ?? Placeholder(owner, parts[parts.Length - 1], type, true);
			Transform parent = owner.go.tr;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (parts[i] == "..") { parent = parent.parentT ?? parent; continue; }
				var next = parent.FindExisting(parts[i] + "Holder")?.FindExisting(parts[i]) ?? parent.Find(parts[i]);
				if (next == null)
				{
					var g = new GameObject(parts[i], owner.go.isAsset) { placeholder = true };
					g.tr.SetParent(parent, false);
					next = g.tr;
				}
				parent = next;
			}
			var tr = (o as GameObject)?.tr ?? (o as Component)?.go.tr;
			if (parts.Length > 1 && tr != null) tr.SetParent(parent, false);
			return o;
		}

		// fresh: a new object even where the scene already holds one of that type (an element of a list the scene sets).
		static Object Placeholder(MonoBehaviour owner, string name, Type type, bool fresh = false)
		{
			if (typeof(Component).IsAssignableFrom(type) && IsGameType(type))
			{
				if (!fresh && Parts(owner.GetType(), type, typeof(MonoBehaviour), 0) < 2) foreach (var g in sceneObjects)
					if (!g.destroyed)
						foreach (var c in g.components)
							if (type.IsInstanceOfType(c) && !c.destroyed) return c;
				if (fillDepth >= 6 || type.IsAbstract) return null;
			}
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Blank(type, name);
			if (type.IsAbstract) return null;
			// A part of a screen (not a game script) sits in a holder of its own, which the screen may hide and show.
			var at = IsGameType(type) ? owner.go.tr : new GameObject(name + "Holder", owner.go.isAsset) { placeholder = true }.tr;
			if (at != owner.go.tr) at.SetParent(owner.go.tr, false);
			var child = new GameObject(name, owner.go.isAsset) { placeholder = true };
			child.tr.SetParent(at, false);
			if (type == typeof(GameObject)) return child;
			// A game script's object (a popup, a panel) sits inactive in the scene until a script shows it.
			if (IsGameType(type)) child.activeFlag = false;
			fillDepth++;
			try { return AddComponent(child, type, true); }
			finally { fillDepth--; }
		}

		// How many objects of a game script type a script holds in its fields, lists and [Serializable] classes: one that
		// holds several (slots, cards) holds its own parts, not the scene's existing one.
		static int Parts(Type type, Type part, Type stopAt, int depth)
		{
			int n = 0;
			foreach (var f in InstanceFields(type, stopAt))
			{
				if (!IsSerializedField(f) || f.IsDefined(typeof(HideInInspector), true)) continue;
				Type ft = f.FieldType, e = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : ft;
				int each = e == ft ? 1 : 2;
				if (e == part) n += each;
				else if (depth < 3 && IsSerializableClass(e)) n += each * Parts(e, part, typeof(object), depth + 1);
			}
			return n;
		}

		// A blank asset of that type (art that is not there).
		internal static Object Blank(Type type, string name)
		{
			Object o;
			if (type == typeof(GameObject)) o = new GameObject(name, true) { placeholder = true };
			else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(64, 64);
			else if (type == typeof(Material)) o = new Material(Shader.Find("Standard"));
			else if (typeof(Component).IsAssignableFrom(type))
			{
				var g = new GameObject(name, true) { placeholder = true };
				return type.IsAbstract ? null : AddComponent(g, type, false);
			}
			else
			{
				try { o = (Object)Activator.CreateInstance(type, true); }
				catch (MissingMethodException) { return null; }
			}
			o.name = name;
			return o;
		}

		// ---------- finding ----------

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (var g in sceneObjects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) { yield return g; continue; }
				foreach (var c in g.components.ToArray())
					if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
			}
		}

		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

		// A component type by its (short or full) name, from the game's or the engine's assemblies.
		internal static Type FindType(string name)
		{
			if (typesByName.TryGetValue(name, out var found)) return found;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == engineAssembly ? 1 : 0))
			{
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var t in types)
					if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			typesByName[name] = found;
			return found;
		}

		// ---------- destroy ----------

		internal static void KeepOnLoad(Object target)
		{
			var g = target as GameObject ?? (target as Component)?.go;
			if (g == null) return;
			while (g.tr.parentT != null) g = g.tr.parentT.go;
			g.keepOnLoad = true;
		}

		internal static void Destroy(Object obj, bool now)
		{
			if (obj == null) return;                       // null or already destroyed
			if (obj is Transform) { Debug.LogError("Destroying the Transform component is not allowed."); return; }
			if (obj is GameObject g && g.isAsset && !now) return;
			if (now) DestroyNow(obj);
			else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject g)
			{
				var all = new List<GameObject>();
				Subtree(g, all);
				var scripts = new List<MonoBehaviour>();
				foreach (var x in all) foreach (var c in x.components) if (c is MonoBehaviour b && !b.destroyed) scripts.Add(b);
				foreach (var b in scripts) { StopCoroutines(b, c => true); Deactivate(b); }
				foreach (var b in scripts) if (b.awoken) Call(b, "OnDestroy");
				g.tr.parentT?.children.Remove(g.tr);
				foreach (var x in all) MarkDestroyed(x);
			}
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour b)
				{
					StopCoroutines(b, c => true);
					Deactivate(b);
					if (b.awoken) Call(b, "OnDestroy");
				}
				comp.go?.components.Remove(comp);
				comp.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void Subtree(GameObject g, List<GameObject> all)
		{
			all.Add(g);
			foreach (var t in g.tr.children.ToArray()) Subtree(t.go, all);
		}

		static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			foreach (var c in g.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour b) { b.enableCalled = false; CancelInvoke(b); }
			}
			sceneObjects.Remove(g);
		}

		// ---------- instantiate ----------

		// A copy of the object; for a game object or component, of its whole game object (placed at position/rotation
		// if given, before its scripts wake up).
		internal static Object Clone(Object original, Vector3? position = null, Quaternion? rotation = null)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject g) return CloneTree(g, position, rotation, out _);
			if (original is Component c)
			{
				CloneTree(c.go, position, rotation, out var map);
				return (Object)map[c];
			}
			var copy = original.MemberwiseCopy();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject root, Vector3? position, Quaternion? rotation, out Dictionary<object, object> map)
		{
			map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			var copy = CopyObject(root, null, map, pairs);
			copy.name = root.name + "(Clone)";
			if (position != null) copy.tr.position = position.Value;
			if (rotation != null) copy.tr.rotation = rotation.Value;
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			if (IsLive(copy))
				foreach (var b in ScriptsUnder(copy)) Activate(b);
			return copy;
		}

		static GameObject CopyObject(GameObject src, GameObject parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(src.name, false) { activeFlag = src.activeFlag, placeholder = src.placeholder, layer = src.layer };
			g.tr.CopyFrom(src.tr);
			if (parent != null) { g.tr.parentT = parent.tr; parent.tr.children.Add(g.tr); }
			map[src] = g;
			map[src.tr] = g.tr;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)CreateObject(c.GetType());
				n.go = g;
				g.components.Add(n);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (var t in src.tr.children.ToArray())
				if (!t.destroyed) CopyObject(t.go, g, map, pairs);
			return g;
		}

		// Game scripts get what Unity serializes (public / [SerializeField] fields of serializable types); the engine's
		// own components (plain state) get every field not marked [NonSerialized]. References into the copied
		// hierarchy point at the copies; arrays, lists and serializable classes are copied.
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			bool game = IsGameType(from.GetType());
			foreach (var f in InstanceFields(from.GetType(), typeof(Object)))
			{
				var d = f.DeclaringType;
				if (d == typeof(MonoBehaviour) || d == typeof(Behaviour) || d == typeof(Component) || f.IsLiteral) continue;
				if (game ? !IsSerializedField(f) || !UnitySerializable(f.FieldType) : f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
			}
			if (from is Behaviour fb) ((Behaviour)to).enabledFlag = fb.enabledFlag;
		}

		static bool UnitySerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && UnitySerializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && UnitySerializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return t.IsValueType && t.Assembly == engineAssembly || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (depth > 8) return v;
			var t = v.GetType();
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) list.Add(CopyValue(x, map, depth + 1));
				return list;
			}
			if (t.Assembly == typeof(object).Assembly || !(t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == engineAssembly)) return v;
			// A fresh object (its [NonSerialized] fields keep their initial values, as in Unity), the rest copied.
			object copy;
			try { copy = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { copy = memberwiseClone.Invoke(v, null); }
			foreach (var f in InstanceFields(t, null))
				if (!f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
			return copy;
		}

		// ---------- coroutines ----------

		enum Phase { Fixed, Normal, EndOfFrame }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.destroyed || !IsLive(owner.go))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine to its next yield and records what it waits for.
		static void Step(Coroutine co)
		{
			while (true)
			{
				co.stepFrame = Time.frameCount;
				co.child = null;
				co.waitingFor = null;
				bool more;
				try { more = co.routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (!more || co.done) { co.done = true; return; }
				object y = co.routine.Current;
				co.waitingFor = y;
				if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				else if (y is Coroutine c) co.child = c;
				else if (y is IEnumerator e)
				{
					var child = StartCoroutine(co.owner, e, null);
					if (child != null) child.nested = true;
					co.child = child;
				}
				if (co.child != null && co.child.done) continue;   // a child that ended at once: go on
				return;
			}
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			if (co.child != null) return co.child.done;
			object y = co.waitingFor;
			if (y is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (y is WaitForFixedUpdate) return phase == Phase.Fixed && co.stepFrame < Time.frameCount;
			if (phase != Phase.Normal || co.stepFrame >= Time.frameCount) return false;
			if (y is WaitForSeconds) return Time.time >= co.resumeAt;
			if (y is CustomYieldInstruction cy)
			{
				try { return !cy.keepWaiting; }
				catch (Exception e) { Debug.LogException(e); return true; }
			}
			if (y is AsyncOperation op) return op.isDone;
			return true;
		}

		static void RunCoroutines(Phase phase)
		{
			bool again = true;
			for (int pass = 0; again && pass < 10; pass++)
			{
				again = false;
				foreach (var co in coroutines.ToArray())
				{
					if (co.done) continue;
					if (co.owner.destroyed || !IsLive(co.owner.go)) { co.done = true; continue; }
					bool childEnded = co.child != null && co.child.done;
					if (pass > 0 && !childEnded) continue;    // later passes only resume parents of children that just ended
					if (!Ready(co, phase)) continue;
					Step(co);
					again = true;
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var co in coroutines.ToArray())
				if (co.owner == (object)owner && !co.done && match(co)) Stop(co);
		}

		static void Stop(Coroutine co)
		{
			co.done = true;
			if (co.child != null && co.child.nested && !co.child.done) Stop(co.child);
		}

		// ---------- Invoke ----------

		internal static void Invoke(MonoBehaviour owner, string method, float delay)
		{
			invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + delay });
		}

		internal static void CancelInvoke(MonoBehaviour owner)
		{
			invokes.RemoveAll(i => i.owner == (object)owner);
		}

		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (Time.time < inv.at || !invokes.Contains(inv)) continue;
				invokes.Remove(inv);
				if (!inv.owner.destroyed) CallForResult(inv.owner, inv.method, null);
			}
		}

		// ---------- scenes ----------

		internal static AsyncOperation RequestScene(string name)
		{
			if (name.EndsWith(".unity") || name.Contains("/")) name = System.IO.Path.GetFileNameWithoutExtension(name);
			pendingScene = name;
			var op = new AsyncOperation();
			pendingOps.Add(op);
			return op;
		}

		static void SwitchScene()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (var g in sceneObjects.ToArray())
				if (!g.destroyed && g.tr.parentT == null && !g.keepOnLoad && !g.isAsset) DestroyNow(g);
			destroyQueue.RemoveAll(o => o.destroyed);
			sceneName = name;
			if (!scenes.TryGetValue(name, out var types))
			{
				Debug.LogWarning("Scene '" + name + "' is not registered: loading an empty scene");
				types = new Type[0][];
			}
			// All root objects first, so that their references can find each other; then Awake/OnEnable.
			var added = new List<MonoBehaviour>();
			foreach (var group in types)
			{
				var g = new GameObject(group[0].Name);
				foreach (var t in group)
				{
					var c = (Component)CreateObject(t);
					c.go = g;
					g.components.Add(c);
					if (c is MonoBehaviour b) added.Add(b);
				}
			}
			foreach (var b in added) FillReferences(b);
			foreach (var b in added) Activate(b);
			SendToAll("OnLevelWasLoaded", Math.Max(0, sceneOrder.IndexOf(name)));
			foreach (var op in pendingOps) { op.progress = 1f; op.isDone = true; }
			pendingOps.Clear();
		}

		// ---------- the frame ----------

		internal static void RunFrame()
		{
			if (pendingScene != null) SwitchScene();
			Time.Advance();

			for (int round = 0; startQueue.Count > 0 && round < 10; round++)
			{
				var queue = startQueue.ToArray();
				startQueue.Clear();
				foreach (var b in queue)
				{
					b.startQueued = false;
					if (b.destroyed || b.started || !b.enableCalled) continue;
					b.started = true;
					if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine, "Start");
				}
			}

			// Fixed steps follow game time: none in a frame while timeScale is 0.
			if (Time.deltaTime > 0f)
			{
				CallAll("FixedUpdate");
				foreach (Rigidbody body in FindAll(typeof(Rigidbody))) body.Simulate(Time.deltaTime);
				RunCoroutines(Phase.Fixed);
			}
			CallAll("Update");
			RunCoroutines(Phase.Normal);
			RunInvokes();
			CallAll("LateUpdate");
			CallAll("OnGUI");

			RunCoroutines(Phase.EndOfFrame);
			while (destroyQueue.Count > 0)
			{
				var queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in queue) DestroyNow(o);
			}
			Input.EndFrame();
		}

		static void CallAll(string message)
		{
			foreach (var b in LiveScripts())
				if (b.started && b.enableCalled && !b.destroyed && IsLive(b.go) && HasMethod(b, message, 0)) Call(b, message);
		}
	}
}
