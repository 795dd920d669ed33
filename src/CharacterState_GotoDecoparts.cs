using System.Collections;
using UnityEngine;

/// <summary>
/// A cat called to a decoration: it runs over the map to one of the decoration's entry points (or
/// the point given), then asks the decoration whether it may play and goes on to the state the
/// decoration hands back.
/// </summary>
public class CharacterState_GotoDecoparts : CharacterStateBase
{
	public class Parameter
	{
		public readonly ObjectManager target;
		/// <summary>Where to go, from the decoration's position (as the decoration turns it); null for an entry point.</summary>
		public readonly Vector3? point;

		public Parameter(ObjectManager target_)
		{
			target = target_;
		}

		public Parameter(ObjectManager target_, Vector3 point_)
		{
			target = target_;
			point = point_;
		}
	}

	private DecopartsManager m_Decoparts;

	public CharacterState_GotoDecoparts(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.GotoDecoparts, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		var param = param_ as Parameter;
		if (param == null || param.target == null)
		{
			yield break;
		}
		var decoparts = param.target.GetComponent<DecopartsManager>();
		if (decoparts == null)
		{
			yield break;
		}
		m_Decoparts = decoparts;
		decoparts.AquireGotoDecoparts();

		Vector3 offset;
		if (param.point.HasValue)
		{
			offset = param.point.Value;
		}
		else if (!_ChooseEntryPoint(decoparts, out offset))
		{
			yield break;
		}
		GotoMapPosition(decoparts.transform.localPosition + offset, true, true);
		yield return null;

		if (RequestingAbort() || decoparts == null)
		{
			yield break;
		}
		var use = DecopartsManager.IsUsableDecoparts(character, decoparts);
		if (use != null)
		{
			character.ChangeState(use.state, use);
			yield break;
		}
		// Someone else got there first.
		SetLookDirection(decoparts.GetCenter());
		PlayAnimeAsync(CharaAnime.Heartbroken2, 2);
		yield return null;
	}

	public override void OnFinished()
	{
		if (m_Decoparts != null)
		{
			m_Decoparts.ReleaseGotoDecoparts();
			m_Decoparts = null;
		}
	}

	/// <summary>A random entry point that is not taken, else any entry point.</summary>
	private static bool _ChooseEntryPoint(DecopartsManager decoparts, out Vector3 offset)
	{
		offset = Vector3.zero;
		var points = decoparts.GetEntryPoints();
		if (points == null || points.Length == 0)
		{
			return false;
		}
		int start = Random.Range(0, points.Length);
		for (int i = 0; i < points.Length; i++)
		{
			int index = (start + i) % points.Length;
			if (!decoparts.IsBusyByEntryPoint(index))
			{
				offset = points[index];
				return true;
			}
		}
		offset = points[start];
		return true;
	}
}
