/*
 * Draws an elliptical arc or full ellipse with the attached LineRenderer, in the object's local
 * space, and rebuilds its points every frame. Start sets the vertex count once from segments, so
 * the LineRenderer component must already exist on the object. When animation is on, Update first
 * overwrites both radii with a looping size and then rebuilds the points, so SetRadius has no
 * visible effect while m_IsAnimate is true.
 */
using UnityEngine;

/// <summary>
/// Circle
/// </summary>
public class CircleRenderer : MonoBehaviour
{
    //セグメント数
    public int segments;

    //半径
    public float m_XRadius, m_YRadius;

    //線の太さ
    public float m_StartWidth, m_EndWidth;

    //円の描き始め度
    public float m_StartDeg;

    //円の角度
    public float m_Angle = (float)360;

    //Line Rendere
    private LineRenderer line;

    //Animationするか?
    public bool m_IsAnimate;

    //Animationする際のサイズ指定
    public float m_StartScale, m_EndScale;

    //Animationさせるときにかける時間
    public float m_AnimateTime;

    private float m_Timer;

    void Start()
    {
		line = gameObject.GetComponent<LineRenderer>();
        // One extra vertex closes the arc: with 360 degrees the last point lands back on the
        // first.
        line.SetVertexCount(segments + 1);
        line.useWorldSpace = false;
        CreatePoints();
    }

	void Update () 
    {
        //アニメーションする場合はサイズを変更する
        SetAnimate();

        //角度を指定して描画する
        CreatePoints();
    }

    private void CreatePoints()
    {
        //円の描く始め度を指定
		float x;
		float y;
		float z = 0f;
        float deg = m_StartDeg;

        line.SetWidth(m_StartWidth, m_EndWidth);
		for (int i = 0; i < (segments + 1); i++)
        {
			// Sine drives x and cosine drives y, so 0 degrees is straight up and angles grow
			// clockwise. With segments 4 and angle 360, the points fall at 0, 90, 180, 270 and 360
			// degrees: (0,Y), (X,0), (0,-Y), (-X,0), (0,Y).
			x = Mathf.Sin(Mathf.Deg2Rad * deg) * m_XRadius;
			y = Mathf.Cos(Mathf.Deg2Rad * deg) * m_YRadius;

			line.SetPosition(i, new Vector3(x,y,z) );

            deg += m_Angle / (float)segments;
		}
    }

    private void SetAnimate()
    {
        if (m_IsAnimate)
        {
            m_Timer += Time.deltaTime;
            if (m_Timer > m_AnimateTime) { m_Timer = 0; }
            // The fraction runs from 1 down to 0, so each cycle goes from m_EndScale back toward
            // m_StartScale. With scales 1 and 2, time 2 and timer 0.5, the fraction is 0.75 and
            // the size is 1.75.
            float size = Mathf.Lerp(m_StartScale, m_EndScale, (m_AnimateTime - m_Timer) / m_AnimateTime);

            m_XRadius = size;
            m_YRadius = size;
        }
    }

    public void SetWidth(float sWidth, float eWidth)
    {
        m_StartWidth = sWidth;
        m_EndWidth = eWidth;
    }

    public void SetRadius( float xRad, float yRad)
    {
        m_XRadius = xRad;
        m_YRadius = yRad;
    }

    public void SetAnimationParam( float sScale, float eScale,  float time )
    {
        m_IsAnimate = true;
        m_StartScale = sScale;
        m_EndScale = eScale;
        m_AnimateTime = time;
    }
}
