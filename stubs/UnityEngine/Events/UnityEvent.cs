// Stand-in for Unity's UnityEngine.Events: UnityAction, UnityEventBase and UnityEvent. An event keeps the
// listeners added at run time; Invoke calls them in the order they were added (the host calls Invoke as a click).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		internal readonly List<UnityAction> listeners = new List<UnityAction>();

		public void RemoveAllListeners() { listeners.Clear(); }
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (var call in listeners.ToArray()) call();
		}
	}
}
