/*
 * Moves a toy along a list of route points, either step by step under the workshop's control or in
 * a repeating loop. Move starts _Move, which lerps to one detail per call and chains itself to the
 * next until it reaches a wait point or a stop. ToyAutoMove starts _AutoMove, which walks every
 * detail in turn while CanMove holds. The Wood, Red and Yellow flags choose which child sprite is
 * shown, and each colour change hides all children first. Both movement paths read Parent and
 * TurnPoint, which _SetTurnPoint fills before every start.
 */
using UnityEngine;
using System.Collections;
using System;

public class ToyWorkShop_Toy : MonoBehaviour
{

	[Serializable]
	public class ToyDetail
	{
		public ToyDirection Direction;
		public Vector3 Point;
		public Vector3 TurnPoint;
		public GameObject YellowSprite;
		public GameObject RedSprite;
		public bool Wait;
		public bool Fade;
		public bool Reset;
		public float Speed;
		public int CharacterIndex;
		public bool FlipH;
	}
	public enum ToyDirection : byte
    {
		NONE,
		TOP,
		TOP_RIGHT,
		RIGHT,
		BOTTOM_RIGHT,
		BOTTOM,
		BOTTOM_LEFT,
		LEFT,
		TOP_LEFT,
	}

	public ToyWorkShop Parent;

	public enum ToyState
    {
		MOVE,
		STOP,
	}

	public ToyState State;

	public Vector3 StartPoint;

	public float DefaultSpeed = 2f;
	public float WaitTime;

	public GameObject WoodChild;
	public ToyDetail[] Details;

	public bool Yellow;
	public bool Red;

	public bool Die;

	public int Index;
	public int CircleCount;

	public bool Wood = true;
	public bool HasCharacterIndex;

	public bool AutoMove;

	public bool CanMove;

	private Coroutine autoMoveRoutine;

	void Awake()
    {
		this.transform.localPosition = StartPoint;
    }
	/// <summary>
	/// A non-auto toy starts with the wood look at index 0; an auto toy starts looping at once.
	/// </summary>
	void Start()
	{
		if (!AutoMove)
		{
			ResetToy();
		}
		else
		{
			ToyAutoMove();
		}
	}

	public void Move()
	{
		_SetTurnPoint();
		State = ToyState.MOVE;
		StartCoroutine(_Move());
	}

	/// <summary>
	/// Stops any earlier loop first so only one _AutoMove runs per toy.
	/// </summary>
	public void ToyAutoMove()
	{
		_SetTurnPoint();
		State = ToyState.MOVE;
		if (autoMoveRoutine != null)
		{
			StopCoroutine(autoMoveRoutine);
		}
		CanMove = true;
		autoMoveRoutine = StartCoroutine(_AutoMove());
	}


	/// <summary>
	/// Takes the workshop from the parent transform and mirrors each point in x for the turned
	/// layout, e.g. (2,1,0) gives (-2,1,0).
	/// </summary>
	void _SetTurnPoint()
	{
		Parent = this.transform.parent.GetComponent<ToyWorkShop>();

		foreach (var detail in Details)
		{
			var turnpoint = detail.Point;
			turnpoint.x *= -1;
			detail.TurnPoint = turnpoint;
		}
	}

	/// <summary>
	/// Sets CanMove back every frame while moving, so the false set by Stop lasts only while the
	/// state stays STOP.
	/// </summary>
	void Update()
	{
		//AutoMove
		if (State == ToyState.MOVE)
		{
			CanMove = true;
		}
	}

	/// <summary>
	/// Fades the currently shown child sprite over DefaultSpeed seconds, then stops the toy or
	/// restarts its loop; with no active child nothing happens.
	/// </summary>
	public IEnumerator AutoToyFade(bool pVisible)
	{
		//Fade中にStateChangeするからここでフェードを見る
		exSprite sp = GetCurrentChildSprite();
		if (sp != null)
		{
			for (float t = 0; t < DefaultSpeed; t += Time.deltaTime)
			{
				if (pVisible)
				{
					sp.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, t / DefaultSpeed);
					yield return null;
				}
				else
				{
					sp.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), t / DefaultSpeed);
					yield return null;
				}
				sp.enabled = pVisible;
				yield return null;
			}
			if (!pVisible)
			{
				Stop();
			}
			else
			{
				ToyAutoMove();
			}
			yield return null;
		}
	}

	public IEnumerator Fade(exSprite sprite, bool pVisible)
	{
		for (float _t = 0; _t < DefaultSpeed; _t += Time.deltaTime)
		{
			if (pVisible)
			{
				sprite.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, _t / DefaultSpeed);
				sprite.enabled = true;
			}
			else
			{
				sprite.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), _t / DefaultSpeed);
			}
			// Fading out sets the sprite enabled, so in both directions it stays enabled and only
			// its alpha changes.
			if (!pVisible)
			{
				sprite.enabled = !pVisible;
			}
			yield return null;
		}
		yield return null;
	}

	private IEnumerator _AutoMove()
	{
		Vector3 fromP, toP;
		while (CanMove)
		{
			yield return null;
			// One pass visits every detail in order; a STOP state ends the pass, and the outer
			// loop starts the next pass after a frame while CanMove holds.
			for (int i = 0; i < Details.Length; i++)
			{
				if (AutoMove)
				{
					SetColorYellow(Details, i);
				}

				if (this.gameObject == null || State == ToyState.STOP)
				{
					break;
				}

				Index = i;
				fromP = this.gameObject.transform.localPosition;
				toP = !Parent.IsTurned() ? Details[i].Point : Details[i].TurnPoint;
				var sp = GetCurrentChildSprite();

				float t = 0f;
				while (t < DefaultSpeed)
				{
					t += Time.deltaTime;
					// On a fade detail the alpha drops from full; a sprite already at zero alpha
					// is set back to white.
					if (Details[i].Fade && sp != null)
					{
						if (sp.color.a != 0f)
						{
							sp.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), t / DefaultSpeed);
						}
						else
						{
							sp.color = Color.white;
						}
					}
					this.gameObject.transform.localPosition = Vector3.Lerp(fromP, toP, t / DefaultSpeed);
					yield return null;
				}
				
				// Flips only when entering a FlipH detail from a non-FlipH one, and only in the
				// unturned layout.
				if (Details[i].FlipH
					&& (!Parent.IsTurned())
					&& i > 0
					&& Details[i - 1] != null
					&& !Details[i - 1].FlipH)
				{
					if (sp!=null)
					{
						sp.HFlip();
					}
					yield return null;
				}
				if (Details[i].Reset && AutoMove)
				{
					CircleCount++;
				}
			}
		}
	}

	private IEnumerator _Move()
	{
		// Wraps past the last detail back to 0, so after Index++ on the last detail the next call
		// starts over.
		if (Index > Details.Length-1)
		{
			Index = 0;
		}

		Vector3 fromP = this.gameObject.transform.localPosition;
		Vector3 toP = !Parent.IsTurned() ? Details[Index].Point : Details[Index].TurnPoint;

		exSprite sp = GetCurrentChildSprite();

		float t = 0f;
		while (t < DefaultSpeed)
		{
			t += Time.deltaTime;
			if (Details[Index].Fade && sp != null)
			{
				if (sp.color.a != 0f)
				{
					sp.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), t / DefaultSpeed);
				}
				else
				{
					sp.color = Color.white;
				}
			}
    		this.gameObject.transform.localPosition = Vector3.Lerp(fromP, toP, t / DefaultSpeed);
			yield return null;
		}

		//何かしらの操作待ち指定がある場合は、そこでストップ。玩具の状態をストップにしてループ飛ばし
		if (Details[Index].Wait && HasCharacterIndex || State == ToyState.STOP)
		{
			// Because && binds before ||, the check above stops on a wait detail only when
			// HasCharacterIndex is set, but always stops when the state is STOP.
			Stop();
			yield return null;
		}

		if (Details[Index].FlipH
			&& (!Parent.IsTurned())
			&& Index > 0
			&& Details[Index - 1] != null
			&& !Details[Index - 1].FlipH )
		{
			if (sp != null)
			{
				sp.HFlip();
			}
		}

		// A reset detail counts a lap, restores the wood look at index 0 and runs the route again
		// from there.
		if (Details[Index].Reset)
		{
			CircleCount++;
			ResetToy();
			yield return null;
			yield return StartCoroutine(_Move());
			yield break;
		}

		//ストップを指定されていない＆玩具の状態がストップ以外ならば
		//Indexを進めて移動スタート
		if(!Details[Index].Wait && State == ToyState.MOVE )
        {
			// Otherwise it chains to the next detail by running _Move again as a nested coroutine.
			Index++;
			yield return StartCoroutine(_Move());
		}
	}

	public void Stop()
	{
		State = ToyState.STOP;
		CanMove = false;
		this.transform.localPosition = this.transform.localPosition;
	}

	public ToyDetail GetDetail()
	{
		return Details[Index];
	}

	public void SetSprite(ToyDetail[] pDetail, int pIndex)
	{
		if (!Wood)
		{
			_ToyRouteGoClear();
			if (Yellow && pDetail[pIndex].YellowSprite != null)
			{
				pDetail[pIndex].YellowSprite.SetActive(true);
			}
			else if (Red && pDetail[pIndex].RedSprite != null)
			{
				pDetail[pIndex].RedSprite.SetActive(true);
			}
		}
	}

	void _ToyRouteGoClear()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject obj = transform.GetChild(i).gameObject;
			obj.SetActive(false);
		}
	}
	public void SetColorYellow(ToyDetail[] pDetail, int pIndex)
	{
		_ToyRouteGoClear();
		if (Yellow ==true && pDetail[pIndex].YellowSprite!=null)
		{
			pDetail[pIndex].YellowSprite.SetActive(true);
		}
	}
	public void SetColorRed(ToyDetail[] pDetail, int pIndex)
	{
		_ToyRouteGoClear();
		if (Red ==true && pDetail[pIndex].RedSprite != null)
		{
			pDetail[pIndex].RedSprite.SetActive(true);
		}
	}

	public void SetColorWood()
	{
		_ToyRouteGoClear();
		if(Wood == true && WoodChild!=null)
		{
			WoodChild.SetActive(true);
		}
	}

	/// <summary>
	/// Returns the sprite of the last active child, or null when none is active.
	/// </summary>
	public exSprite GetCurrentChildSprite()
	{
		exSprite sp = null;
		for (int i =0; i<this.gameObject.transform.childCount;i++)
		{
			var obj = this.gameObject.transform.GetChild(i).gameObject;
			if (obj.activeSelf)
			{
				sp = obj.GetComponent<exSprite>();
			}
		}
		return sp;
	}

	public void ResetToy()
	{
		Wood = true;
		Red = false;
		Yellow = false;
		State = ToyState.MOVE;
		Index = 0;
		SetColorWood();
	}

	/// <summary>
	/// Puts the toy back at its start and sets it up for the looping mode with red and yellow on.
	/// </summary>
	public void AutoReset()
	{
		this.transform.localPosition = StartPoint;
		Index = 0;
		Wood = false;
		Red = true;
		AutoMove = true;
		Yellow = true;
	}

	public void ResetCount()
	{
		CircleCount = 0;
	}
	public void Kill()
	{
		Destroy(this);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Advances Index before choosing the colour: wood turns red, red adds yellow while Red stays
	/// set, and then the toy moves on. pDetail needs an entry at the new Index.
	/// </summary>
	public void ColorChange(ToyDetail[] pDetail)
	{
		Index++;
		if (Wood == true)
		{
			Wood = false;
			Red = true;
			SetColorRed(pDetail, Index);
		}
		else if (Red == true)
		{
			Yellow = true;
			SetColorYellow(pDetail, Index);
		}

		Move();
	}
	public void SetIncrementCount()
	{
		Index++;
	}
}
