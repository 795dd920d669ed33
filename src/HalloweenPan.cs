/*
 * Assigns characters to the pan's entry points and gives each one a RoutineParam that says where
 * to enter, land and sit, and how long to act. Occupancy is a bitmask in used, with bit i set for
 * entry point i. IsUsable sets a bit when it claims a point, and Finish clears it with the same
 * flag, so the caller must pass back the useFlag it received. When simultaneousUse is false, any
 * set bit blocks every point. Finish also shows the rod object again.
 */
using UnityEngine;

public class HalloweenPan : DecopartsManager {
    [SerializeField]
    private bool simultaneousUse;
    [SerializeField]
    public Vector3[] entryPoints;
    [SerializeField]
    public Vector3[] landingPoints;
    [SerializeField]
    public Vector3[] sitPoints;
    [SerializeField]
    private float minActionTime = 5f;
    [SerializeField]
    private float maxActionTime = 10f;
    [SerializeField]
    private CharacterState changeState = CharacterState.Decoparts_HalloweenPan;

    /// <summary>
    /// Bit i marks entryPoints[i] as taken; zero means the pan is free.
    /// </summary>
    private int used;

    [SerializeField]
    public GameObject m_Rod;

    [SerializeField]
    public GameObject m_WoodBox;

    [SerializeField]
	private ParticleSystem[] dustParticle;

	public class RoutineParam {
        public Vector3 entryPoint;
        public Vector3 LandingPoint;
        public Vector3 actionPoint;

        /// <summary>
        /// Single bit 1 &lt;&lt; i naming the claimed point; Finish needs it to release that point.
        /// </summary>
        public int useFlag;
        public float minActionTime;
        public float maxActionTime;
    }

    public override Vector3[] GetEntryPoints() {
        return RevisionTurn(entryPoints);
    }

    public override bool IsBusy() {
        return used != 0;
    }

    public override bool IsAllBusy() {
		// With simultaneous use every point must be taken: for 3 entry points the full mask is (1
		// << 3) - 1 = 7.
		return !simultaneousUse && used != 0 || simultaneousUse && used == (1 << entryPoints.Length) - 1;
	}

	public override bool IsPlayingAnimation() {
		return !simultaneousUse ? this.IsBusy() : this.IsAllBusy();
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex) {
		if(simultaneousUse) {
			// Only this index's bit is checked; without simultaneous use any occupant makes every
			// index busy.
			return ((1 << entryPointIndex) & this.used) != 0;
		}
		return used != 0;
	}

	protected override void Awake() {
        base.Awake();
        used = 0;
    }

    public void Finish(int useFlag) {
        // Clears only the bits in useFlag, so the claims of other occupants stay intact.
        used &= ~useFlag;
        SetActiveRod(true);
    }

    protected override DecopartsManager.Param IsUsable(Character chara) {
        if (!simultaneousUse && used != 0) {
            return null;
        }

        var charaPos = chara.transform.localPosition - transform.localPosition;
        for (int i = 0; i < entryPoints.Length; i++) {
            var ent = RevisionTurn(entryPoints[i]);
            var pointFlag = 1 << i;

            if ((pointFlag & used) != 0) {
                continue;
            }
            // Skips points beyond the distance limit, comparing squared lengths so no square root
            // is taken.
            if ((ent - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
                continue;
            }

            // The bit is set before returning, so later calls skip this point until Finish clears
            // it.
            used |= pointFlag;
            var param = new RoutineParam();
            // landingPoints and sitPoints are read at the same index, so they must be at least as
            // long as entryPoints.
            param.entryPoint = RevisionTurn(entryPoints[i]);
            param.LandingPoint = RevisionTurn(landingPoints[i]);
            param.actionPoint = RevisionTurn(sitPoints[i]);
            param.useFlag = pointFlag;
            param.minActionTime = minActionTime;
            param.maxActionTime = maxActionTime;

            return CreateParam(changeState, param);
        }

        return null;
    }

    public void SetActiveRod(bool flag)
    {
        m_Rod.SetActive(flag);
    }

    public void SetActiveBox(bool flag)
    {
        m_WoodBox.SetActive(flag);
    }
}
