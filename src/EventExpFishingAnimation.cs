/*
 * Moves a collected star sprite from where it spawned toward the goal given to SetGoalPosition,
 * then hides it, plays a sound, triggers the target's signboard animation and destroys itself.
 * Update calls StarAnimation every frame, and one progress value, m_DeltaTime, drives a Slerp,
 * fires the effects when it passes 1 and ends the star when it passes 2.
 */
using UnityEngine;

public class EventExpFishingAnimation : MonoBehaviour
{
    private float m_DeltaTime;

    /// <summary>
    /// Extra progress added each frame. It grows once progress passes 0.1 and is capped by
    /// m_AddTimeLimit, which Start sets to 0.02.
    /// </summary>
    private float m_AddTime = 0.001f;

    private float m_AddTimeLimit;

    private Vector3 m_UIStarFirstPos;

    private Vector3 m_UIStarGoalPos;

    private bool m_DisableFlag;

    private Transform m_Target;

    [SerializeField]
    private float m_Speed = 0.2f;

    public ParticleEmitter m_Spark1;

    void Start()
    {
        this.m_UIStarFirstPos = base.transform.position;
        Debug.Log("StartPos" + this.m_UIStarFirstPos);
        this.m_AddTimeLimit = 0.02f;
        if (this.m_Spark1 != null && PrefsAccessor.GetEasyDraw())
        {
            this.m_Spark1.emit = false;
        }
    }

    void Update()
    {
        this.StarAnimation();
    }

    /// <summary>
    /// 星を取ったときのアニメーション
    /// </summary>
    public void StarAnimation()
    {
        if (this.m_DeltaTime > 0.1f)
        {
            // Acceleration ramp: starting from 0.001, twelve multiplications by 1.3 give about
            // 0.023, so the step hits the 0.02 cap about twelve frames after progress passes 0.1.
            this.m_AddTime *= 1.3f;
        }

        if (this.m_AddTime > this.m_AddTimeLimit)
        {
            this.m_AddTime = this.m_AddTimeLimit;
        }

        this.m_DeltaTime += Time.deltaTime * this.m_Speed + this.m_AddTime;
        // Slerp clamps progress to 1, so from then on the star stays at the goal.
        Vector3 temp = Vector3.Slerp(this.m_UIStarFirstPos, this.m_UIStarGoalPos, this.m_DeltaTime);
        // Depth is forced to -550 whatever the z values of the start and goal are.
        base.transform.position = new Vector3(temp.x, temp.y, -550);
        if (this.m_DeltaTime > 1f && !this.m_DisableFlag)
        {

            // Runs only on the first frame past 1; the flag keeps the sound and signboard from
            // repeating.
            this.m_DisableFlag = true;
            //消える時の効果
            this.GetComponent<exSprite>().color = Color.clear;
            SoundManager.GetInstance().Play(SoundManager.SE.ExperienceEnter);
            // A null target skips the signboard, and a signboard that is already playing its loop
            // clip is not restarted.
            if (this.m_Target != null && !this.m_Target.GetComponent<Animation>().IsPlaying("FishingSignboradLoop"))
            {
                this.m_Target.GetComponent<Animation>().Play("FishingSignborad");
            }
        }
        else if (this.m_DeltaTime > 2.0f)
        {
            // Reached only after the disable branch has fired, because progress must pass 1 before
            // it can pass 2.
            this.m_DeltaTime = 0;

            this.DestroyThis();
        }
    }

    /// <summary>
    /// 星を破壊する
    /// </summary>
    private void DestroyThis()
    {

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Must be called before the star moves; until then the goal is the zero vector.
    /// </summary>
    public void SetGoalPosition(Vector3 pos, Transform target)
    {
        this.m_UIStarGoalPos = pos;
        this.m_Target = target;
    }
}
