/*
 * Drives one shop display figure. It shows a price tag whose text size, spacing, width and icon
 * position come from tables keyed by the length of the formatted price string. It switches the tag
 * between in-stock, sold-out and hidden, and spawns spotlight, particle and pose-icon children
 * under itself. It also toggles its body sprites, and a flag records the last visibility applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccessoryMannequin : MonoBehaviour
{
	[SerializeField] private exSpriteBorder	m_InStockButton;
	[SerializeField] private exSprite		m_PriceIcon;
	[SerializeField] private TextMeshHelper	m_PriceText;
	[SerializeField] private exSpriteBorder	m_SoldOutButton;
	[SerializeField] private Character		m_NormalCharacter;
	[SerializeField] private CharacterAccessoryManager	m_NormalCharacterAccessoryManager;
	[SerializeField] private ButtonManager	m_NormalCharacterButton;
	[SerializeField] private CharacterAnimeManager	m_NormalCharacterAnimeManager;
	[SerializeField] private GameObject m_SpotLightPrefab;
	[SerializeField] private GameObject m_ParticlePrefab;
	[SerializeField] private GameObject m_SpecialPoseIconPrefab;
	[SerializeField] private exSprite[] m_BodyParts;
	
	/// <summary>
	/// All four tables are keyed by the character count of the formatted price, from 1 to 10.
	/// Counts outside that range fall back to the defaults in the Get* helpers.
	/// </summary>
	private static readonly Dictionary<int, Vector3> m_PricePosition = new Dictionary<int, Vector3>()
	{
		{1,new Vector3(-15, 0, -1)},
		{2,new Vector3(-30, 0, -1)},
		{3,new Vector3(-50, 0, -1)},
		{4,new Vector3(-70, 0, -1)},
		{5,new Vector3(-70, 0, -1)},
		{6,new Vector3(-70, 0, -1)},
		{7,new Vector3(-70, 0, -1)},
		{8,new Vector3(-70, 0, -1)},
		{9,new Vector3(-70, 0, -1)},
		{10,new Vector3(-70, 0, -1)}
	};
	private static readonly Dictionary<int, int> m_PriceTagWidth = new Dictionary<int, int>()
	{
		{1,170},
		{2,170},
		{3,170},
		{4,180},
		{5,180},
		{6,180},
		{7,180},
		{8,180},
		{9,180},
		{10,180}
	};
	private static readonly Dictionary<int, int> m_PriceCharacterSize = new Dictionary<int, int>()
	{
		{1,10},
		{2,10},
		{3,10},
		{4,8},
		{5,8},
		{6,8},
		{7,7},
		{8,6},
		{9,6},
		{10,5}
	};
	private static readonly Dictionary<int, float> m_PriceLineSpacing = new Dictionary<int, float>()
	{
		{1,1f},
		{2,1f},
		{3,1f},
		{4,1.15f},
		{5,1.15f},
		{6,1.15f},
		{7,1.2f},
		{8,1.3f},
		{9,1.3f},
		{10,1.45f}
	};
	
	/// <summary>
	/// This starts true, which means the body parts are taken to be visible at first.
	/// SetBodyVisible compares against it to skip repeated requests.
	/// </summary>
	private bool m_BodyVisibleFlag = true; 
	
	public Character NormalCharacter					{ get { return m_NormalCharacter;							} }
	public CharacterAccessoryManager NormalCharacterAccessoryManager	{ get { return m_NormalCharacterAccessoryManager;			} }
	public CharacterAnimeManager NormalCharacterAnimeManager			{ get { return m_NormalCharacterAnimeManager;				} }
	public ButtonManager NormalCharacterButton			{ get { return m_NormalCharacterButton;						} }
		
	
	public void SetPrice(int price, string spriteName)
	{
		// digit counts every character of the formatted string, so any separator it inserts counts
		// too. For example, a 3-character string gets size 10, spacing 1, width 170, and icon x
		// -50.
		var strPrice	= Util.Number2StringComma(price);
		var digit		= strPrice.Length;
		
		m_PriceText.SetCharacterSize(GetPriceCharacterSize(digit));
		m_PriceText.SetLineSpacing(GetPriceLineSpacing(digit));
		m_PriceText.SetText(strPrice);
		m_InStockButton.width = GetPriceTagWidth(digit);
		// The icon sprite is found by name in the icon's current atlas.
		m_PriceIcon.SetSprite(m_PriceIcon.atlas, m_PriceIcon.atlas.GetIndexByName(spriteName), false);
		
		// Exceptional sizing
		if(spriteName == "Ruby")
		{
			m_PriceIcon.scale = new Vector2(0.4f, 0.4f);
		}
		else if(spriteName == "Coin")
		{
			m_PriceIcon.scale = new Vector2(0.3f, 0.3f);
		}
			
		m_PriceIcon.transform.localPosition	= GetPriceIconPosition(digit);
		// The text follows the icon, sitting 25 units to its right. With 3 characters the icon
		// sits at x -50, so the text sits at x -25, y -17.
		m_PriceText.transform.localPosition	= new Vector3(m_PriceIcon.transform.localPosition.x + 25, -17, -1);
	}
	
	public void ToInStock()
	{
		// The activeSelf checks only skip redundant SetActive calls. The three To* methods leave
		// exactly the in-stock tag, exactly the sold-out tag, or neither showing.
		if(!m_InStockButton.gameObject.activeSelf)
		{
			m_InStockButton.gameObject.SetActive(true);
		}
		
		if(m_SoldOutButton.gameObject.activeSelf)
		{
			m_SoldOutButton.gameObject.SetActive(false);
		}
	}
	
	public void ToSoldOut()
	{
		if(m_InStockButton.gameObject.activeSelf)
		{
			m_InStockButton.gameObject.SetActive(false);
		}
		
		if(!m_SoldOutButton.gameObject.activeSelf)
		{
			m_SoldOutButton.gameObject.SetActive(true);
		}
	}
	
	public void ToHidePrice()
	{
		if(m_InStockButton.gameObject.activeSelf)
		{
			m_InStockButton.gameObject.SetActive(false);
		}
		
		if(m_SoldOutButton.gameObject.activeSelf)
		{
			m_SoldOutButton.gameObject.SetActive(false);
		}
	}
	
	public void EnableRecommend()
	{
		GameObject objSpotLight;
		// Each call adds a new spotlight and particle child, and nothing here removes earlier
		// ones.
		objSpotLight = Instantiate(m_SpotLightPrefab) as GameObject;
		
		// Assigning transform.parent keeps the world placement, so scale and local position are
		// set again after parenting.
		objSpotLight.transform.parent = this.transform;
		objSpotLight.transform.localScale = Vector3.one;
		objSpotLight.transform.localPosition = new Vector3(5, 300, -0.1f);
		
		GameObject objParticle;
		objParticle = Instantiate(m_ParticlePrefab) as GameObject;
		
		objParticle.transform.parent = this.transform;
		objParticle.transform.localScale = Vector3.one;
		objParticle.transform.localPosition = new Vector3(2, 80, -0.5f);
	}
	
	public void EnableSpecialPose()
	{
		GameObject obj;
		obj = Instantiate(m_SpecialPoseIconPrefab) as GameObject;
		
		obj.transform.parent = this.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(90, 170, -1);
	}
	
	public void SyncAccessoryAnime()
	{
		m_NormalCharacterAnimeManager.SyncAccessoryAnime(true);
	}
	
	private Vector3 GetPriceIconPosition(int digit)
	{
		if(m_PricePosition.ContainsKey(digit))
		{
			return m_PricePosition[digit];
		}
		
		// An out-of-table digit count puts the icon at 999,999,999. The other helpers fall back to
		// width 0, size 10 and spacing 1.
		return new Vector3(999, 999, 999);
	}
	
	private int GetPriceTagWidth(int digit)
	{
		if(m_PriceTagWidth.ContainsKey(digit))
		{
			return m_PriceTagWidth[digit];
		}
		
		return 0;
	}
	
	private float GetPriceCharacterSize(int digit)
	{
		if(m_PriceCharacterSize.ContainsKey(digit))
		{
			return m_PriceCharacterSize[digit];
		}
		
		return 10;
	}
	
	private float GetPriceLineSpacing(int digit)
	{
		if(m_PriceLineSpacing.ContainsKey(digit))
		{
			return m_PriceLineSpacing[digit];
		}
		
		return 1;
	}
	
	public bool SetBodyVisible(bool visible)
	{
		// This returns true only when visibility actually changes. A repeated value returns false
		// without touching the sprites.
		if(m_BodyVisibleFlag == visible)
		{
			return false;
		}
		
		m_BodyVisibleFlag = visible;
		
		// With no body parts assigned, only the flag changes.
		if(m_BodyParts != null)
		{
			for(int i = 0; i < m_BodyParts.Length; i++)
			{
				m_BodyParts[i].enabled = visible;
			}
		}
		
		return true;
	}
}
