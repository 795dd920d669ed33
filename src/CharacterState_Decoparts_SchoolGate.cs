using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character going through the school gate: it opens the gate, walks its route through
/// it and closes the gate behind it.
/// </summary>
public class CharacterState_Decoparts_SchoolGate : CharacterState_DecopartsBase
{
	private SchoolGate.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_SchoolGate(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SchoolGate)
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
		m_Param = (SchoolGate.RoutineParam)param_;
		SchoolGate gate = (SchoolGate)decoparts;
		Vector3 basePos = decoparts.transform.localPosition;

		// Pushes the gate open.
		if (m_Param.actionPoint.Count > 0)
		{
			SetLookDirection(basePos + m_Param.actionPoint[0]);
		}
		PlayAnimeAsync(CharaAnime.Touch, false);
		yield return null;
		gate.GateOpen();
		playing = true;

		foreach (var point in m_Param.actionPoint)
		{
			GotoRunningOrWalkNoNormalizeIfAbort(basePos + point);
			yield return null;
		}
		GotoRunningOrWalkNoNormalizeIfAbort(basePos + m_Param.exitPoint);
		yield return null;
		SetNormalizePosition();
		playing = false;

		// The gate closes behind it.
		_Finish();
		character.ForceTryUseDcopartsFrame = 3;
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((SchoolGate)decoparts).Finish(m_Param.entryIndex);
	}
}
