// Stand-in for Unity's engine API: AudioClip, a named sound of a known length (no samples).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		[SerializeField] float m_Length;

		// Clips come from data files, Resources or Create.
		AudioClip()
		{
		}

		// A silent clip of lengthSamples samples at frequency samples a second.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			var clip = new AudioClip();
			clip.name = name;
			clip.m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return clip;
		}

		// Settable so that data files and tests can give a clip its length (read-only in Unity).
		public float length
		{
			get { return m_Length; }
			set { m_Length = value; }
		}
	}
}
