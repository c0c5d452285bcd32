// Stand-in for Unity's UnityEngine.Input with Touch, TouchPhase and KeyCode. There is no device:
// the host sets the state (mouse, touches, keys, axes) through the public Set... methods before it
// runs a frame, and the frame loop calls EndFrame after each frame to clear the one-frame flags.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Escape = 27,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		const int Buttons = 3;
		static readonly bool[] held = new bool[Buttons];
		static readonly bool[] pressed = new bool[Buttons];
		static readonly bool[] released = new bool[Buttons];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<Touch> touches = new List<Touch>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButton(int button) => Valid(button) && held[button];
		public static bool GetMouseButtonDown(int button) => Valid(button) && pressed[button];
		public static bool GetMouseButtonUp(int button) => Valid(button) && released[button];

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		// 0 unless the host set the axis.
		public static float GetAxis(string axisName) =>
			axisName != null && axes.TryGetValue(axisName, out float v) ? v : 0f;

		public static int touchCount => touches.Count;

		public static Touch GetTouch(int index) => touches[index];

		static bool Valid(int button) => button >= 0 && button < Buttons;

		// --- host side ---

		public static void SetMousePosition(Vector3 position) { mousePosition = position; }

		// Presses (down = true) or releases a mouse button at position. A press makes
		// GetMouseButtonDown true for the next frame and GetMouseButton true until the release;
		// a release makes GetMouseButtonUp true for the next frame.
		public static void SetMouseButton(int button, bool down, Vector3 position)
		{
			mousePosition = position;
			if (!Valid(button) || held[button] == down) return;
			held[button] = down;
			if (down) pressed[button] = true;
			else released[button] = true;
		}

		// GetKeyDown(key) is true for the next frame.
		public static void SetKeyDown(KeyCode key) { keysDown.Add(key); }

		// GetAxis(axisName) returns value until set again.
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		// A finger goes down at position: phase Began for the next frame, then Stationary.
		public static void BeginTouch(int fingerId, Vector2 position)
		{
			int i = touches.FindIndex(t => t.fingerId == fingerId);
			var touch = new Touch { fingerId = fingerId, position = position, deltaPosition = Vector2.zero, phase = TouchPhase.Began };
			if (i < 0) touches.Add(touch);
			else touches[i] = touch;
		}

		// A finger that is down moves to position: phase Moved for the next frame, with the move
		// as deltaPosition.
		public static void MoveTouch(int fingerId, Vector2 position)
		{
			int i = touches.FindIndex(t => t.fingerId == fingerId);
			if (i < 0) return;
			Touch t0 = touches[i];
			touches[i] = new Touch { fingerId = fingerId, position = position, deltaPosition = t0.deltaPosition + (position - t0.position), phase = t0.phase == TouchPhase.Began ? TouchPhase.Began : TouchPhase.Moved };
		}

		// A finger lifts: phase Ended for the next frame, then the touch is gone.
		public static void EndTouch(int fingerId)
		{
			int i = touches.FindIndex(t => t.fingerId == fingerId);
			if (i < 0) return;
			Touch t0 = touches[i];
			t0.phase = TouchPhase.Ended;
			touches[i] = t0;
		}

		// Drops every input state (for tests).
		public static void Reset()
		{
			for (int i = 0; i < Buttons; i++) held[i] = pressed[i] = released[i] = false;
			keysDown.Clear();
			axes.Clear();
			touches.Clear();
			mousePosition = Vector3.zero;
		}

		// Called by the frame loop after each frame: clears the one-frame flags and moves touches on
		// (Began/Moved become Stationary, Ended/Canceled are removed).
		internal static void EndFrame()
		{
			for (int i = 0; i < Buttons; i++) pressed[i] = released[i] = false;
			keysDown.Clear();
			touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touches.Count; i++)
			{
				Touch t = touches[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				touches[i] = t;
			}
		}
	}
}
