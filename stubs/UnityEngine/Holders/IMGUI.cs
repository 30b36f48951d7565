// Stand-in for UnityEngine's immediate-mode GUI and GUIText: nothing is drawn; the button or toggle whose label the host presses
// (Headless.PressGUI) is pressed once during the next frame's OnGUI calls.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text, tooltip;
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static Color contentColor { get; set; } = Color.white;
		public static void DragWindow(Rect position) { }
	}

	public static class GUILayout
	{
		internal static string pressed;
		static bool Pressed(GUIContent content)
		{
			if (pressed == null || content.text != pressed) return false;
			pressed = null;
			return true;
		}

		public static bool Button(GUIContent content, params GUILayoutOption[] options) => Pressed(content);
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => Pressed(content) ? !value : value;
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			func(id);
			return screenRect;
		}
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; }
	}
}
