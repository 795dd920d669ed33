using UnityEngine;

/// <summary>The fishing cat that fights the fish: a fish on the line makes it pull the rod now and then.</summary>
public class CharacterState_Fishing2 : CharacterState_Fishing
{
	private float m_PullTime;

	public CharacterState_Fishing2(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Fishing2)
	{
	}

	/// <summary>True while a pull is under way.</summary>
	public bool IsPulling()
	{
		return m_PullTime > 0f;
	}

	/// <summary>The cat heaves at the rod once.</summary>
	public void PullFishingRod()
	{
		if (IsPulling())
		{
			return;
		}
		animeManager.Play(CharaAnime.FishingCatching);
		m_PullTime = Mathf.Max(animeManager.GetAnimeLength(CharaAnime.FishingCatching), 0.1f);
	}

	public override void Update()
	{
		base.Update();
		if (m_PullTime > 0f)
		{
			m_PullTime -= Time.deltaTime;
		}
	}

	protected override void FishingIdle()
	{
		if (!IsPulling())
		{
			base.FishingIdle();
		}
	}
}
