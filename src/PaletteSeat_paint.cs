/*
 * Tints a sprite from up to three tapped base colors and fades it over a lifetime. SetFlagAndColor
 * sets one flag, picks a single or mixed color from how many flags are set and refills the
 * lifetime. Update dims the alpha as the lifetime runs down, then clears every flag and
 * deactivates the object.
 */
using UnityEngine;

public class PaletteSeat_paint : MonoBehaviour
{
	[SerializeField]
	public Color[] m_MyColor;

	[SerializeField]
	public Color m_MixedColorbyRED_YELLOW;		//赤と黄色で混ざった色

	[SerializeField]
	public Color m_MixedColorbyRED_BLUE;			//赤と青で混ざった色

	[SerializeField]
	public Color m_MixedColorbyYELLOW_BLUE;			//黄色と青で混ざった色

	
	private float LifeTime;

	[SerializeField]
	private float MAX_LIFETIME = 20.0f;
	
	private exSprite sprite;

	public int GetMixedColorCount()
	{
		int count = 0;
		for (int i = 0; i < m_ColorFlag.Length; ++i)
		{
			
			if (m_ColorFlag[i])
			{
				count++;
			}
		}

		return count;
	}
	/// <summary>
	/// 寿命を延ばすメソッド
	/// </summary>
	private void ExtendLifeTime()
	{
		LifeTime = MAX_LIFETIME;
	}

	/// <summary>
	/// One flag per base color, indices 0 to 2, matching m_MyColor and the mixed-color fields.
	/// </summary>
	private bool[] m_ColorFlag = new bool[3];

	/// <summary>
	/// フラグと色を調節するメソッド
	/// </summary>
	/// <param name="index">選んだ色を決めるインデックス</param>
	public void SetFlagAndColor(int index)
	{
		Debug.Log(index);

		//タップした色のフラグを立てる
		m_ColorFlag[index] = true;

		int count = GetMixedColorCount();



		//フラグが一つだけなら、その色がスプライトの色になる
		if (count == 1)
		{
			sprite.color = m_MyColor[index];
		}

		//フラグが二つなら、指定した混ざり色がスプライトの色になる
		else if (count == 2)
		{
			if (m_ColorFlag[0] && m_ColorFlag[1])
			{
				sprite.color = m_MixedColorbyRED_YELLOW;
			}
			else if (m_ColorFlag[0] && m_ColorFlag[2])
			{
				sprite.color = m_MixedColorbyRED_BLUE;
			}
			else
			{
				sprite.color = m_MixedColorbyYELLOW_BLUE;
			}


		}

		// With all three flags set neither branch above runs and the sprite keeps its color, but
		// the lifetime is still refilled.
		ExtendLifeTime();
	}




	// Use this for initialization
	void Awake()
	{
		//スプライトを取得
		sprite = gameObject.GetComponent<exSprite>();

		for (int i = 0; i < m_ColorFlag.Length; ++i)
		{
			m_ColorFlag[i] = false;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		LifeTime -= Time.deltaTime;
		if (LifeTime < 0.0f)
		{
			for (int i = 0; i < m_ColorFlag.Length; ++i)
			{
				m_ColorFlag[i] = false;
			}
			// Update stops once the object is inactive, so it stays hidden until it is reactivated
			// and SetFlagAndColor refills the lifetime.
			gameObject.SetActive(false);
		}
		else
		{
			Color color = sprite.color;
			// Alpha falls from 1.0 at full lifetime to 0.7 near zero, e.g. 10 of 20 seconds left
			// gives 0.3 × 0.5 + 0.7 = 0.85.
			color.a = 0.3f * Mathf.Clamp01(LifeTime / MAX_LIFETIME) + 0.7f;
			sprite.color = color;
		}
	}
}
