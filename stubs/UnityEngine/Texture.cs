// Stand-in for Unity's engine API: Texture, the base of images; it keeps its size and sampling.
namespace UnityEngine
{
	public class Texture : Object
	{
		[SerializeField] int m_Width;
		[SerializeField] int m_Height;
		[SerializeField] FilterMode m_FilterMode = FilterMode.Bilinear;
		[SerializeField] TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;

		internal Texture()
		{
		}

		// Set by the texture itself, or by a data file describing a placeholder.
		public int width
		{
			get { return m_Width; }
			private set { m_Width = value; }
		}

		public int height
		{
			get { return m_Height; }
			private set { m_Height = value; }
		}

		public FilterMode filterMode
		{
			get { return m_FilterMode; }
			set { m_FilterMode = value; }
		}

		public TextureWrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}

		internal void SetSize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}
	}
}
