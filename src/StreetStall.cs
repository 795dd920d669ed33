/*
 * Runs a street stall where each entry point is a slot held as a bit in used, typed as clerk or
 * customer by types. IsUsable claims the first free slot within range and builds a RoutineParam
 * with the slot's points, its index and, for a customer, the matching Food. Assign records the
 * slot's state so GetPartner can find the other slot's state. Finish frees the bit and the record
 * and resets Playing. SummonVisitor pulls nearby free cats into the visitor state, and the food
 * methods reset or show the food objects.
 */
using System;
using UnityEngine;

public class StreetStall : DecopartsManager
{
    #region Public
    public bool Playing { get; private set; }

    /// <summary>
    /// Pairs m_FoodObjects with m_DefaultPosition and m_DefaultRotation by index, so both default
    /// arrays need at least as many entries; rotations are Euler angles.
    /// </summary>
    public void ResetFoodParam()
    {
        for (int i = 0; i < m_FoodObjects.Length; ++i)
        {
            m_FoodObjects[i].transform.localPosition = RevisionTurn(m_DefaultPosition[i]);
            m_FoodObjects[i].transform.localRotation = Quaternion.Euler(m_DefaultRotation[i]);
        }
    }

    public void SetActiveFood(bool active)
    {
        for (int i = 0; i < m_FoodObjects.Length; ++i)
        {
            m_FoodObjects[i].SetActive(active);
        }
    }

    public override Vector3[] GetEntryPoints()
    { return RevisionTurn(entryPoints); }

    public override bool IsBusy()
    { return used != 0; }

    /// <summary>
    /// Exact match on all bits; for example 2 entry points need used == 3.
    /// </summary>
    public override bool IsAllBusy()
    { return used == ((1 << entryPoints.Length) - 1); }

    public override bool IsPlayingAnimation()
    { return IsAllBusy(); }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    { return ((1 << entryPointIndex) & used) != 0; }
    #endregion


    #region  Inspectorで設定出来る項目
    [SerializeField]
    public Vector3[] entryPoints;

    [SerializeField]
    public Vector3[] middlePoints;

    [SerializeField]
    public Vector3[] actionPoints;

    [SerializeField]
    private ActionType[] types;

    [SerializeField]
    private bool simultaneousUse = true;

    [SerializeField]
    public float waitActionInterval = 0.5f;

    [SerializeField]
    public float maxWaitTime = 10.0f;

    [SerializeField]
    public float winningRate = 0.5f;

    [SerializeField]
    public int minActionCount = 20;

    [SerializeField]
    public int maxActionCount = 30;
    #endregion
   

    #region Struct
    public enum ActionType
    { Clerk, Customer }


    [Serializable]
    public class Food
    {
        public Animation animation;
        public string AppearAnimName;
        public string VanishAnimName;
        public string[] EatAnimNames;
    }


    public class RoutineParam
    {
        public int characterIndex;
        public Vector3 entryPoint;
        public Vector3 middlePoint;
        public Vector3 actionPoint;
        public ActionType type;
        public Food food;
        public ObjectManager objManager;
        public float minEatInterval;
        public float maxEatInterval;
    }

    public class VisitorParam
    {
        public StreetStall m_Instance;
        public Vector3     m_Offset;
        public Vector3     m_ActionPoint;
        public Vector3     m_ExitPoint;
    }
    #endregion

 
    #region Inspector 出店の食事周りの項目
    [SerializeField]
    public Food[]       m_Foods;

    [SerializeField]
    public GameObject[] m_FoodObjects;

    [SerializeField]
    private float       m_MinEatInterval;

    [SerializeField]
    private float       m_MaxEatInterval;

    [SerializeField]
    private Vector3[]   m_DefaultPosition;

    [SerializeField]
    private Vector3[]   m_DefaultRotation;

    [SerializeField]
    private Vector3[]   m_VisitorPoints;
    [SerializeField]
    private Vector3[]   m_VisitorStartPoints;
    [SerializeField]
    private Vector3[]   m_VisitorExitPoints;
    #endregion

 
    #region プライベート変数達
    /// <summary>
    /// State of the character in each slot, indexed like entryPoints; Assign sets it, and Release
    /// and Finish clear it.
    /// </summary>
    private CharacterState_Decoparts_StreetStall[] charas;
    /// <summary>
    /// Bit i set means slot i is claimed; IsUsable sets it and Finish clears it.
    /// </summary>
    private int used;
    private Animation foodAnimation;
    private Vector3 foodDefaultPos;
    #endregion


    protected override void Awake()
    {
        base.Awake();

        // Sized to the entry point count so characterIndex can index it directly.
        charas = new CharacterState_Decoparts_StreetStall[entryPoints.Length];
        used = 0;
        Playing = false;
    }

    public void Assign(CharacterState_Decoparts_StreetStall chara, StreetStall.RoutineParam param)
    {
        charas[param.characterIndex] = chara;
    }

    public void Release(CharacterState_Decoparts_StreetStall chara, StreetStall.RoutineParam param)
    {
        int index = param.characterIndex;
        // Clears the slot only if this state still holds it, so a late release leaves a newer
        // occupant in place.
        if (charas[index] == chara)
        {
            charas[index] = null;
        }
    }

    public void Finish(StreetStall.RoutineParam param)
    {
        int index = param.characterIndex;
        // index & 31 keeps the shift within an int's 32 bits; for example index 1 clears the value
        // 2.
        used &= ~(1 << (index & 31));

        charas[index] = null;
        // Freeing any slot also sets Playing back to false.
        LeaveVisitor();
    }


    public CharacterState_Decoparts_StreetStall GetPartner(StreetStall.RoutineParam param)
    {
        int index = param.characterIndex;
        // 1 - index pairs slot 0 with slot 1 and back; the result is null while the other slot is
        // empty.
        return charas[1 - index];
    }

    public void SummonVisitor(Character player)
    {
        Playing = true;

        // Asks for as many free cats near the stall as there are visitor start points, leaving out
        // player; the loop runs over however many come back.
        var characters = CatController.GetNearFreeCat(transform.localPosition,
                                                      m_VisitorStartPoints.Length, 
                                                      new Character[]{ player }, false);
        // Shuffles the start points in place while the visitor and exit points keep their order,
        // so each call pairs a visitor point with a new start point.
        ArrayUtility_.Shuffle(m_VisitorStartPoints);
        for( int i = 0; i < characters.Length; ++i )
        {
            var param = new VisitorParam
            {
                m_Instance    = this,
                m_Offset      = RevisionTurn( m_VisitorStartPoints[i] ),
                m_ActionPoint = RevisionTurn( m_VisitorPoints[i] ),
                m_ExitPoint   = RevisionTurn( m_VisitorExitPoints[i] )
            };

            // Cats already in the stall state keep it; the others switch to the visitor state with
            // their points.
            if (characters[i].State != CharacterState.Decoparts_StreetStall)
            {
                characters[i].ChangeState(CharacterState.Decoparts_StreetStallVisitor, param );
            }
        }
    }

    public void LeaveVisitor()
    {
        Playing = false;
    }

    protected override Param IsUsable(Character chara)
    {

        // 相対位置を出して
        Vector3 charaPos = RevisionTurn((chara.transform.localPosition - transform.localPosition));

        for (int i = 0; i < entryPoints.Length; ++i)
        {
            // 1をi回シフトした数
            int bit = 0x01 << i;

            if ((bit & used) != 0)
            {
                continue;
            }

            // 入場場所に近いかどうか
            if ((entryPoints[i] - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }

            // Claims the slot before building the param; the first free slot in range wins.
            used |= bit;

            var param = new RoutineParam();

            // 付近になったら渡す用意
            param.entryPoint = TransformPoint(entryPoints[i]);
            // middlePoints and actionPoints are read with the slot index, so they need as many
            // entries as entryPoints.
            param.middlePoint = TransformPoint(this.middlePoints[i]);
            param.actionPoint = TransformPoint(actionPoints[i]);

            param.characterIndex = i;
            param.type = types[i];

            param.objManager = objManager;
            param.minEatInterval = m_MinEatInterval;
            param.maxEatInterval = m_MaxEatInterval;

            // Only customers get Food, taken from m_Foods by slot index; clerk params keep food
            // null.
            if (types[i] == ActionType.Customer)
            {
                param.food = m_Foods[i];
            }

            return CreateParam(CharacterState.Decoparts_StreetStall, param);
        }

        return null;
    }
}
