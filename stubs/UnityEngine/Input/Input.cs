// Stand-in for UnityEngine's Input: a state the host fills through the marked setters (engine stand-in, see README).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static Touch[] currentTouches = new Touch[0];
		private static bool mouseHeld;
		private static bool mouseDown;
		private static bool mouseUp;
		private static int mouseChangeFrame = -1;
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static int keyFrame = -1;

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return currentTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			return currentTouches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown && IsNextFrame(mouseChangeFrame);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUp && IsNextFrame(mouseChangeFrame);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key) && IsNextFrame(keyFrame);
		}

		// Down/Up and key presses set between frames count during the next frame only.
		private static bool IsNextFrame(int setFrame)
		{
			return Time.frameCount == setFrame + 1;
		}

		// Stand-in host hook: the touches seen from now on (they stay until set again).
		public static void SetTouches(params Touch[] touches)
		{
			currentTouches = touches ?? new Touch[0];
		}

		// Stand-in host hook: mouse position and left button; a change of the button gives Down/Up next frame.
		public static void SetMouse(Vector3 position, bool held)
		{
			mousePosition = position;
			if (held != mouseHeld)
			{
				mouseDown = held;
				mouseUp = !held;
				mouseChangeFrame = Time.frameCount;
			}
			mouseHeld = held;
		}

		// Stand-in host hook: the key reads as pressed (GetKeyDown) during the next frame.
		public static void PressKey(KeyCode key)
		{
			if (keyFrame != Time.frameCount)
				keysDown.Clear();
			keysDown.Add(key);
			keyFrame = Time.frameCount;
		}

		internal static void Reset()
		{
			currentTouches = new Touch[0];
			mousePosition = Vector3.zero;
			mouseHeld = mouseDown = mouseUp = false;
			mouseChangeFrame = keyFrame = -1;
			keysDown.Clear();
		}
	}
}
