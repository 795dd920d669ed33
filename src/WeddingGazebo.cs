/*
 * Gazebo where a character either sits or dives at a point belonging to its entry index, with the
 * bitmask used recording claimed entries. When simultaneousUse is false, any set bit makes the
 * whole gazebo busy. IsUsable chooses sit or dive from which points are configured and from
 * diveParsent, then fills RoutineParam from the per-index timing arrays. CountUpSitCount raises
 * sitCount and Finish lowers it. While sitCount is at least the number of entry points, a
 * coroutine keeps replaying heart animation 0.
 */
using System.Collections;
using UnityEngine;

public class WeddingGazebo : DecopartsManager
{
	public enum ActionType
	{
		Sit,
		Dive
	}

	public class RoutineParam
	{
		public Vector3 entryPoint;

		public Vector3 actionPoint;

		public ActionType actionType;

		public float actionTime;

		public float situpTime;

		public float actionStartTiming;

		public float action2StartTiming;

		public float diveJumpHeight;

		public Vector3 diveLandingOffset;

		public int useFlag;

		public float minSitTime;

		public float maxSitTime;
	}

	[SerializeField]
	private bool simultaneousUse;

	[SerializeField]
	public Vector3[] entryPoints;

	[SerializeField]
	public Vector3[] sitPoints;

	[SerializeField]
	private float minSitTime = 5f;

	[SerializeField]
	private float maxSitTime = 10f;

	[SerializeField]
	private float[] sitTimes;

	[SerializeField]
	private float[] sitStartTimings;

	[SerializeField]
	public Vector3[] divePoints;

	[SerializeField]
	private float diveParsent;

	[SerializeField]
	private float[] diveTimes;

	[SerializeField]
	private float[] diveStartTimings;

	[SerializeField]
	private float[] diveJumpHeight;

	[SerializeField]
	private float[] diveAnimeSwitchTimings;

	[SerializeField]
	private float[] diveSitupTimes;

	[SerializeField]
	private Vector3[] diveLandingOffset;

	private int used;

	[SerializeField]
	private ParticleSystem dustParticle;

	[SerializeField]
	private Animation[] heartAnimes;

	private int sitCount;

	private bool isCoroutine;

	[SerializeField]
	private CharacterState changeState = CharacterState.Decoparts_WeddingGazebo;

	public void EmmitDustParticle()
	{
		if (dustParticle != null)
		{
			dustParticle.Play();
		}
	}

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoints);
	}

	public override bool IsBusy()
	{
		return used != 0;
	}

	public override bool IsAllBusy()
	{
		// Single-use mode is full as soon as any bit is set. Simultaneous mode needs every bit:
		// with 3 entries, used must equal 7.
		return (!simultaneousUse && used != 0) || (simultaneousUse && used == (1 << entryPoints.Length) - 1);
	}

	public override bool IsPlayingAnimation()
	{
		return (!simultaneousUse) ? IsBusy() : IsAllBusy();
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (!simultaneousUse) ? (used != 0) : ((1 << entryPointIndex & used) != 0);
	}

	protected override void Awake()
	{
		base.Awake();
		used = 0;
	}

	public void Finish(int useFlag)
	{
		used &= ~useFlag;
		// Lowers the count raised by CountUpSitCount. Dropping below the entry count ends the
		// _PopHeart loop.
		sitCount--;
	}

	protected override Param IsUsable(Character chara)
	{
		// In single-use mode one occupant blocks every other entry.
		if (!simultaneousUse && used != 0)
		{
			return null;
		}
		Vector3 vector = chara.transform.localPosition - base.transform.localPosition;
		for (int i = 0; i < entryPoints.Length; i++)
		{
			Vector3 vector2 = RevisionTurn(entryPoints[i]);
			int num = 1 << i;
			if ((used & num) == 0 && !((vector2 - vector).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR))
			{
				// Claims the entry before building the parameters, so later calls skip it until
				// Finish receives this flag.
				used |= num;
				RoutineParam routineParam = new RoutineParam();
				bool flag = true;
				// A zero vector, or an index past the array's end, means that action is not
				// available at this entry.
				bool flag2 = i < sitPoints.Length && sitPoints[i] != Vector3.zero;
				bool flag3 = i < divePoints.Length && divePoints[i] != Vector3.zero;
				if (flag2 && flag3)
				{
					// When both actions are available, sitting is chosen when Random.value >=
					// diveParsent. For example, a diveParsent of 0.3 gives a dive about 30% of the
					// time.
					flag = Random.value >= diveParsent;
				}
				else
				{
					// When only one action is configured, that one is used. When neither is
					// configured, the dive branch runs.
					flag = flag2;
				}
				if (flag)
				{
					routineParam.actionStartTiming = sitStartTimings[i];
					routineParam.actionTime = sitTimes[i];
					// For sitting, the stand-up time reuses the sit time.
					routineParam.situpTime = sitTimes[i];
					routineParam.actionPoint = RevisionTurn(sitPoints[i]);
					routineParam.entryPoint = vector2;
					routineParam.actionType = ActionType.Sit;
				}
				else
				{
					routineParam.actionStartTiming = diveStartTimings[i];
					routineParam.actionTime = diveTimes[i];
					routineParam.actionPoint = RevisionTurn(divePoints[i]);
					routineParam.situpTime = diveSitupTimes[i];
					routineParam.action2StartTiming = diveAnimeSwitchTimings[i];
					routineParam.diveJumpHeight = diveJumpHeight[i];
					routineParam.diveLandingOffset = diveLandingOffset[i];
					routineParam.entryPoint = vector2;
					routineParam.actionType = ActionType.Dive;
				}
				routineParam.useFlag = num;
				routineParam.minSitTime = minSitTime;
				routineParam.maxSitTime = maxSitTime;
				return CreateParam(changeState, routineParam);
			}
		}
		return null;
	}

	public void RequestHeartAnimation(int index)
	{
		if (heartAnimes[index].isPlaying)
		{
			heartAnimes[index].Stop();
		}
		heartAnimes[index].Play();
	}

	public void CountUpSitCount()
	{
		sitCount++;
		if (sitCount >= entryPoints.Length)
		{
			// Starts the heart loop once the count reaches the number of entry points.
			StartCoroutine(_PopHeart());
		}
	}

	private IEnumerator _PopHeart()
	{
		float diffTime = 0f;
		// Replays heart 0 once per length of its clip, with the first replay one clip length after
		// the start, until sitCount falls below the entry count.
		float waitTime = heartAnimes[0].clip.length;

        while (sitCount >= entryPoints.Length)
        {
            diffTime += Time.deltaTime;

            if (diffTime >= waitTime)
            {
                diffTime = 0f;
                RequestHeartAnimation(0);
            }
            yield return null;
        }
    }
}
