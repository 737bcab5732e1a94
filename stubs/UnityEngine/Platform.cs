// Stands in for the Unity engine: Screen, Display, Cursor, SystemInfo, Input, KeyCode, GUI, Gizmos, Profiler (no device: plain values).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; }
		/// <summary>
		/// Always the same two modes here, 1280x720 and 1920x1080, where Unity lists the modes the
		/// monitor supports.
		/// </summary>
		public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public class Display
	{
		public static Display[] displays { get; } = { new Display() };
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Worked out from the memory available to the GC, in MB, rather than the machine's
		/// physical RAM that Unity reports.
		/// </summary>
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
	}

	// No keyboard here: keys are held only when the start program or a test says so (SetKey).
	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		public static void SetKey(KeyCode key, bool down) { if (down) s_held.Add(key); else s_held.Remove(key); }
		public static void ResetKeys() => s_held.Clear();
		public static bool GetKey(KeyCode key) => s_held.Contains(key);
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Semicolon = 59, Equals = 61,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
	}

	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		/// <summary>
		/// Only these built-in names are known here, so a layer named in the project's settings
		/// gives -1, where Unity gives its index.
		/// </summary>
		public static int NameToLayer(string layerName) => Array.IndexOf(s_names, layerName);
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public static GUIStyle none => new GUIStyle();
	}
	public sealed class GUILayoutOption { }

	// The current GUI event: no GUI pass runs here, so it stays a layout event with no key.
	public sealed class Event
	{
		public static Event current { get; } = new Event();
		public EventType type { get; set; } = EventType.Layout;
		public KeyCode keyCode { get; set; }
		public EventType GetTypeForControl(int controlID) => type;
	}
	public enum EventType { KeyDown = 4, Layout = 8 }

	// Immediate-mode GUI: nothing is drawn; controls answer "not pressed".
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool changed { get; set; }
		public static void Label(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) => false;
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(string style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		/// <summary>
		/// Reports the managed heap, capped at uint.MaxValue, rather than the native allocations
		/// that Unity counts.
		/// </summary>
		public static uint GetTotalAllocatedMemory() => (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
	}
}
