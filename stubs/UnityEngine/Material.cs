// Stand-in for Unity's engine API: Material, the look of a surface (it keeps its texture and
// texture offsets).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		[SerializeField] Texture m_MainTexture;
		// By texture property name ("_MainTex", ...).
		readonly Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();

		// For data files and Resources; scripts copy a material.
		Material()
		{
		}

		// A copy of the source's name and properties.
		public Material(Material source)
		{
			name = source.name;
			m_MainTexture = source.m_MainTexture;
			m_TextureOffsets = new Dictionary<string, Vector2>(source.m_TextureOffsets);
		}

		public Texture mainTexture
		{
			get { return m_MainTexture; }
			set { m_MainTexture = value; }
		}

		public void SetTextureOffset(string name, Vector2 offset)
		{
			m_TextureOffsets[name] = offset;
		}

		public Vector2 GetTextureOffset(string name)
		{
			Vector2 offset;
			return m_TextureOffsets.TryGetValue(name, out offset) ? offset : Vector2.zero;
		}
	}
}
