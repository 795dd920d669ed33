/*
 * Plays a particle fountain, then reveals up to five star objects one after another. Update runs
 * Animate until the fountain phase ends, then runs AfterAnimTimer. That method activates stars at
 * fixed steps, stops emission, resets the particle force and finally deactivates the object, so a
 * later enable starts over. Both phases count frames by adding a fixed 0.1, not by elapsed time.
 */
using UnityEngine;

public class FlowerSeedFountainManager : MonoBehaviour {

	
	/// <summary>
	/// 集めた花を一箇所に集める（花の噴水に似た動作）
	/// </summary>

	private float m_DeltaTime;
	/// <summary>
	/// A fixed step per frame makes timings depend on frame rate: the 8.0 end of the star phase is
	/// about 80 frames.
	/// </summary>
	private float m_AddTime = 0.1f;
    public ParticleEmitter m_Emitter;
	private bool m_FountainAnimFlag = false;
	public GameObject[] m_StarList;
	/// <summary>
	/// One flag per star, so each star is activated only once per run; m_StarList needs at least
	/// five entries.
	/// </summary>
	private bool[] m_StarAnimatedFlag = new bool[5]{false,false,false,false,false};

    public ItemList m_GrowItem;

    public int m_RandomStarCount;


	// Update is called once per frame
	void Update () 
	{
		//まだ噴水が終了してない
		if (!this.m_FountainAnimFlag)
		{
			Animate();
		}
		else {
            AfterAnimTimer();
        }

	}
	/// <summary>
	/// 噴水が終了するまでタイマー
	/// </summary>
	public void Animate()
	{
        this.m_Emitter.emit = true;
		this.m_DeltaTime += this.m_AddTime;

        

		//アニメーションの終末
		if (this.m_DeltaTime > 1.0f)
		{
            // The fountain phase lasts about ten frames. At its end a downward force pulls the
            // particles back, and the star phase starts from zero with all flags cleared.
            GetComponent<ParticleAnimator>().force = new Vector3(0, -30, 0);
            // With the 5 set here, the count checks below let stars 3 and 4 appear.
            m_RandomStarCount = 5;
            
            
			this.m_FountainAnimFlag = true;
			this.m_StarAnimatedFlag = new bool[5]{false,false,false,false,false};
			this.m_DeltaTime = 0;
		}
	}
	/// <summary>
	/// 噴水が終了した際のタイマー
	/// </summary>
	public void AfterAnimTimer()
	{
		this.m_DeltaTime += this.m_AddTime;


		// Stars 0 to 2 appear once progress passes 0.5, 1.0 and 1.5, about every five frames, and
		// each receives the grown item.
		if (this.m_DeltaTime > 0.5f && !this.m_StarAnimatedFlag[0])
		{
            ////0個目の花咲開始
			this.m_StarAnimatedFlag[0] = true;
			this.m_StarList[0].SetActive(true);
            this.m_StarList[0].GetComponent<ExperienceStar>().m_GrowItem = this.m_GrowItem;
		}

		if (this.m_DeltaTime > 1.0f && !this.m_StarAnimatedFlag[1])
		{
            ////1個目の花咲開始
			this.m_StarAnimatedFlag[1] = true;
			this.m_StarList[1].SetActive(true);
            this.m_StarList[1].GetComponent<ExperienceStar>().m_GrowItem = this.m_GrowItem;
		}

		if (this.m_DeltaTime > 1.5f && !this.m_StarAnimatedFlag[2])
		{
            ////2個目の花咲開始
			this.m_StarAnimatedFlag[2] = true;
			this.m_StarList[2].SetActive(true);
            this.m_StarList[2].GetComponent<ExperienceStar>().m_GrowItem = this.m_GrowItem;
		}

		if (this.m_DeltaTime > 2.0f && !this.m_StarAnimatedFlag[3])
		{
            // A count of 3 or less stops emission instead and leaves the flag unset, so this
            // branch runs again every frame.
            if(this.m_RandomStarCount > 3)
            {
                ////3個目の花咲開始
                this.m_StarAnimatedFlag[3] = true;
                this.m_StarList[3].SetActive(true);
                this.m_StarList[3].GetComponent<ExperienceStar>().m_GrowItem = this.m_GrowItem;
            }
            else
            {
                this.m_Emitter.emit = false;
            }


			
		}
		if (this.m_DeltaTime > 2.5f && !this.m_StarAnimatedFlag[4])
		{
            if (this.m_RandomStarCount > 4)
            {
                this.m_StarAnimatedFlag[4] = true;
                this.m_StarList[4].SetActive(true);
                this.m_StarList[4].GetComponent<ExperienceStar>().m_GrowItem = this.m_GrowItem;
            }
            else
            {
                this.m_Emitter.emit = false;
            }
		}
		if (this.m_DeltaTime > 3.0f )
		{
            // Past 3.0, emission stops whatever the star count is.
            this.m_Emitter.emit = false;
			
            
		}

        if (m_DeltaTime > 8.0f)
        {
            // Force, timer and phase flag are reset before deactivating, so re-enabling replays
            // the fountain from Animate.
            GetComponent<ParticleAnimator>().force = Vector3.zero;
            this.m_DeltaTime = 0;
            this.m_FountainAnimFlag = false;
            gameObject.SetActive(false);
        }
	}
}
