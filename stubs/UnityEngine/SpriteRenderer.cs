// Stand-in for Unity's engine API: SpriteRenderer, which draws a sprite (here it keeps its colour).
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		[SerializeField] Color m_Color = Color.white;

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}
}
