/*
 * Holds the settings for the Gachapin event character through one lazily created instance. It
 * answers whether an item is a Gachapin bonus decoration and picks a random sound effect for each
 * dialog moment. It also works out the visit timings. GetBonusDecoCount counts bonus decorations
 * that are held, boxed or placed. GetEnableSkipCount caps that count. GetByeByeTime and
 * GetClearTime then subtract SHORT_TIME per counted item from their defaults and clamp the result
 * to a floor. CanAppearEventCharacter needs only one required decoration placed on the map.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// ガチャピンイベントの設定を集約するクラスです。
/// How To Use:
/// <![CDATA[
/// GachapinSettings.I.xxx()
/// ]]>
/// </summary>
public class GachapinSettings {

	// ガチャピンイベント名
	private const string EVENT_NAME = "PKIDS";

	public const int MAX_VISITOR_COUNT = 1;	// ガチャピン来客数

	public const int ENABLE_LEVEL = 11;	// ガチャピンイベント実装レベル

	/// <summary>
	/// The skip count is capped at 12, while BonusDecoparts lists 14 items, so the cap can take
	/// effect.
	/// </summary>
	public const int MAX_SKIP_COUT = 12;	// さよならまで短縮できる上限回数

	/// <summary>
	/// This is the stay in seconds before the bye-bye (3900 s, which is 65 minutes), and each
	/// counted bonus decoration takes SHORT_TIME off it.
	/// </summary>
	public const int DEFAULT_REVISIT_TIME_BYEBYE = 3900;
	public const int DEFAULT_REVISIT_TIME_CLEAR = 3600;
	/// <summary>
	/// This is the floor for GetByeByeTime: with 12 skips, 3900 - 300 * 12 = 300, which lands
	/// exactly on this value.
	/// </summary>
	public const int MIN_REVISIT_TIME_BYEBYE = 5 * 60;
	/// <summary>
	/// This is the floor for GetClearTime: with 12 skips, 3600 - 3600 = 0, which Mathf.Max raises
	/// to 3.
	/// </summary>
	public const int MIN_REVISIT_TIME_CLEAR = 3;
	public const int SHORT_TIME = 5 * 60;

	public const float COIN_INCREASE_MAX_RATE = 1f;
	public const float COIN_INCREASE_MIN_RATE = 1f;

	private static GachapinSettings m_Instance = null;

	// ガチャピンデコリストです。
	private static readonly HashSet<ItemList> BonusDecoparts = new HashSet<ItemList>{
		ItemList.PKIDSSTAGE,
		ItemList.PKIDSSWING,
		ItemList.PKIDSFOUNTAIN,
		ItemList.PKIDSGACHAHOUSE,
		ItemList.PKIDSGACHASLIDE,
		ItemList.PKIDSGACHASTATUE,
		ItemList.PKIDSGACHADOLL,
		ItemList.PKIDSGACHATRAMPOLINE,
		ItemList.PKIDSGACHASOFA,
		ItemList.PKIDSCHALLENGE,
		ItemList.PKIDSGACHABALLOON,
		ItemList.PKIDSGACHATILE,
		ItemList.PKIDSGACHAFENCE,
		ItemList.PKIDSMUKKUCAR
	};

	// 登場条件デコリストです。
	private static readonly HashSet<ItemList> RequireDecoparts = new HashSet<ItemList>{
		ItemList.PKIDSFLAG
	};

	#region Instance
	
	/// <summary>
	/// インスタンスです。
	/// </summary>
	public static GachapinSettings I{
		// Each read goes through GetInstance, so the first access builds the object.
		get{ return GetInstance(); }
	}
	
	/// <summary>
	/// インスタンスを取得します。
	/// </summary>
	/// <returns>取得したインスタンス。</returns>
	private static GachapinSettings GetInstance(){
		if(m_Instance == null){
			m_Instance = new GachapinSettings();
		}
		return m_Instance;
	}
	#endregion Instance

	#region Singleton
	
	/// <summary>
	/// このインスタンスを初期化します。
	/// </summary>
	private GachapinSettings() {
		
	}

	#endregion Singleton

	// ガチャピンデコであるかどうかを判定します。
	public bool IsGachapinDecoparts(ItemList item )
	{
		// This scans the set for an equal value; any item outside BonusDecoparts, including NONE,
		// gives false.
		foreach (ItemList decoitem in BonusDecoparts) {
			if (decoitem == item) {
				return true;
			}
		}
		return false;
	}

	// ガチャピンイベント名を返します。
	public string GetEventName()
	{
		return EVENT_NAME;
	}
	
	// お客さん来店時のSEを取得します。
	public SoundManager.SE GetSEOpenOrderDialog()
	{
		// Random.value lies in [0, 1], so values below 0.5 pick the first clip, giving each clip
		// about half the chance.
		float probability = Random.value;

		if(probability < 0.5f){
			return SoundManager.SE.gachaname1;
		}else{
			return SoundManager.SE.gachaname2;
		}
	}


	// ご提供した後の挨拶
	public SoundManager.SE GetSEClearOrder()
	{
		float probability = Random.value;
		
		// Four equal bands of 0.25 choose among two thanks clips and two glad clips.
		if(probability < 0.25f){
			return SoundManager.SE.gachathanks1;
		}else if(probability < 0.5f){
			return SoundManager.SE.gachathanks2;
		}else if(probability < 0.75f){
			return SoundManager.SE.gachaglad1;
		}else{
			return SoundManager.SE.gachaglad2;
		}
	}
	// 時間切れ後の挨拶
	public SoundManager.SE GetSEByeByeOrder()
	{
		float probability = Random.value;
		
		if(probability < 0.5f){
			return SoundManager.SE.gachaseeya1;
		}else{
			return SoundManager.SE.gachaseeya2;
		}
	}

	// 時間短縮時のSE
	public SoundManager.SE GetSESkipTime()
	{
		float probability = Random.value;
		
		// Eight bands of 0.125 each give every skip clip about the same chance.
		if(probability < 0.125f){
			return SoundManager.SE.gachayahho1;
		}else if(probability < 0.25f){
			return SoundManager.SE.gachayahho2;
		}else if(probability < 0.375f){
			return SoundManager.SE.gachayeah1;
		}else if(probability < 0.5f){
			return SoundManager.SE.gachayeah2;
		}else if(probability < 0.625f){
			return SoundManager.SE.gachawai1;
		}else if(probability < 0.75f){
			return SoundManager.SE.gachawai2;
		}else if(probability < 0.875f){
			return SoundManager.SE.gachayatta1;
		}else{
			return SoundManager.SE.gachayatta2;
		}
	}
	
	// オーダーダイアログ内でタッチされた場合のSE
	public SoundManager.SE GetTapSEInOrderDialog()
	{
		float probability = Random.value;
		
		if(probability < 0.25f){
			return SoundManager.SE.gachanyanko1;
		}else if(probability < 0.5f){
			return SoundManager.SE.gachanyanko2;
		}else if(probability < 0.75f){
			return SoundManager.SE.gachanya1;
		}else{
			return SoundManager.SE.gachanya2;
		}
	}
	
	// オーダーダイアログ外でタッチされた場合のSE
	public SoundManager.SE GetTapSEOutOrderDialog()
	{
		float probability = Random.value;
		
		if(probability < 0.5f){
			return SoundManager.SE.gachabusy1;
		}else{
			return SoundManager.SE.gachabusy2;
		}
	}

	// 滞在して良い秒数の取得
	public int GetByeByeTime()
	{
		// デコで減らせる秒数はSHORT_TIME、ただし下限は最小訪問時間
		// MIN_REVISIT_TIME_BYEBEYは単純に最初に滞在していても最低限という時間
		return Mathf.Max (DEFAULT_REVISIT_TIME_BYEBYE - SHORT_TIME * GetEnableSkipCount(), MIN_REVISIT_TIME_BYEBYE);
	}
	
	// 滞在して良い秒数の取得
	public int GetClearTime()
	{
		// For example, 4 counted decorations give 3600 - 300 * 4 = 2400 seconds.
		return Mathf.Max (DEFAULT_REVISIT_TIME_CLEAR - SHORT_TIME * GetEnableSkipCount(), MIN_REVISIT_TIME_CLEAR);
	}
	
	// ボーナスの数値を取得
	public int GetEnableSkipCount()
	{
		// The count is clamped to MAX_SKIP_COUT, so at most 12 reductions of SHORT_TIME apply.
		return Mathf.Min(MAX_SKIP_COUT, GetBonusDecoCount());
	}
	
	// ボーナス数をカウントします。（所持＋設置済ならカウント）
	private int GetBonusDecoCount(){
		int count = 0;
		foreach (ItemList decoitem in BonusDecoparts) {
			// Each listed decoration adds at most one, whether it is held, in the box, placed, or
			// all three; the map check is reached only when both counts are zero.
			if(0 < PlayerController.GetItemCount(decoitem) ||
			   0 < PlayerController.GetCountInBox(decoitem) ||
			   MapController.sInstance.IsSetUp(decoitem)
			   ){
				count++;
			}
		}
		return count;
	}

	// イベントキャラクターがこの部屋に訪れるかどうか
	public bool CanAppearEventCharacter()
	{
		// One placed flag from RequireDecoparts is enough to allow an appearance.
		foreach (ItemList decoitem in RequireDecoparts) {
			if(MapController.sInstance.IsSetUp(decoitem)
			   ){
				return (true);
			}
		}
		return false;
	}

}
