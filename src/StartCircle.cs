/*
 * Tracks which Fish are inside this circle's trigger collider. Entering fish are added to
 * nearFishList only while FishingController has no target fish; leaving fish are removed, and
 * disabling the object clears the set. ResetEnterList empties m_EnterList and returns the circle's
 * scaling and colour to their defaults.
 */
using UnityEngine;
using System.Collections.Generic;

public class StartCircle : MonoBehaviour
{
	public List<GameObject> m_EnterList;
	
	[SerializeField] private Color defaultColor;
	[SerializeField] private Color enterColor;

	private FishingCircle2 m_FishingCircle;

	[SerializeField] private float m_HitRate;
	[SerializeField] private float m_FeintRate;

	private const float m_WaitTime = 3.0f;

	HashSet<Fish> nearFishList = new HashSet<Fish>();

	private void Start()
	{
		// Expects a FishingCircle2 on the parent object.
		m_FishingCircle = transform.parent.GetComponent<FishingCircle2>();
	}

	private void OnDisable()
	{
		UnregisterFish();
	}

	/// <summary>
	/// 近くにいる魚の登録を解除
	/// </summary>
	public void UnregisterFish()
	{
		nearFishList.Clear();
	}

	/// <summary>
	/// 判定に入った時
	/// </summary>
	/// <param name="hitObj">入ったオブジェクト</param>
	private void OnTriggerEnter(Collider hitObj)
	{
		Fish fish = hitObj.GetComponent<Fish>();
		
		if( fish != null )
		{
			_EnterFish( fish );
		}
	}
	
	private void _EnterFish( Fish fish )
	{
		if( FishingController.m_TargetFish != null )
		{
			return;
		}
		
		// nearFishList is a HashSet, so a fish that enters twice is kept only once.
		nearFishList.Add( fish );
	}
	private void _ExitFish( Fish fish )
	{
		if( nearFishList.Contains( fish ) )
		{
			nearFishList.Remove( fish );
		}
	}
	
	/// <summary>
	/// 判定から出た時
	/// </summary>
	/// <param name="hitObj">出たオブジェクト</param>
	private void OnTriggerExit(Collider hitObj)
	{
		Fish fish = hitObj.GetComponent<Fish>();
		
		if( fish != null )
		{
			_ExitFish( fish );
		}
	}

	public void ResetEnterList()
	{
		m_EnterList.Clear();
		// Needs CircleFadeout and exSprite components on this object.
		GetComponent<CircleFadeout>().SetScaling(false, 1f);
		GetComponent<exSprite>().color = defaultColor;
	}

	private void RefleshEnterList()
	{
		m_EnterList.RemoveAll(fish => { return fish == null; });
	}
}
