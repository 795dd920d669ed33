// Stand-in for Unity's engine API: AnimationClip, a named clip of a known length (no curves).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		[SerializeField] float m_Length;
		[SerializeField] WrapMode m_WrapMode;

		// Settable so that data files and tests can give a clip its length (read-only in Unity).
		public float length
		{
			get { return m_Length; }
			set { m_Length = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}
	}
}
