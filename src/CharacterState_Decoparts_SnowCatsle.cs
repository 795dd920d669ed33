using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character at the snow castle: it sits (or dozes) at its spot for a while, or takes
/// up its post at a fixed point and stays there a good while, passing the time in turns.
/// </summary>
public class CharacterState_Decoparts_SnowCatsle : CharacterState_DecopartsBase
{
	private SnowCatsle.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_SnowCatsle(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SnowCatsle)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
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
		m_Param = (SnowCatsle.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 actionPos = basePos + m_Param.actionPoint;

		GotoWalkLinerNoNormalize(actionPos);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}
		playing = true;

		if (m_Param.fixedFlag)
		{
			// On its post: turns of a few actions each.
			int terms = Random.Range(m_Param.minTermCount, m_Param.maxTermCount + 1);
			for (int term = 0; term < terms && !RequestingAbort(); term++)
			{
				int actions = Random.Range(m_Param.minActionCount, m_Param.maxActionCount + 1);
				for (int i = 0; i < actions && !RequestingAbort(); i++)
				{
					switch (Random.Range(0, 4))
					{
						case 0:
							LookAround(2f);
							break;
						case 1:
							PlayAnimeAsync(CharaAnime.Glad);
							break;
						case 2:
							SetDirection(Random.Range(0, 2) == 0);
							PlayLoop(CharaAnime.Crouch);
							WaitForSecondWithRequestingAbort(2f);
							break;
						default:
							PlayLoop(CharaAnime.Wait);
							WaitForSecondWithRequestingAbort(1f);
							break;
					}
					yield return null;
				}
				RunAsyncAndBlockedResume(_Rest());
				yield return null;
			}
		}
		else
		{
			RunAsyncAndBlockedResume(_Rest());
			yield return null;
		}
		playing = false;
		_Finish();

		GotoRunningOrWalkNoNormalizeIfAbort(entryPos);
		yield return null;
	}

	/// <summary>Sits down, or by chance dozes, for a while.</summary>
	private IEnumerator _Rest()
	{
		SetDirection(Random.Range(0, 2) == 0);
		bool sleep = Random.Range(0, 100) < m_Param.sleepPro;
		HideShadow();
		if (sleep)
		{
			PlayAnimeAsync(CharaAnime.SleepBegin, false);
			yield return null;
			PlayLoop(CharaAnime.Sleeping);
		}
		else
		{
			PlayAnimeAsync(CharaAnime.Sitdown, false);
			yield return null;
			PlayLoop(CharaAnime.Sit);
		}
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minActionTime, m_Param.maxActionTime));
		yield return null;
		PlayAnimeAsync(sleep ? CharaAnime.SleepEnd : CharaAnime.Situp, false);
		yield return null;
		RestoreShadow();
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((SnowCatsle)decoparts).Finish(m_Param.useMask);
	}
}
