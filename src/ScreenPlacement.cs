/*
 * Pins this object's world position to an edge, corner or centre of a camera's view, plus an
 * offset. Reposition turns the two alignment enums into a viewport point, converts it through the
 * camera and writes the transform. It runs on Awake, on every Update in the editor or when
 * updateAlways is set, and from Update while a lookup of the "UICamera" object is still pending.
 */
using UnityEngine; 
 
[ExecuteInEditMode] 
public class ScreenPlacement : MonoBehaviour 
{ 
	//------------------- 
	// Visual Editor 
	//------------------- 
	public Camera			m_Camera; 
	public HORIZONTAL_ALIGN m_HorizontalState = HORIZONTAL_ALIGN.NONE; 
	public VERTICAL_ALIGN 	m_VerticalState = VERTICAL_ALIGN.NONE; 
	/// <summary>
	/// Added to the aligned world point in x and y; when enabledZ is on, its z minus 500 becomes
	/// the final z.
	/// </summary>
	public Vector3 			m_ScreenPosition = Vector3.zero; 
	public bool             m_UICameraFlag;
	//------------------- 
	// Working variables 
	//------------------- 
	public Vector3 m_DefaultPosition; 
	private Vector2 m_ScreenSize; 
	private Vector3 m_ViewportPosition ; 
	private Vector3 m_WorldPosition; 
    /// <summary>
    /// Set by SearchUICamera when the "UICamera" lookup fails, so Update keeps retrying; cleared
    /// once a Camera is found.
    /// </summary>
    private bool m_UICameraUpdate = false;

    [SerializeField]
    private bool updateAlways = false; // Update()で毎回アライメント修正を実行するかどうか
    [SerializeField]
	private bool enabledZ = true; //アライメント修正でZ座標を優先するかどうか

	public enum HORIZONTAL_ALIGN  
	{ 
		NONE, 
		SCREEN_LEFT, 
		SCREEN_RIGHT, 
		SCREEN_CENTER, 
	} 
	 
	public enum VERTICAL_ALIGN  
	{ 
		NONE, 
		SCREEN_TOP, 
		SCREEN_BOTTOM, 
		SCREEN_CENTER,
	} 
	protected void Awake() 
	{ 
		Reposition(); 
	} 
	 
	/// <summary> 
	/// 画面内アライメント修正 
	/// </summary> 
	public void Reposition() 
	{ 
		// NONE leaves 0, the left or bottom edge of the viewport, the same as SCREEN_LEFT or
		// SCREEN_BOTTOM.
		float h = 0; 
		float v = 0; 
		 
		switch(m_HorizontalState) 
		{ 
		case HORIZONTAL_ALIGN.SCREEN_RIGHT: 	h = 1.0f;	break; 
		case HORIZONTAL_ALIGN.SCREEN_CENTER: 	h = 0.5f; 	break; 
		case HORIZONTAL_ALIGN.SCREEN_LEFT: 		h = 0f; 	break; 
		} 
		 
		switch(m_VerticalState) 
		{ 
		case VERTICAL_ALIGN.SCREEN_TOP: 	v = 1.0f; 	break; 
		case VERTICAL_ALIGN.SCREEN_CENTER: 	v = 0.5f; 	break;
		case VERTICAL_ALIGN.SCREEN_BOTTOM: 	v = 0.0f; 	break;
		}

        // Without a camera the transform is left untouched.
        if(!SearchUICamera() )
        {
            // カメラが見つからず
            return;
        }

		// Example: SCREEN_RIGHT with SCREEN_TOP gives viewport (1, 1, 0), the top-right corner, at
		// viewport depth 0.
		m_ViewportPosition = new Vector3(h, v, 0); 
		m_WorldPosition = m_Camera.ViewportToWorldPoint(m_ViewportPosition); 
		 
		//------------------------------------------------------------------------ 
		if(enabledZ)	//Z座標が設定したZと同じになるようにする 
			m_DefaultPosition 	= new Vector3(m_WorldPosition.x + m_ScreenPosition.x, m_WorldPosition.y + m_ScreenPosition.y, m_ScreenPosition.z - 500f); 
		else	//Z座標は現在のZにする 
			m_DefaultPosition 	= new Vector3(m_WorldPosition.x + m_ScreenPosition.x, m_WorldPosition.y + m_ScreenPosition.y, this.transform.position.z ); 
		// Example with enabledZ on: a corner at world (5, 3) and m_ScreenPosition (10, -20, 100)
		// give (15, -17, -400); with enabledZ off, z keeps the current transform z.
		this.transform.position = m_DefaultPosition; 
	} 

    protected void Update()
	{
        // 未発見なら、取得を続ける
        if (m_UICameraUpdate == true && SearchUICamera())
        {
            // The camera was just found after earlier misses; returning keeps Reposition from
            // running twice this frame.
            Reposition();
            return;
        }

        if (!Application.isPlaying || updateAlways)
        {
            Reposition();
        }
	}


    /// <summary>
    /// UIカメラを探す
    /// </summary>
    private bool SearchUICamera()
    {
        // カメラの設定が行われていない
		if (m_Camera == null) 
        {
            // Lookup by name only happens when m_UICameraFlag is on; otherwise no retry is
            // scheduled.
            if (m_UICameraFlag)
            {
                // "UICamera"オブジェクトを探す
                GameObject uiGo = GameObject.Find("UICamera");
                if (uiGo == null)
                {
                    m_UICameraUpdate = true;
                    return false;
                }
                else
                {
                    m_Camera = uiGo.GetComponent<Camera>();
                    if (m_Camera == null)
                    {
                        m_UICameraUpdate = true;
                        return false;
                    }
                    else
                    {
                        m_UICameraUpdate = false;
                        return true;
                    }
                }
            }
            else
            {
                // ユーザーによる指示なしで、カメラが見つからないなら何もしない
                return false;
            }
		} 
        // An assigned camera is used as is, without checking m_UICameraFlag or changing the retry
        // flag.
        return true;
    }
}
