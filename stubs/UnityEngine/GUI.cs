// Stand-in for Unity's engine API: GUI, the immediate-mode GUI. It draws nothing; a button answers
// true once in the frame after GUI.Click named its label and place among that label's buttons.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		// Buttons clicked since the frame began, by label and place among the buttons of that label
		// drawn in a frame (1 the first); they take effect in the next frame.
		static readonly List<KeyValuePair<string, int>> s_Clicked = new List<KeyValuePair<string, int>>();
		// Buttons that answer true once in this frame.
		static readonly List<KeyValuePair<string, int>> s_Pressed = new List<KeyValuePair<string, int>>();
		// The buttons of each label drawn so far in this frame.
		static readonly Dictionary<string, int> s_Drawn = new Dictionary<string, int>();

		static GUI()
		{
			Engine.BeforeUpdate += () =>
			{
				s_Pressed.AddRange(s_Clicked);
				s_Clicked.Clear();
			};
			Engine.EndOfFrame += () =>
			{
				s_Pressed.Clear();
				s_Drawn.Clear();
			};
			Engine.Resetting += () =>
			{
				s_Clicked.Clear();
				s_Pressed.Clear();
				s_Drawn.Clear();
				matrix = Matrix4x4.identity;
			};
		}

		// Not Unity's: the player's (or a test's) click on the nth button with this label (the
		// first by default), answered in the next frame.
		public static void Click(string label, int nth = 1)
		{
			s_Clicked.Add(new KeyValuePair<string, int>(label, nth));
		}

		// A button of this label is drawn: true once if it was clicked for this frame.
		internal static bool Pressed(string label)
		{
			int drawn;
			s_Drawn.TryGetValue(label, out drawn);
			s_Drawn[label] = ++drawn;
			return s_Pressed.Remove(new KeyValuePair<string, int>(label, drawn));
		}

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static bool Button(Rect position, string text)
		{
			return Pressed(text);
		}

		public static void Box(Rect position, string text)
		{
		}
	}
}
