// Stand-in for Unity's engine API: TextMesh, 3D text; it keeps its text and size.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		[SerializeField] string m_Text = "";
		[SerializeField] int m_FontSize;
		[SerializeField] float m_CharacterSize = 1f;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] float m_LineSpacing = 1f;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		// 0: the font's own size.
		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public float characterSize
		{
			get { return m_CharacterSize; }
			set { m_CharacterSize = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public float lineSpacing
		{
			get { return m_LineSpacing; }
			set { m_LineSpacing = value; }
		}
	}
}
