// Stand-in for Unity's UnityEngine.JsonUtility: JSON of an object's serialized fields (public
// fields and [SerializeField] private ones; properties are not stored), through System.Text.Json.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
		};

		// Keeps only the fields the engine would store, under their own names.
		static void FieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			info.Properties.Clear();
			foreach (FieldInfo field in info.Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute))) continue;
				if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
				JsonPropertyInfo p = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
				FieldInfo f = field;
				p.Get = obj => f.GetValue(obj);
				p.Set = (obj, value) => f.SetValue(obj, value);
				info.Properties.Add(p);
			}
		}

		public static string ToJson(object obj)
		{
			if (obj == null) return string.Empty;
			return JsonSerializer.Serialize(obj, obj.GetType(), options);
		}

		// Fields missing from the text keep their defaults; text that is not JSON throws
		// ArgumentException, as the engine does.
		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default(T);
			try
			{
				return JsonSerializer.Deserialize<T>(json, options);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}
	}
}
