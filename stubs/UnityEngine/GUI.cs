// Stand-in for Unity's immediate-mode GUI (engine not rebuilt): nothing is drawn; each control is
// written to a per-frame transcript that the host can print. A scripted click releasing over a
// button makes it answer true; typed text goes to the focused text field.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, Repaint = 7 }

	public class Event
	{
		public EventType type = EventType.Repaint;
		public KeyCode keyCode;
		public bool shift;
		public static Event current = new Event();

		public static Event KeyboardEvent(string key)
		{
			return new Event { type = EventType.KeyDown, keyCode = (KeyCode)System.Enum.Parse(typeof(KeyCode), key, true) };
		}

		public override bool Equals(object o) { return o is Event e && e.type == type && e.keyCode == keyCode; }

		public override int GetHashCode() { return (int)type * 1000 + (int)keyCode; }
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public enum TextAnchor { MiddleRight = 5 }

	public class GUIStyle
	{
		public float lineHeight = 16f;
		public bool richText;
		public TextAnchor alignment;
		public Vector2 CalcSize(GUIContent content) { return new Vector2(content.text.Length * 7f, lineHeight); }
	}

	public class GUISkin
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		public GUIStyle textArea = new GUIStyle();
		public GUIStyle GetStyle(string name) { return styles.TryGetValue(name, out GUIStyle s) ? s : styles[name] = new GUIStyle(); }
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		/// <summary>The controls drawn in the last frame's OnGUI calls, one line each.</summary>
		public static readonly List<string> transcript = new List<string>();
		static int control, focused = -1;
		// A control focused by name (FocusControl) keeps the focus in later frames wherever it comes
		// in the order, as Unity's do: it is found again by its kind and rect.
		static string nextName, focusedByName;
		static readonly Dictionary<string, int> named = new Dictionary<string, int>();
		static Vector2 scroll;

		internal static void BeginFrame()
		{
			transcript.Clear();
			control = 0;
			named.Clear();
			if (focusedByName != null) focused = -1;
			KeyCode k = Input.FirstDown();
			Event.current = new Event
			{
				type = k != KeyCode.None ? EventType.KeyDown : Input.GetMouseButtonDown(0) ? EventType.MouseDown : Input.GetMouseButtonUp(0) ? EventType.MouseUp : EventType.Repaint,
				keyCode = k,
				shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift),
			};
		}

		static string R(Rect r) { return string.Format(CultureInfo.InvariantCulture, "({0},{1},{2},{3})", r.x, r.y, r.width, r.height); }

		static int Control(string kind, Rect r, string text)
		{
			transcript.Add(kind + " " + R(r) + " " + text);
			if (nextName != null) named[nextName] = control;
			nextName = null;
			return control++;
		}

		/// <summary>Whether the mouse, in GUI coordinates (from the top left), is over the rect.</summary>
		static bool Over(Rect r)
		{
			Vector3 m = Input.mousePosition;
			return r.Contains(new Vector2(m.x - scroll.x, Screen.height - m.y - scroll.y));
		}

		public static void Label(Rect r, string text) { Control("Label", r, text); }
		public static void Label(Rect r, string text, string style) { Control("Label", r, text); }
		public static void Box(Rect r, string text) { Control("Box", r, text); }
		public static void Box(Rect r, string text, string style) { Control("Box", r, text); }
		public static void DrawTexture(Rect r, Texture image) { Control("Texture", r, image == null ? "" : image.name); }

		public static bool Button(Rect r, string text)
		{
			Control("Button", r, text);
			return Input.GetMouseButtonUp(0) && Over(r);
		}

		public static bool Toggle(Rect r, bool value, string text, string style)
		{
			Control("Toggle", r, text + " " + value);
			return Input.GetMouseButtonUp(0) && Over(r) ? !value : value;
		}

		public static float HorizontalSlider(Rect r, float value, float min, float max)
		{
			Control("Slider", r, value.ToString(CultureInfo.InvariantCulture));
			if (!Input.GetMouseButton(0) || !Over(r)) return value;
			Vector3 m = Input.mousePosition;
			return Mathf.Lerp(min, max, Mathf.Clamp01((m.x - scroll.x - r.x) / r.width));
		}

		static string Text(string kind, Rect r, string text)
		{
			int id = Control(kind, r, text);
			if (focusedByName != null && transcript[id].StartsWith(focusedByName)) focused = id;
			if (Input.GetMouseButtonDown(0) && (Over(r) || focused == id))
			{
				focused = Over(r) ? id : -1;
				focusedByName = null;
			}
			if (focused != id) return text;
			// A text area also takes the Return key as a new line.
			return text + Input.inputString + (kind == "TextArea" && Input.GetKeyDown(KeyCode.Return) ? "\n" : "");
		}

		public static string TextField(Rect r, string text) { return Text("TextField", r, text); }
		public static string TextArea(Rect r, string text) { return Text("TextArea", r, text); }

		public static void SetNextControlName(string name) { nextName = name; }

		public static void FocusControl(string name)
		{
			if (!named.TryGetValue(name, out int id)) return;
			focused = id;
			focusedByName = transcript[id].Substring(0, transcript[id].IndexOf(')') + 1);
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Control("ScrollView", position, "");
			scroll = new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView() { scroll = Vector2.zero; }
	}
}
