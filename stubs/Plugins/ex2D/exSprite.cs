// Stand-in for the ex2D sprite plug-in: exSprite, a sprite showing one atlas element, with the
// load members of the DynamicAtlas extension (loads complete at once). Nothing is drawn.
using UnityEngine;
using DynamicAtlas;

public class exSprite : exSpriteBase
{
	[SerializeField] private exAtlas m_Atlas;
	[SerializeField] private int m_Index = -1;
	[SerializeField] private bool m_CustomSize;	// width and height set by hand, not the element's
	[SerializeField] private string m_TextureName;

	public bool useTextureOffset = true;

	// DynamicAtlas extension: with auto load a new texture is loaded as soon as it is set; an
	// enabled sprite with noRendererEnabled leaves its renderer as it is.
	public bool dynamicAtlasAutoLoad = true;
	public bool loadAsync;
	public bool noRendererEnabled;

	private bool m_Loaded;
	private string m_LoadedName;
	private ResourceLoader.PRIORITY m_Priority = ResourceLoader.PRIORITY.NORMAL;

	public exAtlas atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	public int index
	{
		get { return m_Index; }
		set { m_Index = value; }
	}

	/// <summary>
	/// The name of the image the sprite shows; setting it picks that element when the atlas
	/// holds it.
	/// </summary>
	public string textureName
	{
		get { return m_TextureName; }
		set
		{
			m_TextureName = value;
			int found = m_Atlas != null ? m_Atlas.GetIndexByName(value) : -1;
			if (found >= 0)
			{
				m_Index = found;
			}
			OnTextureChanged();
		}
	}

	public override float width
	{
		get { return (m_CustomSize || element == null) ? m_Width : element.trimRect.width; }
		set { m_Width = value; m_CustomSize = true; }
	}

	public override float height
	{
		get { return (m_CustomSize || element == null) ? m_Height : element.trimRect.height; }
		set { m_Height = value; m_CustomSize = true; }
	}

	public ResourceLoader.PRIORITY dynamicSpritePriority
	{
		get { return m_Priority; }
	}

	exAtlas.Element element
	{
		get
		{
			if (m_Atlas == null || m_Atlas.elements == null || m_Index < 0 || m_Index >= m_Atlas.elements.Length)
			{
				return null;
			}
			return m_Atlas.elements[m_Index];
		}
	}

	/// <summary>
	/// Shows element index of atlas. useElementSize drops a hand-set size so the sprite takes
	/// the element's own.
	/// </summary>
	public void SetSprite(exAtlas newAtlas, int newIndex, bool useElementSize = false)
	{
		m_Atlas = newAtlas;
		m_Index = newIndex;
		if (useElementSize)
		{
			m_CustomSize = false;
		}
		m_TextureName = element != null ? element.name : null;
		OnTextureChanged();
	}

	protected override void OnEnable()
	{
		if (!noRendererEnabled)
		{
			base.OnEnable();
		}
	}

	// ---- DynamicAtlas extension ----

	public void LoadDynamicSprite(ResourceLoader.PRIORITY priority)
	{
		m_Priority = priority;
		m_Loaded = true;
		m_LoadedName = m_TextureName;
	}

	public void SetDynamicSpritePriority(ResourceLoader.PRIORITY priority)
	{
		m_Priority = priority;
	}

	public void CancelLoad()
	{
		m_Loaded = false;
		m_LoadedName = null;
	}

	/// <summary>
	/// True once the texture is in the atlas; a sprite of a static atlas (or none) has nothing
	/// to load.
	/// </summary>
	public bool IsLoadComplete()
	{
		return m_Atlas == null || !m_Atlas.dynamic || m_Loaded;
	}

	/// <summary>
	/// The texture now in place: for a dynamic atlas the last one loaded (null before any).
	/// </summary>
	public string GetNowTextureName()
	{
		return (m_Atlas != null && m_Atlas.dynamic) ? m_LoadedName : m_TextureName;
	}

	// Would move the mesh onto the loaded texture's place in the atlas; there is no mesh to draw.
	public void UpdateDynamicAtlasMesh()
	{
	}

	void OnTextureChanged()
	{
		m_Loaded = dynamicAtlasAutoLoad;
		m_LoadedName = m_Loaded ? m_TextureName : null;
	}
}
