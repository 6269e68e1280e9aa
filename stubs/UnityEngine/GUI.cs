// Stand-in for the Unity engine's immediate-mode GUI: a plain text renderer. A frame is the labels' texts and
// the buttons' captions in the order drawn, printed whenever it differs from the frame printed last; a label
// whose style does not wrap is cut to its Rect's width. A click is given by a button's caption.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		private const float CharacterWidth = 8f;
		private static readonly GUISkin defaultSkin = new GUISkin();
		private static readonly List<string> clicks = new List<string>();
		private static readonly List<string> drawn = new List<string>();
		private static GUISkin currentSkin = defaultSkin;
		private static string printed = string.Empty;
		public static Color contentColor;

		public static GUISkin skin
		{
			get { return currentSkin; }
			set { currentSkin = value ?? defaultSkin; }
		}

		public static void Click(string caption)
		{
			lock (clicks)
			{
				clicks.Add(caption);
			}
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Draw(style.wordWrap ? text : text.Substring(0, Math.Min(text.Length, (int)(position.width / CharacterWidth))));
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Draw("[" + text + "]");
			lock (clicks)
			{
				// True only when a click with this exact caption was queued, and it consumes one.
				// Unity reports a mouse click inside the Rect instead.
				return clicks.Remove(text);
			}
		}

		internal static void Draw(string text)
		{
			if (text.Length > 0)
			{
				drawn.Add(text);
			}
		}

		internal static void EndFrame()
		{
			string frame = string.Join(Environment.NewLine, drawn);
			drawn.Clear();
			if (frame != printed)
			{
				printed = frame;
				Console.WriteLine("--- frame ---" + Environment.NewLine + frame);
			}
		}
	}

	public static class GUILayout
	{
		/// <summary>
		/// Adds no gap in this stub, whereas Unity inserts the space into the layout.
		/// </summary>
		public static void Space(float pixels)
		{
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Draw(text);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Draw(text);
		}

		/// <summary>
		/// The width is ignored in this stub, whereas Unity constrains the control to it.
		/// </summary>
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}
	}

	public class GUILayoutOption
	{
	}

	public class GUISkin
	{
		public GUIStyle button = new GUIStyle();
		public GUIStyle label = new GUIStyle();
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public bool wordWrap;
		public FontStyle fontStyle;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			normal.textColor = other.normal.textColor;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			fontStyle = other.fontStyle;
		}
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public enum TextAnchor
	{
		UpperLeft,
		MiddleLeft,
		MiddleCenter
	}

	public enum FontStyle
	{
		Normal,
		Bold
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red => new Color(1f, 0f, 0f, 1f);
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
