// Stand-in for Unity's engine API: GUILayout, the automatically laid out GUI. It draws nothing;
// controls answer what they were given, and a button (or a grid's cell) true once in the frame
// after GUI.Click named it.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.Pressed(text);
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return text;
		}

		// The clicked cell's index, else the one selected.
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			for (int i = 0; i < texts.Length; i++)
				if (GUI.Pressed(texts[i]))
					return i;
			return selected;
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption("Width", width);
		}

		public static GUILayoutOption MaxWidth(float maxWidth)
		{
			return new GUILayoutOption("MaxWidth", maxWidth);
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption("Height", height);
		}
	}
}
