/*
 * Floating caption that plays a sound effect on Start, is positioned by SetParam, then rises and
 * fades each frame before destroying itself. m_DeltaTime is the shared progress value that drives
 * both movement and fading, reaching 1 after about three seconds.
 */
using UnityEngine;

/// <summary>
/// Field Caution Text 
/// </summary>
public class FieldCautionText : MonoBehaviour {

	public TextMeshHelper m_TextMeshHelper;    
	public exSprite m_Icon;
	

	/// <summary>
	/// Normalized progress from 0 to past 1; Update adds a third of each frame's time, so 1 is
	/// reached after three seconds.
	/// </summary>
	float m_DeltaTime = 0f;
	Vector3 m_FirstPos = new Vector3(0.0f, 0.0f, -40f);
	Vector3 m_LastPos = new Vector3(0.0f, 3.0f, -40f);	

	void Start () {
		// Replaces any TextMeshHelper assigned in the inspector with the one on this same
		// GameObject.
		m_TextMeshHelper = this.GetComponent<TextMeshHelper>();

		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Seeding, -1);
	}

	void Update () {
		Animate();

	}
  

	public void SetParam(string text, Color color, int iconCount, Vector3 pos)
	{
		m_TextMeshHelper.Color = color;
		m_TextMeshHelper.SetText(text);

		if(iconCount > 0)
		{
			m_Icon.gameObject.SetActive(true);
		}else{
			m_Icon.gameObject.SetActive(false);
		}
		

		// Moves the caption 100 units toward the camera on z, then sets the rise target 3 units
		// up, scaled by localScale.x (scale 2 rises 6 units).
		m_FirstPos = pos + new Vector3(0, 0, -100);
		
		transform.position = m_FirstPos;
		m_LastPos = new Vector3(m_FirstPos.x, m_FirstPos.y + 3.0f * transform.localScale.x, m_FirstPos.z);
	}
	

	void Animate()
    {
        m_DeltaTime += Time.deltaTime / 3f;

        // Vector3.Lerp clamps its factor to 0..1, so the position stays at m_LastPos once progress
        // passes 1.
        transform.position = Vector3.Lerp(m_FirstPos, m_LastPos, m_DeltaTime);

        if (m_DeltaTime > 0.7f)
        {
            // Alpha falls from 1 at progress 0.7 to 0 at 0.9 (0.8 gives 0.5) and keeps falling
            // below zero until the object is destroyed.
            float alpha = (1 - ((m_DeltaTime - 0.7f )/ 0.2f));

            m_TextMeshHelper.SetAlpha(alpha);
			m_Icon.color = new Color(1f,1f,1f, alpha);
        }
        if (m_DeltaTime > 1.0)
        {
            Destroy(this.gameObject);
        }
    }
}
