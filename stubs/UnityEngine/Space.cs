// Stand-in for Unity's engine API: Space, the frame in which Translate and Rotate work.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
