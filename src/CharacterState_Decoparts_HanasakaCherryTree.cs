using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat bringing the withered cherry tree back to bloom: it goes to the tree, scatters
/// ash over it a few times with sparkles following, watches it blossom, is glad and steps back.
/// </summary>
public class CharacterState_Decoparts_HanasakaCherryTree : CharacterState_DecopartsBase
{
	private HanasakaCherryTree m_Tree;

	public CharacterState_Decoparts_HanasakaCherryTree(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_HanasakaCherryTree)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		if (m_Tree != null)
		{
			m_Tree.Finish();
		}
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Tree = (HanasakaCherryTree)decoparts;
		var param = (HanasakaCherryTree.RoutineParam)param_;

		GotoRunningLinerNoNormalize(param.entryPoint, false);
		yield return null;
		GotoLinerAssignedCharaAnime(param.actionPoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;

		playing = true;
		SetLookDirectionLR(decoparts.transform.localPosition);
		bool scattered = false;
		for (int count = Random.Range(m_Tree.minActionCount, m_Tree.maxActionCount + 1); count > 0 && !RequestingAbort(); count--)
		{
			PlayAnimeAsync(CharaAnime.Tamaire, false);
			yield return null;
			m_Tree.RequestEffect();
			scattered = true;
			animeManager.PlayLoop(CharaAnime.Wait);
			WaitForSecond(m_Tree.m_ActionWaitTime);
			yield return null;
		}

		if (scattered && m_Tree.m_IsWither)
		{
			m_Tree.RecoverTree();
			animeManager.PlayLoop(CharaAnime.Wait);
			WaitForSecond(m_Tree.m_RecoverWaitTime);
			yield return null;
			PlayAnimeAsync(CharaAnime.Glad, 2, false);
			yield return null;
		}
		playing = false;

		GotoLinerAssignedCharaAnime(param.entryPoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		SetNormalizePosition();
	}
}
