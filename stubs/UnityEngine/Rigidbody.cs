// Stand-in for Unity's engine API: Rigidbody, which lets its colliders (its own and its children's)
// take part in trigger messages; nothing moves it.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
	}
}
