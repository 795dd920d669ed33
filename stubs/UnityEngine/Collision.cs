// Stand-in for Unity's engine API: Collision, what OnCollisionEnter receives; no collisions between
// solid bodies are simulated, so none is ever made.
namespace UnityEngine
{
	public class Collision
	{
	}
}
