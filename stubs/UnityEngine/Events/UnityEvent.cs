// Stand-in for Unity's UnityEngine.Events: UnityAction, UnityEventBase, UnityEvent and UnityEvent<T0>. An event keeps the
// listeners added at run time and the handlers the scene wires to it (see Engine's scene data: a script's method by
// name, which a copy made by Instantiate keeps, aimed at the copy's script); Invoke calls the scene's handlers, then
// the listeners, in the order they were added (the host calls Invoke as a click).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		[System.NonSerialized] internal readonly List<System.Delegate> listeners = new List<System.Delegate>();
		internal readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();

		internal sealed class PersistentCall { internal MonoBehaviour target; internal string method; }

		public void RemoveAllListeners() { listeners.Clear(); }

		internal void AddPersistent(MonoBehaviour target, string method) { persistentCalls.Add(new PersistentCall { target = target, method = method }); }

		protected void InvokePersistent(params object[] args)
		{
			foreach (var call in persistentCalls.ToArray())
				if (call.target != null) Engine.Call(call.target, call.method, args);
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			InvokePersistent();
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
		}
	}
}
