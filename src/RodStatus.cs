/*
 * Shows a rod's attack, defence and speed values as text and as meter bars found under fixed child
 * paths. Init looks up each TextMesh and exSpriteBorder on the first call and caches it, so later
 * calls only write values. A child that is not found is skipped and searched for again on the next
 * call.
 */
using UnityEngine;

public class RodStatus : MonoBehaviour {
	private TextMesh m_AttackParamText;
	private TextMesh m_DeffenceParamText;
	private TextMesh m_SpeedParamText;
	private exSpriteBorder m_AttackBorder;
	private exSpriteBorder m_DeffenceBorder;
	private exSpriteBorder m_SpeedBorder;
	private float m_Width;
	
	public void Init(FishingRodParam.Param param)
	{
		Transform obj = null;
		
		if(m_AttackParamText == null)
		{
			obj = transform.FindChild("Attack/ParamText");
			
			if(obj != null)
			{
				m_AttackParamText = obj.GetComponent<TextMesh>();
			}
		}
		if(m_DeffenceParamText == null)
		{
			obj = transform.FindChild("Deffence/ParamText");
			
			if(obj != null)
			{
				m_DeffenceParamText = obj.GetComponent<TextMesh>();
			}
		}
		if(m_SpeedParamText == null)
		{
			obj = transform.FindChild("Speed/ParamText");
			
			if(obj != null)
			{
				m_SpeedParamText = obj.GetComponent<TextMesh>();
			}
		}
		
		if(m_AttackBorder == null)
		{
			obj = transform.FindChild("Attack/Front/Bar/MeterInner");
			
			if(obj != null)
			{
				m_AttackBorder = obj.GetComponent<exSpriteBorder>();
			}
		}
		if(m_DeffenceBorder == null)
		{
			obj = transform.FindChild("Deffence/Front/Bar/MeterInner");
			
			if(obj != null)
			{
				m_DeffenceBorder = obj.GetComponent<exSpriteBorder>();
			}
		}
		if(m_SpeedBorder == null)
		{
			obj = transform.FindChild("Speed/Front/Bar/MeterInner");
			
			if(obj != null)
			{
				m_SpeedBorder = obj.GetComponent<exSpriteBorder>();
			}

			if(m_SpeedBorder != null)
			{
				// The speed bar's width is read only when that bar is first found.
				m_Width = m_SpeedBorder.width;
			}
		}
		
		if(m_AttackParamText != null)
		{
			m_AttackParamText.text = param.TextAttack.ToString();
		}
		if(m_DeffenceParamText != null)
		{
			m_DeffenceParamText.text = param.TextDeffence.ToString();
		}
		if(m_SpeedParamText != null)
		{
			m_SpeedParamText.text = param.TextSpeed.ToString();
		}
		
		if(m_AttackBorder != null)
		{
			// Bar length is the value as a fraction of 100: 75 gives an x scale of 0.75, and
			// values above 100 stretch past the full bar.
			m_AttackBorder.scale = new Vector2(param.TextAttack / 100.0f, 1.0f);
		}
		if(m_DeffenceBorder != null)
		{
			m_DeffenceBorder.scale = new Vector2(param.TextDeffence / 100.0f, 1.0f);
		}
		if(m_SpeedBorder != null)
		{
			m_SpeedBorder.scale = new Vector2(param.TextSpeed / 100.0f, 1.0f);
		}
	}
}
