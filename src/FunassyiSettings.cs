/*
 * Supplies the event's constants, sound effect choices, revisit timing and weighted item lotteries
 * through a lazily created singleton. Its static properties return FunassyiParameterModel's server
 * values while that model's IsEnable is true, and otherwise fall back to fixed numbers or
 * FunassyiParameterBase lists. Each lottery expands its drop table into an index map on first use
 * and keeps it until ClearCache, which the parameter models call after changing values. Mole
 * appearance counts are kept per six-hour term of the local day through PrefsAccessor.
 */
using System.Collections.Generic;
using UnityEngine;

public class FunassyiSettings {
	const int EVENT_ID = 1;
	const string EVENT_NAME = "Funassy";
	public const int MAX_VISITOR_COUNT = 1;
	public const int ENABLE_LEVEL = 27;
	public const int MAX_SKIP_COUT = 12;

	public const int DEFAULT_REVISIT_TIME_BYEBYE = 3900;
	public const int DEFAULT_REVISIT_TIME_CLEAR = 3600;
	public const int MIN_REVISIT_TIME_BYEBYE = 300;
	public const int MIN_REVISIT_TIME_CLEAR = 3;
	public const int SHORT_TIME = 300;

	public const float COIN_INCREASE_MAX_RATE = 1.74f;
	public const float COIN_INCREASE_MIN_RATE = 1.74f;

	private static FunassyiSettings m_Instance = null;
	
	/// <summary>
	/// Each lottery table maps consecutive indexes from 0 to an (item, quantity) pair; null means
	/// it is rebuilt on the next draw.
	/// </summary>
	private Dictionary<int, Pair<ItemList, int>> m_CachePearTreeBearPearFunassyiLot;
	private Dictionary<int, Pair<ItemList, int>> m_CacheFunassyiMoleDropPearFunassyiLot;
	private Dictionary<int, Pair<ItemList, int>> m_CacheFunassyiBigMoleDropPearFunassyiLot;
	private Dictionary<int, Pair<ItemList, int>> m_CacheOrderPearFunassyiLot;

	/// <summary>
	/// Maps each minute of the day (0 to 1439) to its term string; GetTerm fills it once.
	/// </summary>
	private Dictionary<int, string> m_CacheTerm;
	
	private FunassyiSettings() {
	}
	
	public static FunassyiSettings I {
		get {
			return GetInstance();
		}
	}
	
	private static FunassyiSettings GetInstance() {
		if (m_Instance == null) {
			m_Instance = new FunassyiSettings();
		}
		return m_Instance;
	}

	public string GetEventName () {
		return EVENT_NAME;
	}
	
	public int GetEventID () {
		return EVENT_ID;
	}

	/// <summary>
	/// Random.value lies in [0, 1], so each of the four clips is chosen about a quarter of the
	/// time.
	/// </summary>
	public SoundManager.SE GetSEOpenOrderDialog () {
		float num = Random.value;
		if( num < 0.25f ) {
			return SoundManager.SE.Funassyi01;
		}
		else if( num < 0.5f ) {
			return SoundManager.SE.Funassyi07;
		}
		else if( num < 0.75f ) {
			return SoundManager.SE.Funassyi21;
		}
		else {
			return SoundManager.SE.Funassyi23;
		}
	}
	public SoundManager.SE GetSEClearOrder () {
		return SoundManager.SE.Funassyi16;
	}
	public SoundManager.SE GetSEByeByeOrder () {
		float num = Random.value;
		if (num < 0.5f) {
			return SoundManager.SE.Funassyi19;
		} else {
			return SoundManager.SE.Funassyi26;
		}
	}
	public SoundManager.SE GetSESkipTime () {
		return SoundManager.SE.Funassyi18;
	}
	public SoundManager.SE GetTapSEInOrderDialog () {
		float num = Random.value;
		if (num < 0.5f) {
			return SoundManager.SE.Funassyi01;
		} else {
			return SoundManager.SE.Funassyi09;
		}
	}
	public SoundManager.SE GetTapSEOutOrderDialog () {
		return SoundManager.SE.Funassyi20;
	}
	public SoundManager.SE GetSEJumping () {
		return SoundManager.SE.Funassyi02;
	}
	public SoundManager.SE GetSEHeadBanging1 () {
		return SoundManager.SE.Funassyi01;
	}
	public SoundManager.SE GetSEHeadBanging2 () {
		return SoundManager.SE.Funassyi03;
	}
	
	/// <summary>
	/// Each counted deco item cuts 300 seconds: with 4 the wait is 3900 - 1200 = 2700, and at the
	/// cap of 12 it reaches 300, which is also the floor.
	/// </summary>
	public int GetByeByeTime () {
		return Mathf.Max( DEFAULT_REVISIT_TIME_BYEBYE - SHORT_TIME * GetEnableSkipCount(), SHORT_TIME );
	}

	/// <summary>
	/// With 12 skips the subtraction gives 0, so the floor of 3 seconds applies; with 5 it is 3600
	/// - 1500 = 2100.
	/// </summary>
	public int GetClearTime () {
		return Mathf.Max( DEFAULT_REVISIT_TIME_CLEAR - SHORT_TIME * GetEnableSkipCount(), MIN_REVISIT_TIME_CLEAR );
	}

	/// <summary>
	/// Capped at 12 because GetPearDecoCount can reach the size of PearDecoparts, which is larger.
	/// </summary>
	public int GetEnableSkipCount () {
		return Mathf.Min( MAX_SKIP_COUT, GetPearDecoCount() );
	}

	/// <summary>
	/// Counts each deco item at most once, when it is in the inventory, in the box or set up on the
	/// map. MapController.sInstance must exist by the time this runs, since it is dereferenced
	/// whenever the first two checks fail.
	/// </summary>
	private int GetPearDecoCount () {
		int num = 0;
		foreach( ItemList item in PearDecoparts ) {
			if( 0 < PlayerController.GetItemCount( item ) || 0 < PlayerController.GetCountInBox( item ) || MapController.sInstance.IsSetUp( item ) ) {
				num = num + 1;
			}
		}
		return num;
	}

	/// <summary>
	/// The parameter models call this after they change values, so the next draw rebuilds from the
	/// current lists; the term table is cleared too and refilled on the next GetTerm.
	/// </summary>
	public void ClearCache () {
		m_CachePearTreeBearPearFunassyiLot = null;
		m_CacheFunassyiMoleDropPearFunassyiLot = null;
		m_CacheFunassyiBigMoleDropPearFunassyiLot = null;
		m_CacheOrderPearFunassyiLot = null;
		m_CacheTerm = null;
	}

	static readonly HashSet<ItemList> PearDecoparts = new HashSet<ItemList> () {
		ItemList.FUNASSYIHOUSE,
		ItemList.FUNASSYIDOME,
		ItemList.FUNASSYISTAGE,
		ItemList.FUNASSYIBALLOON,
		ItemList.FUNASSYIARCH,
		ItemList.FUNASSYIFOUNTAIN,
		ItemList.FUNASSYITABLE,
		ItemList.FUNASSYICHAIR,
		ItemList.FUNASSYITRAMPOLINE,
		ItemList.FUNASSYITRAMPOLINE2,
		ItemList.FUNASSYICUSHION,
		ItemList.FUNASSYIDOLL,
		ItemList.FUNASSYIPEAR2,
		ItemList.FUNASSYIPARTYTABLE,
		ItemList.FUNASSYICLUSH,
		ItemList.FUNASSYICOOL,
		ItemList.FUNASSYISTAND,
		ItemList.FUNASSYIFACECUSHION,
		ItemList.FUNASSYISHEET,
		ItemList.FUNASSYISWING,
		ItemList.FUNASSYIUMBRELLA };


#region Static Parameters of Funassy2014
	/// <summary>
	/// Each property in this region reads the server value only while
	/// FunassyiParameterModel.IsEnable is true. When the model is disabled, this rate returns 0 and
	/// the other properties return their fallback constants.
	/// </summary>
	public static float PEARTREE_BEAR_PEARFUNASSYI_RATE
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.PEARTREE_BEAR_PEARFUNASSYI_RATE;
			}
			return 0f;
		}
	}

	/// <summary>
	/// The list properties fall back to FunassyiParameterBase, so a lottery built while disabled
	/// uses those tables.
	/// </summary>
	public static List<DropPerItem> PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE;
			}
			return FunassyiParameterBase.PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE;
		}
	}

	public static float FUNASSYIMOLE_APPER_RATE
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.FUNASSYIMOLE_APPER_RATE;
			}
			return 0f;
		}
	}
	
	/// <summary>
	/// Term length in minutes: 360 splits the day into four terms, which GetTerm numbers 0 to 3.
	/// </summary>
	public static int FUNASSYIMOLE_TERM_OF_MIN
	{
		get {
			return 360;
		}
	}
	
	public static int MAX_FUNASSYIMOLE_COUNT
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.MAX_FUNASSYIMOLE_COUNT;
			}
			return 1;
		}
	}

	public static int MAX_FUNASSYIMOLE_COUNT_IN_TERM
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.MAX_FUNASSYIMOLE_COUNT_IN_TERM;
			}
			return 3;
		}
	}
	
	public static int FUNASSYIMOLE_REAPPER_TIME
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.FUNASSYIMOLE_REAPPER_TIME;
			}
			return 180;
		}
	}

	public static float FUNASSYIMOLE_DROP_PEARFUNASSYI_RATE
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.FUNASSYIMOLE_DROP_PEARFUNASSYI_RATE;
			}
			return 0.1f;
		}
	}
	
	public static List<DropPerItem> FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE;
			}
			return FunassyiParameterBase.FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE;
		}
	}
	
	public static float FUNASSYIBIGMOLE_APPER_RATE
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.FUNASSYIBIGMOLE_APPER_RATE;
			}
			return 0f;
		}
	}
	
	public static int FUNASSYIBIGMOLE_PEARFUNASSYI_RATIO
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.FUNASSYIBIGMOLE_PEARFUNASSYI_RATIO;
			}
			return 10;
		}
	}
	
	public static int FUNASSYIBIGMOLE_MAX_COUNT
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.FUNASSYIBIGMOLE_MAX_COUNT;
			}
			return 5;
		}
	}
	
	public static List<DropPerItem> FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE;
			}
			return FunassyiParameterBase.FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE;
		}
	}

	public static float ORDER_PEARFUNASSYI_RATE
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.ORDER_PEARFUNASSYI_RATE;
			}
			return 1f;
		}
	}

	public static List<DropPerItem> ORDER_PEARFUNASSYI_TYPE_RATE
	{ 
		get {
			if( FunassyiParameterModel.IsEnable ) {
				return FunassyiParameterModel.ORDER_PEARFUNASSYI_TYPE_RATE;
			}
			return FunassyiParameterBase.ORDER_PEARFUNASSYI_TYPE_RATE;
		}
	}
#endregion

	/// <summary>
	/// Each DropPerItem takes Per consecutive slots, and Random.Range with int bounds picks one of
	/// the Count slots uniformly, so the odds follow Per. With Per 3 for A and 1 for B, slots 0 to
	/// 2 are A and slot 3 is B, giving 75% and 25%. A Per of 0 or less adds no slots. An empty
	/// table makes Random.Range(0, 0) return 0, and that key is missing.
	/// </summary>
	public Pair<ItemList, int> LotPearTreeBearPearFunassyi()
	{
		if( m_CachePearTreeBearPearFunassyiLot == null ) {
			m_CachePearTreeBearPearFunassyiLot = new Dictionary<int, Pair<ItemList, int>>();
			int count = 0;
			foreach( DropPerItem dpi in PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE ) {
				for( int i=0; i<dpi.Per; i++ ) {
					m_CachePearTreeBearPearFunassyiLot.Add( count, new Pair<ItemList, int>( dpi.Item, dpi.Qua ) );
					count++;
				}
			}
		}
		return m_CachePearTreeBearPearFunassyiLot[ Random.Range( 0, m_CachePearTreeBearPearFunassyiLot.Count ) ];
	}
	
	/// <summary>
	/// Same slot scheme over the mole drop table.
	/// </summary>
	public Pair<ItemList, int> LotFunassyiMoleDropPearFunassyi()
	{
		if( m_CacheFunassyiMoleDropPearFunassyiLot == null ) {
			m_CacheFunassyiMoleDropPearFunassyiLot = new Dictionary<int, Pair<ItemList, int>>();
			int count = 0;
			foreach( DropPerItem dpi in FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE ) {
				for( int i=0; i<dpi.Per; i++ ) {
					m_CacheFunassyiMoleDropPearFunassyiLot.Add( count, new Pair<ItemList, int>( dpi.Item, dpi.Qua ) );
					count++;
				}
			}
		}
		return m_CacheFunassyiMoleDropPearFunassyiLot[ Random.Range( 0, m_CacheFunassyiMoleDropPearFunassyiLot.Count ) ];
	}

	/// <summary>
	/// Same slot scheme over the big mole drop table.
	/// </summary>
	public Pair<ItemList, int> LotFunassyiBigMoleDropPearFunassyi()
	{
		if( m_CacheFunassyiBigMoleDropPearFunassyiLot == null ) {
			m_CacheFunassyiBigMoleDropPearFunassyiLot = new Dictionary<int, Pair<ItemList, int>>();
			int count = 0;
			foreach( DropPerItem dpi in FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE ) {
				for( int i=0; i<dpi.Per; i++ ) {
					m_CacheFunassyiBigMoleDropPearFunassyiLot.Add( count, new Pair<ItemList, int>( dpi.Item, dpi.Qua ) );
					count++;
				}
			}
		}
		return m_CacheFunassyiBigMoleDropPearFunassyiLot[ Random.Range( 0, m_CacheFunassyiBigMoleDropPearFunassyiLot.Count ) ];
	}

	/// <summary>
	/// Same slot scheme over the order reward table.
	/// </summary>
	public Pair<ItemList, int> LotOrderPearFunassyi()
	{
		if( m_CacheOrderPearFunassyiLot == null ) {
			m_CacheOrderPearFunassyiLot = new Dictionary<int, Pair<ItemList, int>>();
			int count = 0;
			foreach( DropPerItem dpi in ORDER_PEARFUNASSYI_TYPE_RATE ) {
				for( int i=0; i<dpi.Per; i++ ) {
					m_CacheOrderPearFunassyiLot.Add( count, new Pair<ItemList, int>( dpi.Item, dpi.Qua ) );
					count++;
				}
			}
		}
		return m_CacheOrderPearFunassyiLot[ Random.Range( 0, m_CacheOrderPearFunassyiLot.Count ) ];
	}

	/// <summary>
	/// Maps the current local minute of the day to its term; at 13:45 the key is 825, and 825 / 360
	/// gives term "2" by integer division.
	/// </summary>
	private string GetTerm () {
		if(m_CacheTerm == null )
		{
			m_CacheTerm = new Dictionary<int, string>();
			for (int i = 0; i < 24; i++ ) {
				for (int j = 0; j < 60; j++ ) {
					int num = i * 60 + j;
					m_CacheTerm.Add(num, (num / FUNASSYIMOLE_TERM_OF_MIN).ToString());
				}
			}
		}

		int hour = int.Parse(System.DateTime.Now.ToString("HH"));
		int minute = int.Parse(System.DateTime.Now.ToString("mm"));
		return m_CacheTerm[ (hour * 60 + minute) ];
	}
	
	/// <summary>
	/// Local date as yyyyMMdd, prefixed to the term so the same term on another day counts as new.
	/// </summary>
	private string GetDate () {
		return System.DateTime.Now.ToString ("yyyyMMdd");
	}
	/// <summary>
	/// When the stored date and term differ from now, stores the current ones and resets the count
	/// to 0 first, so the result counts only the current term.
	/// </summary>
	public int GetFunassyiMoleDayCount () {
		string southTerm = GetDate () + GetTerm ();
		if (southTerm != PrefsAccessor.GetFunassyiMoleTerm ()) {
			PrefsAccessor.SetFunassyiMoleTerm (GetDate (), GetTerm ());
			PrefsAccessor.SetFunassyiMoleCount (0);
		}
		return PrefsAccessor.GetFunassyiMoleCount ();
	}
	/// <summary>
	/// Runs the same term rollover before writing, so the stored term always matches the count just
	/// saved.
	/// </summary>
	public void SetFunassyiMoleTermCount (int count) {
		string southTerm = GetDate () + GetTerm ();
		if (southTerm != PrefsAccessor.GetFunassyiMoleTerm ()) {
			PrefsAccessor.SetFunassyiMoleTerm (GetDate (), GetTerm ());
			PrefsAccessor.SetFunassyiMoleCount (0);
		}
		PrefsAccessor.SetFunassyiMoleCount (count);
	}
}
