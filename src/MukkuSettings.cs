/*
 * Holds the settings for the Mukku event character through one lazily created instance, with the
 * same shape and numbers as the Gachapin settings. Bonus decoration checks, random sound choices
 * and visit timings all live here. Timing follows a fixed chain: GetBonusDecoCount counts bonus
 * decorations that are held, boxed or placed. GetEnableSkipCount caps that count at MAX_SKIP_COUT.
 * GetByeByeTime and GetClearTime subtract SHORT_TIME per counted item and clamp to their floors.
 * An appearance only needs a required decoration placed on the map.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// ムックイベントの設定を集約するクラスです。
/// How To Use:
/// <![CDATA[
/// MukkuSettings.I.xxx()
/// ]]>
/// </summary>
public class MukkuSettings {

	// ムックイベント名
	private const string EVENT_NAME = "PKIDS";

	public const int MAX_VISITOR_COUNT = 1;	// ムック来客数

	public const int ENABLE_LEVEL = 11;	// ムックイベント実装レベル

	/// <summary>
	/// There are 14 bonus decorations, so this cap of 12 can cut the count short.
	/// </summary>
	public const int MAX_SKIP_COUT = 12;	// さよならまで短縮できる上限回数

	/// <summary>
	/// This is the stay in seconds before the bye-bye; each counted decoration removes 300 s from
	/// it.
	/// </summary>
	public const int DEFAULT_REVISIT_TIME_BYEBYE = 3900;
	public const int DEFAULT_REVISIT_TIME_CLEAR = 3600;
	/// <summary>
	/// With 12 counted decorations, 3900 - 3600 = 300, exactly this floor.
	/// </summary>
	public const int MIN_REVISIT_TIME_BYEBYE = 5 * 60;
	/// <summary>
	/// The clear time reaches 0 with 12 counted decorations and is raised to this 3-second floor.
	/// </summary>
	public const int MIN_REVISIT_TIME_CLEAR = 3;
	public const int SHORT_TIME = 5 * 60;

	public const float COIN_INCREASE_MAX_RATE = 1f;
	public const float COIN_INCREASE_MIN_RATE = 1f;

	private static MukkuSettings m_Instance = null;

	// ムックデコリストです。
	private static readonly HashSet<ItemList> BonusDecoparts = new HashSet<ItemList>{
		ItemList.PKIDSSTAGE,
		ItemList.PKIDSSWING,
		ItemList.PKIDSFOUNTAIN,
		ItemList.PKIDSMUKKUHOUSE,
		ItemList.PKIDSMUKKUSLIDE,
		ItemList.PKIDSMUKKUSTATUE,
		ItemList.PKIDSMUKKUDOLL,
		ItemList.PKIDSMUKKUTRAMPOLINE,
		ItemList.PKIDSMUKKUSOFA,
		ItemList.PKIDSMUKKUCAR,
		ItemList.PKIDSMUKKUWINDMILL,
		ItemList.PKIDSMUKKUBALLOON,
		ItemList.PKIDSMUKKUTILE,
		ItemList.PKIDSMUKKUFENCE
	};

	// 登場条件デコリストです。
	private static readonly HashSet<ItemList> RequireDecoparts = new HashSet<ItemList>{
		ItemList.PKIDSFLAG
	};

	#region Instance
	
	/// <summary>
	/// インスタンスです。
	/// </summary>
	public static MukkuSettings I{
		get{ return GetInstance(); }
	}
	
	/// <summary>
	/// インスタンスを取得します。
	/// </summary>
	/// <returns>取得したインスタンス。</returns>
	private static MukkuSettings GetInstance(){
		if(m_Instance == null){
			m_Instance = new MukkuSettings();
		}
		return m_Instance;
	}
	#endregion Instance

	#region Singleton
	
	/// <summary>
	/// このインスタンスを初期化します。
	/// </summary>
	private MukkuSettings() {
		
	}

	#endregion Singleton

	// ムックデコであるかどうかを判定します。
	public bool IsMukkuDecoparts(ItemList item )
	{
		// This returns true on the first equal entry and false for any item outside
		// BonusDecoparts.
		foreach (ItemList decoitem in BonusDecoparts) {
			if (decoitem == item) {
				return true;
			}
		}
		return false;
	}

	// ムックイベント名を返します。
	public string GetEventName()
	{
		return EVENT_NAME;
	}
	
	// お客さん来店時のSEを取得します。
	public SoundManager.SE GetSEOpenOrderDialog()
	{
		// Values below 0.5 choose the first greeting clip, so each clip is picked about half the
		// time.
		float probability = Random.value;

		if(probability < 0.5f){
			return SoundManager.SE.mukuname1;
		}else{
			return SoundManager.SE.mukuname2;
		}
	}


	// ご提供した後の挨拶
	public SoundManager.SE GetSEClearOrder()
	{
		float probability = Random.value;
		
		// Four 0.25-wide bands choose among the thanks and glad clips.
		if(probability < 0.25f){
			return SoundManager.SE.mukuthanks1;
		}else if(probability < 0.5f){
			return SoundManager.SE.mukuthanks2;
		}else if(probability < 0.75f){
			return SoundManager.SE.mukuglad1;
		}else{
			return SoundManager.SE.mukuglad2;
		}
	}
	// 時間切れ後の挨拶
	public SoundManager.SE GetSEByeByeOrder()
	{
		float probability = Random.value;
		
		if(probability < 0.5f){
			return SoundManager.SE.mukusad1;
		}else{
			return SoundManager.SE.mukusad2;
		}
	}

	// 時間短縮時のSE
	public SoundManager.SE GetSESkipTime()
	{
		float probability = Random.value;
		
		// Eight 0.125-wide bands give each of the eight clips about the same odds.
		if(probability < 0.125f){
			return SoundManager.SE.mukufantastic1;
		}else if(probability < 0.25f){
			return SoundManager.SE.mukufantastic2;
		}else if(probability < 0.375f){
			return SoundManager.SE.mukuwai1;
		}else if(probability < 0.5f){
			return SoundManager.SE.mukuwai2;
		}else if(probability < 0.625f){
			return SoundManager.SE.mukuyatta1;
		}else if(probability < 0.75f){
			return SoundManager.SE.mukuyatta2;
		}else if(probability < 0.875f){
			return SoundManager.SE.mukuyeah1;
		}else{
			return SoundManager.SE.mukuyeah2;
		}
	}
	
	// オーダーダイアログ内でタッチされた場合のSE
	public SoundManager.SE GetTapSEInOrderDialog()
	{
		float probability = Random.value;
		
		if(probability < 0.25f){
			return SoundManager.SE.mukunyanko1;
		}else if(probability < 0.5f){
			return SoundManager.SE.mukunyanko2;
		}else if(probability < 0.75f){
			return SoundManager.SE.mukunya1;
		}else{
			return SoundManager.SE.mukunya2;
		}
	}
	
	// オーダーダイアログ外でタッチされた場合のSE
	public SoundManager.SE GetTapSEOutOrderDialog()
	{
		float probability = Random.value;
		
		if(probability < 0.5f){
			return SoundManager.SE.mukubusy1;
		}else{
			return SoundManager.SE.mukubusy2;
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
		// For example, 2 counted decorations give 3600 - 600 = 3000 seconds.
		return Mathf.Max (DEFAULT_REVISIT_TIME_CLEAR - SHORT_TIME * GetEnableSkipCount(), MIN_REVISIT_TIME_CLEAR);
	}
	
	// ボーナスの数値を取得
	public int GetEnableSkipCount()
	{
		// The capped count feeds both GetByeByeTime and GetClearTime.
		return Mathf.Min (MAX_SKIP_COUT, GetBonusDecoCount());
	}

	// ボーナス数をカウントします。（所持＋設置済ならカウント）
	private int GetBonusDecoCount(){
		int count = 0;
		foreach (ItemList decoitem in BonusDecoparts) {
			// A decoration counts once if any of the three conditions holds; MapController is
			// queried only when both player counts are zero.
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
		// The first placed required decoration allows the Mukku character to visit.
		foreach (ItemList decoitem in RequireDecoparts) {
			if(MapController.sInstance.IsSetUp(decoitem)
			   ){
				return (true);
			}
		}
		return false;
	}

}
