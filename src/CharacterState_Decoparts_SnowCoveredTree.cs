using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character passing under the snow-covered tree: it bumps the trunk, the snow comes
/// down on it, it shakes itself off and runs out the other side.
/// </summary>
public class CharacterState_Decoparts_SnowCoveredTree : CharacterState_DecopartsBase
{
	private bool m_Finished;

	public CharacterState_Decoparts_SnowCoveredTree(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SnowCoveredTree)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		SnowCoveredTree.RoutineParam param = (SnowCoveredTree.RoutineParam)param_;
		SnowCoveredTree tree = (SnowCoveredTree)decoparts;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 middlePos = basePos + param.middlePoint;
		Vector3 exitPos = basePos + param.exitPoint;

		GotoWalkLinerNoNormalize(middlePos);
		yield return null;

		// Bumps the trunk and the snow comes down.
		playing = true;
		PlayAnimeAsync(CharaAnime.Touch, false);
		yield return null;
		if (tree.tapActionPoints != null && tree.tapActionPoints.Length > 0)
		{
			int index = Mathf.Abs(param.rootNumber) % tree.tapActionPoints.Length;
			tree.InstantiateFallParticle(tree.tapActionPoints[index]);
		}
		PlayAnimeAsync(CharaAnime.Surprise, false);
		yield return null;
		PlayAnimeAsync(CharaAnime.SitShake, false);
		yield return null;
		playing = false;

		// Off it runs, kicking up snow.
		tree.InstantiateSandParticle(decoparts.InverseTransformPoint(GetPosition()));
		_Finish();
		GotoRunningLinerNoNormalize(exitPos, false);
		yield return null;
		SetNormalizePosition();
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null)
		{
			return;
		}
		m_Finished = true;
		((SnowCoveredTree)decoparts).Finish();
	}
}
