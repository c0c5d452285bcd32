// Stand-in for Unity's Resources: assets from the game's Resources folder (setting UNITY_RESOURCES_PATH; by default
// the first "src/Resources" found walking up from the current directory or the program's folder).
//  - "<path>.txt/.bytes/.json/.csv/.tsv" -> a TextAsset with the file's bytes;
//  - a game script type T (a MonoBehaviour of the game) -> a blank prefab GameObject carrying a T, whose fields are
//    read from "<path>.json" when there is one; other game types derived from Object -> a new T read from "<path>.json"
//    (public and [SerializeField] fields by name), or null without the file;
//  - art (Sprite, Texture, AudioClip, Material, a prefab GameObject, ...) is not there: a blank placeholder named after
//    the path's last part.
// The same path and type give the same object again, as in Unity. File and folder names match case-insensitively.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".csv", ".tsv" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string folder;

		internal static void Reset() { cache.Clear(); folder = null; }

		internal static string Folder
		{
			get
			{
				if (folder != null) return folder;
				string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
				if (!string.IsNullOrEmpty(env)) return folder = env;
				foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					{
						string p = Path.Combine(d.FullName, "src", "Resources");
						if (Directory.Exists(p)) return folder = p;
					}
				return folder = Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
			}
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + "|" + path.ToLowerInvariant();
			if (cache.TryGetValue(key, out var o) && o != null) return o;
			o = LoadNew(path, systemTypeInstance);
			if (o != null) cache[key] = o;
			return o;
		}

		static Object LoadNew(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (var ext in textExtensions)
				{
					string file = FindEntry(path + ext, false);
					if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = name };
				}
			if (type == typeof(TextAsset)) return null;
			if (type == typeof(Object)) type = typeof(GameObject);
			if (Engine.IsGameType(type))
			{
				string json = FindEntry(path + ".json", false);
				return JsonData.Build(type, name, json == null ? null : File.ReadAllText(json));
			}
			return Engine.Blank(type, name);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = FindEntry(path, true);
			var list = new List<T>();
			if (dir == null) return list.ToArray();
			var seen = new HashSet<string>();
			foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				if (ext == ".meta") continue;
				bool text = textExtensions.Contains(ext);
				if (typeof(T) == typeof(TextAsset) && !text || Engine.IsGameType(typeof(T)) && ext != ".json") continue;
				string rel = Path.GetRelativePath(Folder, file).Replace('\\', '/');
				rel = rel.Substring(0, rel.Length - ext.Length);
				if (!seen.Add(rel)) continue;
				if (Load(rel, typeof(T)) is T t) list.Add(t);
			}
			return list.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

		// The file (or folder) at a relative path under the Resources folder, names matched case-insensitively.
		static string FindEntry(string relative, bool directory)
		{
			string current = Folder;
			var parts = relative.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Length; i++)
			{
				if (!Directory.Exists(current)) return null;
				bool last = i == parts.Length - 1;
				var candidates = last && !directory ? Directory.GetFiles(current) : Directory.GetDirectories(current);
				string match = candidates.FirstOrDefault(c => Path.GetFileName(c) == parts[i])
					?? candidates.FirstOrDefault(c => string.Equals(Path.GetFileName(c), parts[i], StringComparison.OrdinalIgnoreCase));
				if (match == null) return null;
				current = match;
			}
			return current;
		}
	}

	// Data assets of the game's own types, read from JSON (used by Resources and AssetBundle).
	internal static class JsonData
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			PropertyNameCaseInsensitive = true,
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
		};

		// A game script type -> a blank prefab carrying it (fields from the JSON if given); another game type -> an
		// object read from the JSON, or null without it.
		internal static Object Build(Type type, string name, string json)
		{
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract) return null;
				var prefab = new GameObject(name, true) { placeholder = true };
				var c = Engine.AddComponent(prefab, type, false);
				if (json != null) Apply(c, json);
				return c;
			}
			if (json == null) return null;
			var o = (Object)Engine.CreateObject(type);
			o.name = name;
			Apply(o, json);
			return o;
		}

		// Sets the target's fields (or settable properties) named by the JSON object's keys.
		internal static void Apply(object target, string json)
		{
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
			catch (JsonException e) { Debug.LogError("Bad JSON for " + target.GetType().Name + ": " + e.Message); return; }
			using (doc)
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) return;
				foreach (var prop in doc.RootElement.EnumerateObject())
				{
					var f = Engine.InstanceFields(target.GetType(), typeof(Object)).FirstOrDefault(x => x.Name == prop.Name)
						?? Engine.InstanceFields(target.GetType(), typeof(Object)).FirstOrDefault(x => string.Equals(x.Name, prop.Name, StringComparison.OrdinalIgnoreCase));
					// A list of engine objects or [Serializable] classes on a script, given as a count or names.
					if (f != null && target is MonoBehaviour owner && Engine.SetObjectList(target, f, prop.Value, owner)) continue;
					var p = f == null ? target.GetType().GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase) : null;
					Type t = f?.FieldType ?? (p != null && p.CanWrite ? p.PropertyType : null);
					if (t == null) continue;
					try
					{
						object value = Engine.IsEngineRef(t)
							? (prop.Value.ValueKind == JsonValueKind.String ? Engine.Blank(t, prop.Value.GetString()) : null)
							: prop.Value.Deserialize(t, options);
						if (f != null) f.SetValue(target, value); else p.SetValue(target, value);
					}
					catch (Exception e) when (e is JsonException || e is NotSupportedException || e is InvalidOperationException)
					{
						Debug.LogError("Cannot read " + target.GetType().Name + "." + prop.Name + ": " + e.Message);
					}
				}
			}
		}
	}
}
