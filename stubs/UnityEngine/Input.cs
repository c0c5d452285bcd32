// Stand-in for Unity's UnityEngine.Input with Touch, TouchPhase and KeyCode. There is no device:
// the host sets the mouse and keys through the public Set... methods before it runs a frame (no
// finger touches, no axis moves), and the frame loop calls EndFrame after each frame to clear the
// one-frame flags.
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
	}

	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; }
		public Vector2 deltaPosition { get; }
		public TouchPhase phase { get; }
	}

	public static class Input
	{
		const int Buttons = 3;
		static readonly bool[] held = new bool[Buttons];
		static readonly bool[] pressed = new bool[Buttons];
		static readonly bool[] released = new bool[Buttons];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButton(int button) => Valid(button) && held[button];
		public static bool GetMouseButtonDown(int button) => Valid(button) && pressed[button];
		public static bool GetMouseButtonUp(int button) => Valid(button) && released[button];

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		public static float GetAxis(string axisName) => 0f;

		public static int touchCount => 0;

		public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");

		static bool Valid(int button) => button >= 0 && button < Buttons;

		// --- host side ---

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

		// Called by the frame loop after each frame: clears the one-frame flags.
		internal static void EndFrame()
		{
			for (int i = 0; i < Buttons; i++) pressed[i] = released[i] = false;
			keysDown.Clear();
		}
	}
}
