/*
 * Routes characters through a gate prop one at a time. IsUsable refuses any caller while a route
 * is in use, then picks a random route and checks the character is within ENTRY_DISTANCE_LIMIT_SQR
 * of its turn-corrected entry point. On success it marks that route and builds a RoutineParam with
 * converted waypoints. Finish resets every route flag and closes the gate. GateOpen and GateClose
 * move the gate object between two serialized positions, mirrored on x when the prop is turned.
 */
using UnityEngine;
using System.Collections.Generic;

public class SchoolGate : DecopartsManager
{
    public GameObject m_gate;   //!< 門のオブジェクト

	[System.Serializable]
    public class ActionRoute
	{
		public Vector3 entryPoint;                //!< 入場座標
		/// <summary>
		/// Waypoints walked in list order between entry and exit, stored unturned and converted on
		/// each use in IsUsable.
		/// </summary>
		public List<Vector3> actionPoint;      //!< 経由座標
		public Vector3 exitPoint;                 //!< 退場座標
    }
    [SerializeField] private List<ActionRoute> actionRoute;

    [SerializeField] private Vector3 gateClosePosition;
    [SerializeField] private Vector3 gateOpenPosition;

    public enum ActionType {
        WALK,
        END,
    };

    public class RoutineParam {
        public int entryIndex;
        public Vector3 entryPoint;
        public List<Vector3> actionPoint;
        public Vector3 exitPoint;
    }

    /// <summary>
    /// Number of routes handed out; because IsUsable refuses while it is above zero and Finish sets
    /// it to zero, it holds 0 or 1.
    /// </summary>
    private int enteringCount;
    /// <summary>
    /// One flag per route, filled in Awake to match actionRoute.Count; IsBusyByEntryPoint indexes
    /// it directly, so indices must stay below that count.
    /// </summary>
    private List<bool> isEntry = new List<bool>();

    [SerializeField] private CharacterState changeState = CharacterState.Decoparts_SchoolGate;

    public override Vector3[] GetEntryPoints()
    {
        var entryPoints = new List<Vector3>();
        foreach (var route in actionRoute)
        {
            entryPoints.Add(route.entryPoint);
        }

        return RevisionTurn(entryPoints.ToArray());
    }

    public override bool IsBusy()
    {
        return enteringCount > 0;
    }
   
    public override bool IsAllBusy()
    {
        // True once the count reaches the number of routes, e.g. one route and one entrant.
        return enteringCount >= actionRoute.Count;
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        return isEntry[entryPointIndex];
    }
    
    public void Finish() {
		enteringCount = 0;
        for (int i = 0; i < actionRoute.Count; i++)
        {
            isEntry[i] = false;
            GateClose();
        }
    }

    /// <summary>
    /// The index argument is not read; this overload also clears every route.
    /// </summary>
    public void Finish(int index) {
        enteringCount = 0;
        for (int i = 0; i < actionRoute.Count; i++)
        {
            isEntry[i] = false;
        }
        GateClose();
    }

    protected override void Awake()
    {
        base.Awake();

        enteringCount = 0;
        for (int i = 0; i < actionRoute.Count; i++)
        {
            isEntry.Add(false);
        }

        GateClose();
    }

    protected override Param IsUsable(Character chara)
    {
        if (IsBusy())
        {
            return null;
        }
        
        Vector3 d = chara.transform.localPosition - transform.localPosition;

        int index = Random.Range(0, actionRoute.Count);
        // GetEntryPoints returns turn-corrected points in actionRoute order, so the same index
        // selects this route's entry.
        Vector3 entryPoint = GetEntryPoints()[index];
        List<Vector3> actionPoint = actionRoute[index].actionPoint;
        Vector3 exitPoint = RevisionTurn(actionRoute[index].exitPoint);

        if ((entryPoint - d).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
        {
            return null;
        }

        isEntry[index] = true;
        enteringCount++;

        RoutineParam param = new RoutineParam();
        param.entryIndex = index;
        param.entryPoint = entryPoint;

        List<Vector3> convertedActionPoint = new List<Vector3>();
        for (int i = 0; i < actionPoint.Count; i++)
        {
            convertedActionPoint.Add( RevisionTurn( actionPoint[i] ) );
        }
        param.actionPoint = convertedActionPoint;
        param.exitPoint = exitPoint;

        return CreateParam(changeState, param);
    }

    /// <summary>
    /// 再生中？
    /// </summary>
    public bool IsAnimating() {
        return GetComponent<Animation>().isPlaying;
    }

    /// <summary>
    /// 開ける
    /// </summary>
    public void GateOpen() {

        Vector3 position = gateOpenPosition;
        if(IsTurned()) {
            // A turned prop is mirrored horizontally, so the x position is negated, e.g. an open
            // position of (1.2, 0, 0) becomes (-1.2, 0, 0).
            position.x = position.x * -1f;
        }

        m_gate.SetlocalPosition(position);
    }

    /// <summary>
    /// 閉める
    /// </summary>
    public void GateClose() {

        Vector3 position = gateClosePosition;
        if(IsTurned()) {
            position.x = position.x * -1f;
        }

        m_gate.SetlocalPosition(position);
    }
}
