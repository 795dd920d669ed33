/*
 * Runs a trampoline that one character at a time can use, with a single use flag standing for
 * every entry point. IsUsable claims it for the first character near any entry point and passes
 * the entry points and jump position on. Finish frees it again, and Jumping alone reports the
 * animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trampoline : DecopartsManager
{

	public class RoutineParam
	{
		public Vector3[] entryPoint;
		public Vector3  jumpPosition;
	}

	[SerializeField]
	private Vector3[] entryPoint = new Vector3[]
	{
		new Vector3(1f, 0.5f,0.5f),
		new Vector3(1f, -0.5f, -0.5f),
		new Vector3(-1f, 0.5f, 0.5f),
		new Vector3(-1f, -0.5f, -0.5f),
	};

	[SerializeField]
	private Vector3 jumpPosition = new Vector3(0f, 2f, -0.1f);
	[SerializeField]
	public float param1 = 0f;
	[SerializeField]
	public float param2 = 0f;
	[SerializeField]
	public float param3 = 0f;
	[SerializeField]
	public float param4 = 0f;
	[SerializeField]
	public float param5 = 0f;
	[SerializeField]
	public float param6 = 0f;

	[SerializeField]
	public List<SoundManager.SE> m_ActionSE = new List<SoundManager.SE>();
	private Renderer m_Renderer = null;

	public void Finish()
	{
		use = false;
		Jumping = false;
	}

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoint);
	}

	public override bool IsBusy()
	{
		return this.use;
	}

	public override bool IsAllBusy()
	{
		return (this.use);
	}
	
	/// <summary>
	/// Any index reports the same shared state.
	/// </summary>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return IsAllBusy();
	}
	bool use = false;
	protected override void Awake()
	{
		base.Awake();
		use = false;
	}
	public bool Jumping = false;

	public override bool IsPlayingAnimation()
	{
		return Jumping;
	}

	/// <summary>
	/// Plays a random action sound only while the trampoline's renderer is visible; the renderer is
	/// looked up once and then cached.
	/// </summary>
	public void PlayActionSound()
	{
		if (0 < m_ActionSE.Count)
		{
			if (m_Renderer == null)
			{
				m_Renderer = transform.GetComponent<Renderer>();
			}
			if(m_Renderer != null && m_Renderer.isVisible){
				SoundManager.GetInstance().Play(m_ActionSE[Random.Range(0, m_ActionSE.Count)]);
			}
		}
	}

	/// <summary>
	/// Entry points are passed through RevisionTurn here, so they are checked in the
	/// turned layout.
	/// </summary>
	protected override Param IsUsable(Character chara)
	{
		if (use)
		{
			return null;
		}
		// The character's offset is used as is, and the param receives the entry points before
		// RevisionTurn.
		Vector3 p = chara.transform.localPosition - this.transform.localPosition;

		foreach (var point in RevisionTurn(entryPoint))
		{
			if ((point - p).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				continue;
			}

			use = true;

			var param = new RoutineParam();
			param.entryPoint = entryPoint;
			param.jumpPosition = jumpPosition;
			return CreateParam(CharacterState.Decoparts_Trampoline, param);
		}
		return null;
	}
}
