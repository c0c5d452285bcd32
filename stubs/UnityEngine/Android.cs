// Stand-in for Unity's Java bridge: UnityEngine.AndroidJavaObject, AndroidJavaClass and
// AndroidJavaRunnable. There is no Java side: every call returns an empty value (0, false, "",
// or a new empty AndroidJavaObject, so chained calls keep working) and void calls do nothing,
// except the SIM's country (TelephonyManager.getSimCountryIso), which is the UNITY_SIM_COUNTRY
// setting ("" when unset).
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public string className { get; }

		public void Call(string methodName, params object[] args) { }

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			if (methodName == "getSimCountryIso" && typeof(ReturnType) == typeof(string))
				return (ReturnType)(object)(Environment.GetEnvironmentVariable("UNITY_SIM_COUNTRY") ?? string.Empty);
			return Empty<ReturnType>();
		}
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Empty<ReturnType>();
		public FieldType Get<FieldType>(string fieldName) => Empty<FieldType>();
		public FieldType GetStatic<FieldType>(string fieldName) => Empty<FieldType>();

		public void Dispose() { }

		static T Empty<T>()
		{
			if (typeof(T) == typeof(string)) return (T)(object)string.Empty;
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
				return (T)(object)(typeof(T) == typeof(AndroidJavaClass) ? new AndroidJavaClass(string.Empty) : new AndroidJavaObject(string.Empty));
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
