// Stand-in for Unity's yield instructions (YieldInstruction, CustomYieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate), AsyncOperation and Coroutine: what a coroutine can wait on. The scheduler is in Engine.cs.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	// The scheduler keeps the coroutine waiting while keepWaiting is true.
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// Done when whoever runs the operation (scene loading, a download, ...) says so.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	// A running coroutine; returned by StartCoroutine, can be yielded to wait for it to end.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waitingFor;      // what the current yield returned
		internal float resumeAt;         // for WaitForSeconds
		internal Coroutine child;        // nested coroutine being waited for
		internal int stepFrame;          // frame of the last step (a wait ends in a later frame)
		internal bool nested;            // started for a yielded IEnumerator: part of its parent
		internal bool done;
		internal Coroutine() { }
	}
}
