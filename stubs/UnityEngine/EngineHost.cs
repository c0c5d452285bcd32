// The host's side of the stand-in engine (what the Unity player does around the scripts), for player/ and tests:
// register each scene's root scripts, load a scene, run frames, reach a script and call its handlers.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		// True once a script called Application.Quit().
		public static bool QuitRequested { get; internal set; }

		// The scene's objects: one root GameObject per script type, named after the type.
		public static void RegisterScene(string sceneName, params Type[] rootScripts)
		{
			RegisterScene(sceneName, rootScripts.Select(t => new[] { t }).ToArray());
		}

		// The scene's objects: one root GameObject per group of scripts that sit on it, named after the first.
		public static void RegisterScene(string sceneName, params Type[][] rootObjects)
		{
			if (!Engine.scenes.ContainsKey(sceneName)) Engine.sceneOrder.Add(sceneName);
			Engine.scenes[sceneName] = rootObjects;
		}

		// What the scene file sets on the scene's objects of a script type, as a JSON object of field -> value: a serialized
		// array of engine objects as its length or a list of names, a [Serializable] class as a nested object.
		public static void RegisterSceneData(string sceneName, string scriptType, string json)
		{
			Engine.sceneData[(sceneName, scriptType)] = json;
		}

		// Same as SceneManager.LoadScene: the switch happens at the start of the next frame.
		public static void LoadScene(string name) { Engine.RequestScene(name); }

		public static void RunFrame() { Engine.RunFrame(); }

		// Drops every object, scene, coroutine and setting read so far (for tests).
		public static void Reset()
		{
			Engine.Reset();
			Resources.Reset();
			Application.ResetPaths();
			QuitRequested = false;
		}

		// The first script of that type name (short or full) in the scene, active ones first; null if none.
		// "Type@object" takes only the scripts on objects of that name (one of several slots of the same script).
		public static MonoBehaviour FindInScene(string typeName)
		{
			string objectName = typeName.Contains('@') ? typeName.Substring(typeName.IndexOf('@') + 1) : null;
			if (objectName != null) typeName = typeName.Substring(0, typeName.IndexOf('@'));
			var all = Engine.sceneObjects.ToArray().Where(g => !g.destroyed && (objectName == null || g.name == objectName))
				.SelectMany(g => g.components.OfType<MonoBehaviour>().Where(b => !b.destroyed && (b.GetType().Name == typeName || b.GetType().FullName == typeName)))
				.ToList();
			return all.FirstOrDefault(b => b.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
		}

		// A scene object of that name, as the GameObject or its component of that type (a wired button's object argument);
		// among objects of the same name (copies of one prefab), a shown one first, as a tap can only reach what is shown.
		static object FindByName(string name, Type type)
		{
			var all = Engine.sceneObjects.ToArray().Where(o => !o.destroyed && o.name == name && (type == typeof(GameObject) || o.GetComponent(type) != null)).ToList();
			var g = all.FirstOrDefault(o => o.activeInHierarchy) ?? all.FirstOrDefault();
			if (g == null) throw new InvalidOperationException("No object " + name + " with " + type.Name + " in scene " + Engine.sceneName);
			return type == typeof(GameObject) ? g : (object)g.GetComponent(type);
		}

		// What a wired button does: calls the public method of that name on the script, the string arguments
		// converted to the parameters' types (int, float, bool, string, enums; a scene object's name for a GameObject or
		// component; any word for a pointer event's data, which is then a pointer event at the mouse position). Returns the method's result;
		// an exception thrown by the script is logged (as Unity does) and gives null.
		public static object CallHandler(string typeName, string method, params string[] args)
		{
			var target = FindInScene(typeName);
			if (target == null) throw new InvalidOperationException("No script " + typeName + " in scene " + Engine.sceneName);
			var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m == null) throw new MissingMethodException(typeName, method);
			var ps = m.GetParameters();
			var values = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type t = ps[i].ParameterType;
				values[i] = t.IsEnum ? Enum.Parse(t, args[i], true)
					: t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) ? FindByName(args[i], t)
					: typeof(EventSystems.AbstractEventData).IsAssignableFrom(t) ? new EventSystems.PointerEventData(EventSystems.EventSystem.current) { position = Input.mousePosition }
					: Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
			}
			try { return m.Invoke(target, values); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}
	}
}
