/*
 * Drives a cherry tree that switches between a withered look and a blooming look. A character can
 * claim it in IsUsable only while it is withered and nobody else is using it. RecoverTree then
 * makes it bloom, after which Update counts up to a random wither time, withers it again and may
 * send a free cat to it. m_IsBusy is the single occupancy flag and Finish clears it. RequestEffect
 * spawns a one-shot particle after a delay, mirrored on x when the object is turned.
 */
using UnityEngine;
using System.Collections;

public class HanasakaCherryTree : DecopartsManager
{
    [SerializeField]
    public Vector3[] entryPoints;
    [SerializeField]
    public Vector3[] actionPoints;

    [SerializeField]
    public GameObject afterGameObject;
    [SerializeField]
    public GameObject afterGameObjectEffect;
    [SerializeField]
    public GameObject beforeGameObject;

    /// <summary>
    /// Elapsed bloom time; Update resets it to zero when the tree withers. The field is serialized,
    /// so an inspector value seeds the first count.
    /// </summary>
    [SerializeField]
    public float m_DeltaTime;

    [SerializeField]
    public OneShot m_OneShotEffetct;
    [SerializeField]
    public OneShot m_OneShotEffetctTurn;


    [SerializeField]
    public Vector3 m_OneShotPos;
    [SerializeField]
    public float m_OnShotTime;
    [SerializeField]
    public float m_EffectWaitTime;

    [SerializeField]
    public int minActionCount = 2;
    [SerializeField]
    public int maxActionCount = 2;

    [SerializeField]
    public float m_ActionWaitTime = 2.0f; 
    [SerializeField]
    public float m_RecoverWaitTime = 2.0f;

    [SerializeField]
    public float minWitherTime = 120f;
    [SerializeField]
    public float maxWitherTime = 600f;

    [SerializeField]
    public float callWhenWither = 0.3f;
    /// <summary>
    /// True while withered; it starts true, so the tree first needs a character to bloom.
    /// </summary>
    [SerializeField]
    public bool m_IsWither = true;

    /// <summary>
    /// Bloom duration drawn from [minWitherTime, maxWitherTime] and redrawn after each timed
    /// wither.
    /// </summary>
    private float m_WitherTime;

    private bool m_IsBusy;

    [System.Serializable]
    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3 actionPoint;
    }

    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(entryPoints);
    }

    public override bool IsBusy()
    {
        return m_IsBusy;
    }

    public override bool IsAllBusy()
    {
        return IsBusy();
    }

    public override bool IsPlayingAnimation()
    {
        // A blooming tree counts as playing an animation even when nobody is on it.
        if (IsBusy() || !m_IsWither )
        {
            return true;
        }
        return false;
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        return IsBusy();
    }

    protected override void Awake()
    {
        base.Awake();
        // With the defaults, a bloom lasts somewhere between 120 and 600 seconds.
        m_WitherTime = Random.Range(minWitherTime, maxWitherTime);
    }

    protected override void Update()
    {
        base.Update();
        
        if (!m_IsWither)
        {
            // Only the bloom phase is timed; a withered tree just waits for a character.
            m_DeltaTime += Time.deltaTime;
            if (m_DeltaTime > m_WitherTime)
            {
                m_DeltaTime = 0.0f;
                WitherTree();
                m_WitherTime = Random.Range(minWitherTime, maxWitherTime);
                // Random.value lies in [0, 1], so with callWhenWither at 0.3 about three withers
                // in ten try to send one free cat.
                if (Random.value < callWhenWither)
                {
                    CatController.GotoFreeCatToDecoparts(objManager, false, 1);
                }
            }
        }
        
    }

    public void Finish()
    {
        m_IsBusy = false;
    }

    protected override DecopartsManager.Param IsUsable(Character chara)
    {
        // The character offset goes through RevisionTurn and is compared with the raw entry
        // points; the route points are then passed through TransformPoint.
        Vector3 charaPos = RevisionTurn(chara.transform.localPosition - transform.localPosition);
        for (int i = 0; i < entryPoints.Length; i++)
        {
            Vector3 ent = entryPoints[i];
            if ((ent - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }

            // Any occupant, or a tree in bloom, makes every entry point fail.
            if (m_IsBusy)
            {
                continue;
            }

            if (!m_IsWither)
            {
                continue;
            }
            m_IsBusy = true;

            RoutineParam param = new RoutineParam();
            param.entryPoint = TransformPoint(ent);
            // actionPoints is read at the entry index, so it must be at least as long as
            // entryPoints.
            param.actionPoint = TransformPoint(actionPoints[i]);

            return CreateParam(CharacterState.Decoparts_HanasakaCherryTree, param);
        }

        return null;
    }

    void WitherTree()
    { 
        // Both tree objects are activated so the fade-in and fade-out can cross; the bloom effect
        // is hidden.
        beforeGameObject.SetActive(true);
        afterGameObject.SetActive(true);
        afterGameObjectEffect.SetActive(false);

        beforeGameObject.GetComponent<Animation>().Play("HanasakaCherryTreeFadeIn");
        afterGameObject.GetComponent<Animation>().Play("HanasakaCherryTreeFadeOut");
        m_IsWither = true;
    }

    public void RecoverTree()
    {
        beforeGameObject.SetActive(true);
        afterGameObject.SetActive(true);
        // The crossfade runs opposite to WitherTree, with the bloom effect shown. Clearing
        // m_IsWither starts the timer in Update.
        afterGameObjectEffect.SetActive(true);
        beforeGameObject.GetComponent<Animation>().Play("HanasakaCherryTreeFadeOut");
        afterGameObject.GetComponent<Animation>().Play("HanasakaCherryTreeFadeIn");
        m_IsWither = false;
    }

    public void RequestEffect()
    {
        StartCoroutine(_RequestEffect());
        
    }

    public IEnumerator _RequestEffect()
    {
        yield return new WaitForSeconds(m_EffectWaitTime); 
        OneShot particle = null;
        // When TurnFlag is set, the turned prefab is used and x is mirrored, so an m_OneShotPos of
        // (1, 2, 0) becomes (-1, 2, 0).
        if (objManager.TurnFlag)
        {
            particle = (OneShot)Instantiate(m_OneShotEffetctTurn);
            particle.transform.parent = this.transform;
            // Assigning transform.parent keeps the world scale, so the local scale is set back to
            // one afterwards.
            particle.transform.localScale = Vector3.one;
            particle.transform.localPosition = new Vector3(m_OneShotPos.x * -1.0f, m_OneShotPos.y, m_OneShotPos.z);
        }
        else
        {
            particle = (OneShot)Instantiate(m_OneShotEffetct);
            particle.transform.parent = this.transform;
            particle.transform.localScale = Vector3.one;
            particle.transform.localPosition = new Vector3(m_OneShotPos.x, m_OneShotPos.y, m_OneShotPos.z);
        }
        OneShot oneshot = particle.GetComponent<OneShot>();
        if (oneshot != null)
        {
            oneshot.SetOneShot(m_OnShotTime);
        }
    }

    public override void TapAction()
    {
        // Tapping only affects a blooming tree. It withers with no random cat call, and
        // m_DeltaTime and m_WitherTime are left as they were for the next bloom.
        if (!m_IsWither)
        {
            WitherTree();
        }

    }
    
}
