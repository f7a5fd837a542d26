// Stand-in for the engine's input and the device's touch keyboard (UnityEngine). Press, SetAxisRaw,
// SetMouseButton, touchCount's setter and the keyboard's Finish and current play the devices' part.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Return,
		KeypadEnter,
	}

	public static class Input
	{
		static HashSet<object> g_Down = new HashSet<object>();
		static HashSet<int> g_MouseButtons = new HashSet<int>();
		static Dictionary<string, float> g_Axes = new Dictionary<string, float>();

		public static int touchCount { get; set; }

		/// <summary>
		/// The key or button (a KeyCode, or a button's name) is down until the next frame ends.
		/// </summary>
		public static void Press(object keyOrButton)
		{
			g_Down.Add(keyOrButton);
		}

		public static void SetAxisRaw(string axisName, float value)
		{
			g_Axes[axisName] = value;
		}

		public static void SetMouseButton(int button, bool down)
		{
			if (down) g_MouseButtons.Add(button); else g_MouseButtons.Remove(button);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return g_Down.Contains(key);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return g_Down.Contains(buttonName);
		}

		public static bool GetMouseButton(int button)
		{
			return g_MouseButtons.Contains(button);
		}

		public static float GetAxisRaw(string axisName)
		{
			float value;
			return g_Axes.TryGetValue(axisName, out value) ? value : 0;
		}

		internal static void endFrame()
		{
			g_Down.Clear();
		}
	}

	public class TouchScreenKeyboard
	{
		/// <summary>
		/// The keyboard opened last, for the device side.
		/// </summary>
		public static TouchScreenKeyboard current;

		public string text;
		public bool active;
		public bool done { get; private set; }

		public static TouchScreenKeyboard Open(string text)
		{
			current = new TouchScreenKeyboard { text = text, active = true };
			return current;
		}

		/// <summary>
		/// The player presses Done.
		/// </summary>
		public void Finish()
		{
			done = true;
			active = false;
		}
	}
}
