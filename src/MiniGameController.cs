using UnityEngine;
using System.Collections;

/// <summary>
/// Memory card game: flip two cards, and a matching pair is removed. m_Count counts down on each
/// miss.
/// </summary>
public class MiniGameController : MonoBehaviour
{
	public static MiniGameController sInstance;
	
	public ItemListParam m_ItemList;
	
	public CardManager m_Card;//カード
	public exSpriteFont m_Font;//親大臣に数えられるカウント数
	public exSpriteFont m_CardCountFont;//残りのカード数　初期は10枚
	int m_Count;//親大臣に数えられるカウント数
	/// <summary>
	/// Static, so MiniGameTouchController reads it without a reference. It gates all card input.
	/// </summary>
	public static bool m_StartFlag = false;//ゲームスタートフラグ
	CardManager m_OpenCard_1;//一枚目に開いたカード
	CardManager m_OpenCard_2;//二枚目に開いたカード
	int m_OpenCount;//開いたカード数
	public Transform m_CardBox;//カード10枚入っているオブジェクト
	public GameObject m_StartSprite;//ゲーム開始スプライト
	public GameObject m_Congratulation;//ゲームクリア
	public GameObject m_NotClear;//ゲームクリアならず・・・
	int m_CardCount;//平原に開かれずに残っているカードの数
	
	void Awake()
	{
		sInstance = this;
	}
	
	void Start ()
	{
		// Starts at 11 because SetCount decrements before displaying, so the first value shown is
		// 10 and the tenth miss reaches 0, which ends the game.
		m_Count = 11;
		SetCount();
		// The card total comes from m_CardBox's children and must be even for matched pairs to
		// reach zero.
		m_CardCount = m_CardBox.childCount;
		SetCardCount();
		m_StartSprite.SetActive(true);
		Debug.Log("Start!!!");
		// The coroutine is started by name, so renaming StartAnim breaks this without a compile
		// error.
		StartCoroutine("StartAnim");
	}
	
	void Update ()
	{
	
	}
	/// <summary>
	/// ゲームスタートの動作を設定します
	/// </summary>
	public void CountDownStart()
	{

	}
	/// <summary>
	/// カウント表示を設定します
	/// </summary>
	public void SetCount()
	{	
		m_Count--;
		m_Font.text = m_Count.ToString();
		if(m_Count == 0)GameFinish();
	}
	/// <summary>
	/// カードの残り枚数を表示をします
	/// </summary>
	public void SetCardCount()
	{
		m_CardCountFont.text = m_CardCount.ToString();
	}
	/// <summary>
	/// ゲーム失敗です・・・
	/// </summary>
	public void GameFinish()
	{
		m_StartFlag = false;
		m_NotClear.SetActive(true);
		Debug.Log("Finish!!!");
	}
	/// <summary>
	/// ゲームクリアです！！！
	/// </summary>
	public void GameClear()
	{
		m_Congratulation.SetActive(true);
	}
	/// <summary>
	/// カードを開く処理をします
	/// </summary>
	/// <param name="card">Card.</param>
	public void CardOpen(Transform card)
	{
		// A tap that hits no card, or the card already open, does not count.
		CardManager cardManager = card.GetComponent<CardManager>();
		if(cardManager == null || cardManager == m_OpenCard_1)return;
		m_OpenCount++;
		if(cardManager != null)
		{
			cardManager.CardOpen();
			if(m_OpenCount == 1)
			{
				m_OpenCard_1 = cardManager;
			}else if(m_OpenCount == 2)
			{
				m_OpenCard_2 = cardManager;
			}
		}
		if(m_OpenCount == 2)
		{
			// Input stays off during the 2-second reveal. TurnResult turns it back on unless the game
			// is over (board cleared or no count left).
			m_StartFlag = false;
			// Started by name, so ResstartGame must keep this exact spelling.
			StartCoroutine("ResstartGame");
		}
	}
	/// <summary>
	/// ゲームを３回行えない時に終了を宣言します
	/// </summary>
	public void TurnFinish()
	{
		
	}
	/// <summary>
	/// カードを開いた結果の判定を行い、処理をします
	/// </summary>
	public void TurnResult()
	{
		if(m_OpenCard_1.m_ItemKind == m_OpenCard_2.m_ItemKind)
		{
			Debug.Log("Success!!!");
			m_OpenCard_1.CardDestroy();
			m_OpenCard_2.CardDestroy();
			m_CardCount -= 2;
			SetCardCount();
		}else{
			Debug.Log("Failure!!!");
			m_OpenCard_1.CardClose();
			m_OpenCard_2.CardClose();
			SetCount();
		}
		// Reset so the next tap starts a new pair.
		m_OpenCount = 0;
		m_OpenCard_1 = null;
		m_OpenCard_2 = null;
		
		if(m_CardCount == 0)
		{
			// m_StartFlag stays false after a clear or a game over, which keeps input off.
			GameClear();
		}else if(m_Count > 0){
			m_StartFlag = true;
		}
		
	}
	/// <summary>
	/// ゲーム開始時のアニメーション
	/// </summary>
	/// <returns>The start.</returns>
	IEnumerator StartAnim()
	{
		yield return new WaitForSeconds(2.0f);
		m_StartSprite.SetActive(false);
		m_StartFlag = true;
	}
	/// <summary>
	/// 2枚目に開いたカードから2秒後に成立判定を行います
	/// </summary>
	/// <returns>The restart game.</returns>
	IEnumerator ResstartGame()
	{
		yield return new WaitForSeconds(2.0f);
		TurnResult();
	}

}
