// Stand-in for Unity's engine API: Screen, the size of the display in pixels (settable by the
// player and the tests; 640x1136 until set).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 640;

		public static int height { get; set; } = 1136;
	}
}
