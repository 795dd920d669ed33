/*
 * Swims a fish or animal along a path from its controller and fades its shadow in and out over a
 * fixed lifetime. Setup must hand over the controller before Start, which picks a random speed,
 * asks for a path and loops iTween along it. Update advances a timer and calls _SetShadow, which
 * sets the shadow's alpha, turns the object to face its motion and destroys it once the lifetime
 * is over.
 */
using UnityEngine;

public class FishAnimationManager : MonoBehaviour {
    
	public exSprite m_FishSprite;

    public bool m_IsBigAnimal;

    private float m_Timer;
    [SerializeField]
    private float m_minSpeed;
    [SerializeField]
    private float m_maxSpeed;
    [SerializeField]
    private float m_fadeTime;
    [SerializeField]
    private float m_aliveTime;
    [SerializeField]
    private exSprite m_shadow;
    [SerializeField]
    private GameObject m_fish;
    
    private bool m_IsTouched;

    private FishAnimalController m_fishController;

    // Use this for initialization
    void Start () {
        float speed = Random.Range(m_minSpeed, m_maxSpeed);
        // The path request scales with the chosen speed: aliveTime 10 and speed 3 pass 30.
        float limitTime = m_aliveTime * speed;
        Vector3[] paths = m_fishController.GetPath(limitTime);
        // Mirrors the second point through the first, so the first heading points from paths[0]
        // toward paths[1].
        beforePosition = paths[0] + paths[0] - paths[1];
        this.transform.position = paths[0];
        iTween.MoveTo(this.gameObject, iTween.Hash("path", paths, "speed", speed, "easetype", iTween.EaseType.linear,
            "looptype", iTween.LoopType.loop
            ));
    }


    private Vector3 beforePosition = Vector3.zero;

    public void Setup(FishAnimalController controller)
    {
        m_fishController = controller;
    }
	
	// Update is called once per frame
	void Update () {
        m_Timer += Time.deltaTime;
        _SetShadow();
	}

    private void Awake()
    {
        // The shadow starts fully transparent and the fish object starts hidden; only the shadow
        // is faded in by this script.
        m_shadow.color = new Color(1.0f, 1.0f, 1.0f, 0);
        m_fish.gameObject.SetActive(false);
    }

    private void _SetShadow()
    {
        // An inactive shadow skips the rotation and lifetime check as well as the fade, so the
        // object is not destroyed here.
        if (!m_shadow.gameObject.activeSelf)
        {
            return;
        }

        // There are three phases. With aliveTime 10 and fadeTime 2, alpha rises from 0 to 2, stays
        // full until 8 and falls to zero by 10, reaching 0.5 at 9.
        if (m_Timer < m_fadeTime)
        {
            float rate = Mathf.Clamp01(m_Timer / m_fadeTime);
            m_shadow.color = Color.Lerp(new Color(1.0f, 1.0f, 1.0f, 0), Color.white, rate);
        }
        else if (m_Timer < m_aliveTime - m_fadeTime)
        {

            m_shadow.color = Color.white;
        }
        else
        {
            float startTime = m_aliveTime - m_fadeTime;

            float rate = Mathf.Clamp01((m_Timer-startTime) / m_fadeTime);
            m_shadow.color = Color.Lerp(Color.white, new Color(1.0f, 1.0f, 1.0f,0), rate);
        }

        Vector3 delta = this.transform.position - beforePosition;

        // Atan2 gives the heading in degrees from the x axis; subtracting 90 points the sprite's
        // up axis along the motion.
        this.transform.localRotation = Quaternion.Euler(0, 0,Mathf.Atan2(delta.y,delta.x)*Mathf.Rad2Deg-90);
        beforePosition = this.transform.position;
        if (m_Timer > m_aliveTime && !m_IsTouched)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// 魚がタッチされた時の動作
    /// </summary>
    public void TouchAnimal()
    {
    }

}
