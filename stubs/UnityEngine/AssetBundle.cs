// Stand-in for Unity's AssetBundle (+ AssetBundleCreateRequest, AssetBundleRequest, AssetBundleManifest) and Caching.
// A bundle file is a zip archive: each entry "<name>.<ext>" is one asset named <name> (looked up case-insensitively).
//  - .txt/.bytes/.json/.csv/.tsv entries are TextAssets with the entry's bytes;
//  - .unity entries are scenes (GetAllScenePaths gives their entry paths);
//  - an entry named "AssetBundleManifest" read as an AssetBundleManifest lists one bundle name per line of its text;
//  - any other entry names art that is blank: a placeholder of the type asked for (a prefab GameObject for .prefab).
//    A .prefab entry whose content is a JSON object {"ScriptTypeName": {"field": value, ...}, ...} gets those game
//    scripts with those field values (the data a real prefab would carry; a list of objects as a count or names, see
//    EngineHost.RegisterSceneData); a key "child/ScriptTypeName" puts that script on a child object of that name,
//    hidden until shown (a popup inside the prefab); an empty one is a blank prefab.
// Loading the same asset twice gives the same object; LoadAsset of a name the bundle lacks gives null, as Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".csv", ".tsv" };
		readonly List<(string path, byte[] data)> entries = new List<(string, byte[])>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		AssetBundle() { }

		// Bundle file content -> bundle; null (and an error logged) when it is not a bundle.
		internal static AssetBundle FromBytes(byte[] data)
		{
			var bundle = new AssetBundle();
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (var e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						using (var s = e.Open())
						using (var m = new MemoryStream())
						{
							s.CopyTo(m);
							bundle.entries.Add((e.FullName, m.ToArray()));
						}
					}
			}
			catch (InvalidDataException e)
			{
				Debug.LogError("Not an asset bundle: " + e.Message);
				return null;
			}
			return bundle;
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			var request = new AssetBundleCreateRequest { isDone = true, progress = 1f };
			if (File.Exists(path)) request.assetBundle = FromBytes(File.ReadAllBytes(path));
			else Debug.LogError("Unable to open archive file: " + path);
			return request;
		}

		public static AssetBundle LoadFromMemory(byte[] binary) { return FromBytes(binary); }

		static string AssetName(string path) { return Path.GetFileNameWithoutExtension(path); }
		static string Ext(string path) { return Path.GetExtension(path).ToLowerInvariant(); }

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

		Object LoadAsset(string name, Type type)
		{
			int index = entries.FindIndex(e => string.Equals(AssetName(e.path), name, StringComparison.OrdinalIgnoreCase) && Ext(e.path) != ".unity");
			if (index < 0) index = entries.FindIndex(e => string.Equals(e.path, name, StringComparison.OrdinalIgnoreCase));
			return index < 0 ? null : Load(index, type);
		}

		Object Load(int index, Type type)
		{
			var (path, data) = entries[index];
			string key = index + "|" + type.FullName;
			if (loaded.TryGetValue(key, out var o)) return o;
			o = Make(path, data, type);
			if (o != null) loaded[key] = o;
			return o;
		}

		static Object Make(string path, byte[] data, Type type)
		{
			string name = AssetName(path), ext = Ext(path);
			if (type == typeof(AssetBundleManifest))
				return new AssetBundleManifest(Encoding.UTF8.GetString(data)) { name = name };
			bool text = textExtensions.Contains(ext);
			if (text && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(data) { name = name };
			if (type == typeof(Object))
				type = ext == ".png" || ext == ".jpg" || ext == ".jpeg" ? typeof(Texture2D)
					: ext == ".wav" || ext == ".mp3" || ext == ".ogg" ? typeof(AudioClip)
					: ext == ".mat" ? typeof(Material) : typeof(GameObject);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (ext != ".prefab") return Engine.IsGameType(type) && text ? JsonData.Build(type, name, Encoding.UTF8.GetString(data)) : null;
				var prefab = Prefab(name, data);
				return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
			}
			if (Engine.IsGameType(type)) return text ? JsonData.Build(type, name, Encoding.UTF8.GetString(data)) : null;
			return Engine.Blank(type, name);
		}

		static GameObject Prefab(string name, byte[] data)
		{
			var prefab = new GameObject(name, true) { placeholder = true };
			string json = Encoding.UTF8.GetString(data).Trim().TrimStart('\uFEFF');
			if (!json.StartsWith("{")) return prefab;
			try
			{
				using (var doc = JsonDocument.Parse(json))
					foreach (var p in doc.RootElement.EnumerateObject())
					{
						var t = Engine.FindType(p.Name.Substring(p.Name.LastIndexOf('/') + 1));
						if (t == null) { Debug.LogError("Prefab " + name + ": no script type " + p.Name); continue; }
						var at = prefab;
						if (p.Name.Contains('/'))
						{
							at = new GameObject(p.Name.Substring(0, p.Name.LastIndexOf('/')), true) { placeholder = true, activeFlag = false };
							at.transform.SetParent(prefab.transform, false);
						}
						JsonData.Apply(at.GetComponent(t), p.Value.GetRawText());
					}
			}
			catch (JsonException e) { Debug.LogError("Prefab " + name + ": bad JSON: " + e.Message); }
			return prefab;
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			var list = new List<T>();
			for (int i = 0; i < entries.Count; i++)
				if (Ext(entries[i].path) != ".unity" && Load(i, typeof(T)) is T t) list.Add(t);
			return list.ToArray();
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
		{
			return new AssetBundleRequest { asset = LoadAsset<T>(name), isDone = true, progress = 1f };
		}

		public Object mainAsset
		{
			get
			{
				int i = entries.FindIndex(e => Ext(e.path) != ".unity");
				return i < 0 ? null : Load(i, typeof(Object));
			}
		}

		public string[] GetAllScenePaths()
		{
			return entries.Where(e => Ext(e.path) == ".unity").Select(e => e.path).ToArray();
		}

		// Frees the bundle; with true also the assets loaded from it (they then compare equal to null).
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (var o in loaded.Values)
				{
					var g = o as GameObject ?? (o as Component)?.gameObject;
					if (g != null) foreach (var c in g.components) c.destroyed = true;
					if (g != null) g.destroyed = true;
					o.destroyed = true;
				}
			loaded.Clear();
			entries.Clear();
		}
	}

	public sealed class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public sealed class AssetBundleManifest : Object
	{
		readonly string[] names;
		internal AssetBundleManifest(string text)
		{
			names = text.Split('\n').Select(l => l.Trim().TrimStart('\uFEFF')).Where(l => l.Length > 0).ToArray();
		}
		public string[] GetAllAssetBundles() { return (string[])names.Clone(); }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}
}
