/*
 * Spawns ambient animals on a one-second tick in Update, but only while the player level is above
 * 4 and not on a friend island: moles, crabs and event moles on the first map only, and
 * butterflies on any map. Moles, crabs and event moles each have a pool count that grows by one
 * per elapsed interval of game time up to a cap and falls through the Decrement methods. A spawn
 * happens only while the parent Transform holds fewer children than that count. Both mole kinds
 * share the occupied-cell lists, and the Delete methods free a cell again. Butterflies go above a
 * random flower bed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// アニマルのスポーン処理など
/// </summary>
public class AnimalController : MonoBehaviour
{
	public static AnimalController sInstance;

	public MoleAnimationManager m_Mole;
	/// <summary>
	/// Seconds per mole pool increment; crabs use m_CrabSpawnTime the same way.
	/// </summary>
	private float m_MoleSpawnTime = 60f;
	public MoleAnimationManager m_BigMole;
	private float m_BigMoleRate = 0.1f;
	public CrabAnimationManager m_Crab;
	public CrabAnimationManager m_BigCrab;
	private float m_CrabSpawnTime = 180f;
	private float m_BigCrabRate = 0.1f;
	public ButterflyAnimationManager m_Butterfly;
    public FunassyiMoleAnimationManager m_FunassyiMole;
    public FunassyiMoleAnimationManager m_BigFunassyiMole;
    public Transform m_BeachBg;
	public Transform m_GrassSeaBg;
	public Transform m_FlowerBedBox;
    public float m_ButterFlyLastSpawnTime;
    public float m_FunassyiMoleLastSpawnTime;
    private float m_DeltaTime;
	/// <summary>
	/// Moles allowed at once, compared with m_MoleBox.childCount; it starts at 0, grows in Update
	/// and shrinks through DecrementMoleCount.
	/// </summary>
	private int m_MolePoolCount;
    private int m_CrabPoolCount;
    private int m_FunassyiMolePoolCount;
    /// <summary> モグラ湧き数の加算タイマー </summary>
    private int m_MoleAddCount;
    /// <summary> カニ湧き数の加算タイマー </summary>
    private int m_CrabAddCount;
    /// <summary> フナッシーモグラ湧き数の加算タイマー </summary>
    private int m_FunassyiMoleAddCount;
    /// <summary> モグラ湧き数の最大値 </summary> 
    private int m_PoolLimit = 5;
	/// <summary>
	/// Cells held by moles: added on spawn and kept out of later spawns until DeleteMoleCoord
	/// removes them.
	/// </summary>
	private List<Vector2Int> m_MoleMapCoords = new List<Vector2Int>();
    /// <summary> フナッシーモグラの占有座標のリスト </summary>
    private List<Vector2Int> m_FunassyiMoleCoords = new List<Vector2Int>();
    public Transform m_MoleBox;
	public Transform m_CrabBox;
	public Transform m_ButterflyBox;
    public Transform m_FunassyiMoleBox;

	void Awake () {
		sInstance = this;
	}
	
	void Update () {
        if (PlayerController.GetLevel() > 4 && !FriendIslandController.In())
        {   //フレンド島には出ない
            m_DeltaTime += Time.deltaTime;

            // Spawn attempts run once per accumulated second, and resetting to 0 drops the
            // fraction past 1.
            if (m_DeltaTime > 1)
            {
                // Mole and crab each get an independent 10% chance per tick on the first map; the
                // spawn still does nothing when its pool count is met.
                if (UnityEngine.Random.value < 0.1f && PlayerController.I.IsFirstMap())
                    AppearMole();
                if (UnityEngine.Random.value < 0.1f && PlayerController.I.IsFirstMap())
                    AppearCrab();

                if (IsApperButterflyEnable())
                    this.AppearButterfly();
                if (IsApperFunassyiMoleEnable()
                    && PlayerController.I.IsFirstMap())
                    this.AppearFunassyiMole();
                m_DeltaTime = 0;
            }
            //一定時間経過で沸き数を加算
            if ((int)(Time.time / m_MoleSpawnTime) > m_MoleAddCount)
            {
                m_MoleAddCount++;
                if (m_MolePoolCount < m_PoolLimit)
                {
                    m_MolePoolCount++;
                }
            }

            if ((int)(Time.time / m_CrabSpawnTime) > m_CrabAddCount)
            {
                m_CrabAddCount++;
                if (m_CrabPoolCount < m_PoolLimit)
                {
                    m_CrabPoolCount++;
                }
            }

            // The event mole uses the same scheme, with its interval and cap taken from its
            // settings class.
            if ((int)(Time.time / FunassyiSettings.FUNASSYIMOLE_REAPPER_TIME) > m_FunassyiMoleAddCount)
            {
                m_FunassyiMoleAddCount++;
                if (m_FunassyiMolePoolCount < FunassyiSettings.MAX_FUNASSYIMOLE_COUNT)
                {
                    m_FunassyiMolePoolCount++;
                }
            }
        }
    }

	public void	AppearMole()
	{
		int childCount = m_MoleBox.childCount;
		if(childCount >= m_MolePoolCount)
			return;

		// At most one big mole: the roll, level 10 or more, and no child named BigMole(Clone) must
		// all hold, that name being how Unity names an instance of an object called BigMole.
		var m_BigMoleEnable = UnityEngine.Random.value < m_BigMoleRate && PlayerController.GetLevel() >= 10 && m_MoleBox.FindChild("BigMole(Clone)") == null;
		// Candidates are empty cells with y of -1 or more, minus cells held by either mole kind;
		// with none left, nothing spawns.
		var remindCoord = MapController.sInstance.GetEmptyCoords().Where(coord => coord.y >= -1).ToList().Except(m_MoleMapCoords).Except(m_FunassyiMoleCoords).ToList();
		if (remindCoord.Count > 0)
		{
			MoleAnimationManager mole = Instantiate(m_BigMoleEnable ? m_BigMole : m_Mole);
			mole.transform.parent = m_MoleBox;

			Vector2Int randomCoord = remindCoord[UnityEngine.Random.Range(0, remindCoord.Count)];
			m_MoleMapCoords.Add(randomCoord);
			Vector3 pos = MapController.sInstance.GetPositionByCoord(randomCoord);
			// z is set from the cell's y plus 0.1: a cell at (2, 1, 0) puts a small mole at (2,
			// 0.7, 1.1) and a big one at (2, 0.2, 1.1).
			mole.transform.localPosition = pos + new Vector3(0f, m_BigMoleEnable ? -0.8f : -0.3f, pos.y + 0.1f);
			mole.m_Coord = randomCoord;
		}
	}

    /// <summary>
    /// Checks run in order and any failure returns false: event active, box under the maximum,
    /// reappear time since the last-spawn field, day count under the term limit, then the random
    /// roll. That last-spawn field is public and not written in this class.
    /// </summary>
    private bool IsApperFunassyiMoleEnable()
    {
        //イベントが起動しているか
        if (!EventController.IsFunassyiPearEventEnable())
            return false;

        //モグラ最大数を超えているか
        if (FunassyiSettings.MAX_FUNASSYIMOLE_COUNT <= m_FunassyiMoleBox.childCount)
            return false;

        //沸き時間チェック
        if (Time.time - m_FunassyiMoleLastSpawnTime < FunassyiSettings.FUNASSYIMOLE_REAPPER_TIME)
            return false;

        //沸く数チェック
        if (FunassyiSettings.MAX_FUNASSYIMOLE_COUNT_IN_TERM <= FunassyiSettings.I.GetFunassyiMoleDayCount())
            return false;

        //ランダムチェック
        if (UnityEngine.Random.value < FunassyiSettings.FUNASSYIMOLE_APPER_RATE)
            return true;

        return false;
    }

    /// <summary>
    /// フナッシーモグラをスポーンする
    /// </summary>
    public void AppearFunassyiMole()
    {
        var childCount = this.m_FunassyiMoleBox.childCount;
        if (childCount >= m_FunassyiMolePoolCount)
            return;

        var isSpawnBigFunassyiMole = UnityEngine.Random.value < FunassyiSettings.FUNASSYIBIGMOLE_APPER_RATE
                                     && PlayerController.GetLevel() >= 10 
                                     && this.m_FunassyiMoleBox.FindChild("BigFunassyiMole(Clone)") == null;

        var emptyCoordList = MapController.sInstance.GetEmptyCoords().Where(coord => coord.y >= -1).ToList();
        var reminedCoord = emptyCoordList.Except(this.m_FunassyiMoleCoords).Except(this.m_MoleMapCoords).ToList();
        if (0 < reminedCoord.Count)
        {
            var funassyiMole = Instantiate(isSpawnBigFunassyiMole ? this.m_BigFunassyiMole : this.m_FunassyiMole);
            funassyiMole.transform.parent = this.m_FunassyiMoleBox;

            var randomCoord = reminedCoord[UnityEngine.Random.Range(0, reminedCoord.Count)];
            m_FunassyiMoleCoords.Add(randomCoord);
            var pos = MapController.sInstance.GetPositionByCoord(randomCoord);
            funassyiMole.transform.localPosition = pos + new Vector3(0f, isSpawnBigFunassyiMole ? -0.8f : -0.3f, pos.y + 0.1f);
            funassyiMole.m_Coord = randomCoord;
        }
    }

    /// <summary>
    /// フナッシーモグラの占有座標リストを削除する
    /// </summary>
    public void DeleteFunassyiMoleCoord(Vector2Int coord)
    {
        // Removes only the first equal entry, whereas DeleteMoleCoord removes every one.
        m_FunassyiMoleCoords.Remove(coord);
    }

	/// <summary>
	/// モグラの占有座標リストを削除する
	/// </summary>
	public void	DeleteMoleCoord( Vector2Int coord )
	{
		m_MoleMapCoords = m_MoleMapCoords.Where( c => c != coord ).ToList();
	}

	/// <summary>
	/// モグラ出現数を減らす
	/// </summary>
	public void DecrementMoleCount()
	{
		// Lowers the allowed count, which Update raises again by at most one per 60-second
		// interval.
		--m_MolePoolCount;
	}

    /// <summary>
    /// フナッシーモグラの出現数を減らす
    /// </summary>
    public void DecrementFunassyiMoleCount()
    {
        --this.m_FunassyiMolePoolCount;
    }

    /// <summary>
    /// Past the shared checks, a player with at most BUTTERFLY_APPER_SEED_COUNT seeds always gets a
    /// butterfly; other players depend on the random roll.
    /// </summary>
    private bool IsApperButterflyEnable()
    {
        //チュートリアルが終了しているかどうか
        if (!TutorialController.IsTutorialEnd("SearchSeed"))
            return false;

        //ちょうちょの最大数を超えているかどうか
        if (FlowerBedSettings.MAX_BUTTERFLY_COUNT <= m_ButterflyBox.childCount)
            return false;

        //沸いてからの時間が足りているかどうか
        if (Time.time - m_ButterFlyLastSpawnTime < FlowerBedSettings.BUTTERFLY_REAPPER_TIME)
            return false;

        //沸いていい日数に達しているかどうか
        if (FlowerBedSettings.MAX_BUTTERFLY_COUNT_IN_TERM <= FlowerBedSettingsUtil.I.GetButterflyDayCount())
            return false;

        //種の数が足りていないかどうか
        if (PlayerController.GetSeedCount() <= FlowerBedSettings.BUTTERFLY_APPER_SEED_COUNT)
            return true;

        //ランダムチェック
        if (UnityEngine.Random.value < FlowerBedSettings.BUTTERFLY_APPER_RATE)
            return true;

        return false;
    }

	/// <summary>
	/// Does nothing without flower beds; each child of m_FlowerBedBox needs an ObjectManager, since
	/// the butterfly starts 2.5 units above a randomly chosen one.
	/// </summary>
	private void AppearButterfly()
	{
		List<ObjectManager> objects = new List<ObjectManager>();
		foreach(Transform child in m_FlowerBedBox.transform)
		{
			objects.Add(child.GetComponent<ObjectManager>());
		}

		if(objects.Count == 0)
			return;

		ButterflyAnimationManager butterfly = Instantiate(m_Butterfly);
		butterfly.transform.parent = m_ButterflyBox;
		ObjectManager targetObject = objects[UnityEngine.Random.Range(0, objects.Count)];
		butterfly.transform.position = targetObject.transform.position + Vector3.up * 2.5f;
	}

    /// <summary>
    /// フレンド島にちょうちょをスポーンする
    /// </summary>
    /// <returns></returns>
    public ButterflyAnimationManager AppearButterflyInFriendIsland()
    {
        List<ObjectManager> objects = new List<ObjectManager>();
        foreach (Transform child in m_FlowerBedBox.transform)
        {
            objects.Add(child.GetComponent<ObjectManager>());
        }

        if (objects.Count == 0)
            return null;

        ButterflyAnimationManager butterfly = Instantiate(m_Butterfly);
        butterfly.transform.parent = m_ButterflyBox;
        ObjectManager targetObject = objects[UnityEngine.Random.Range(0, objects.Count)];
        butterfly.transform.position = targetObject.transform.position + Vector3.up * 2.5f;
        butterfly.SetMinMoveCount(int.MaxValue);//ずっと行動して欲しい
        return butterfly;
    }

	/// <summary>
	/// Places a butterfly above the given bed with no limit check; the bed needs an ObjectManager.
	/// </summary>
	public ButterflyAnimationManager AppearButterflyForTutorial(FlowerBedManager flowerbed)
	{
		var objTmp = flowerbed.GetComponent<ObjectManager>();

		ButterflyAnimationManager butterfly = Instantiate(m_Butterfly);
		butterfly.transform.parent = m_ButterflyBox;
		butterfly.transform.position = objTmp.transform.position + Vector3.up * 2.5f;
		butterfly.SetMinMoveCount(int.MaxValue);//チュートリアル用　ずっと行動して欲しい
		return butterfly;
	}

	public void AppearCrab()
	{
		int childCount = m_CrabBox.childCount;
		if(childCount >= m_CrabPoolCount)
			return;
		
		var isSpawnBigCrab = UnityEngine.Random.value < m_BigCrabRate && PlayerController.GetLevel() >= 10 && m_CrabBox.FindChild("BigCrab(Clone)") == null;
		CrabAnimationManager crab = Instantiate(isSpawnBigCrab ? m_BigCrab : m_Crab);
		crab.transform.parent = m_CrabBox;

		// Crabs take no map cell. They appear on the minimum row between three columns in from
		// each side, so a roll of 0.5 picks the midpoint. They are then shifted left by 6 (6.5 for
		// the big crab) and by -3 in y and z.
		MapController.MapRect mRect = MapController.sInstance.GetCurMapSize();
		Vector3 startPos = MapController.sInstance.GetPositionByCoord(new Vector2Int(mRect.minColumn + 3, mRect.minRow));
		Vector3 endPos = MapController.sInstance.GetPositionByCoord(new Vector2Int(mRect.maxColumn - 3, mRect.minRow));
		Vector3 pos = Vector3.Lerp(startPos, endPos, UnityEngine.Random.value) + new Vector3(isSpawnBigCrab ? -6.5f : -6f, -3f, -3f);
		crab.transform.localPosition = pos;
	}

	/// <summary>
	/// カニ出現数を減らす
	/// </summary>
	public void DecrementCrabCount()
	{
		--m_CrabPoolCount;
	}
}
