using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the states in which a cat plays on a decoration. The state's param is the
/// DecopartsManager.Param the decoration's IsUsable made; DecopartsRoutine gets its inner param.
/// When the decoration is picked up or removed, the routine is dropped for OnDecopartsMoving.
/// </summary>
public class CharacterState_DecopartsBase : CharacterStateBase
{
	protected DecopartsManager decoparts;
	protected ObjectManager objManager;
	/// <summary>True while the cat is on the decoration itself (not coming or going).</summary>
	protected bool playing;

	private bool m_HadDecoparts;
	private bool m_Moving;

	public CharacterState_DecopartsBase(Character chara, CharacterAnimeManager anime, CharacterState state)
		: base(chara, anime, state, CharacterStateType.Play)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		var param = param_ as DecopartsManager.Param;
		if (param != null)
		{
			decoparts = param.manager;
			param_ = param.param;
		}
		if (decoparts != null)
		{
			m_HadDecoparts = true;
			objManager = decoparts.GetComponent<ObjectManager>();
			character.LastUseDecoparts = decoparts;
		}
		return DecopartsRoutine(param_, resumed);
	}

	protected virtual IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		yield break;
	}

	/// <summary>
	/// Runs in place of the routine once the decoration moves: the cat is startled and jumps down
	/// to the nearest cell it can walk on.
	/// </summary>
	protected virtual IEnumerator OnDecopartsMoving()
	{
		playing = false;
		SetRotate(0f);
		RestoreShadow();
		PlayAnimeAsync(CharaAnime.Surprise, false);
		yield return null;
		Vector3 landing = GetNearWalkPosition(GetPosition());
		if ((landing - GetPosition()).sqrMagnitude > 0.0001f)
		{
			PlayJumpMotionAsync(landing, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
	}

	public override void OnFinished()
	{
		playing = false;
		if (decoparts != null)
		{
			character.LastUseDecoparts = decoparts;
			character.LastUseDecopartsTime = GameController.GetNowTime();
		}
	}

	public override void Update()
	{
		base.Update();
		if (!m_Moving && m_HadDecoparts && (decoparts == null || (objManager != null && !objManager.IsFixed())))
		{
			m_Moving = true;
			ReplaceRoutine(OnDecopartsMoving());
		}
	}

	/// <summary>The walk position of the nearest cell the cat can walk on.</summary>
	protected Vector3 GetNearWalkPosition(Vector3 p)
	{
		var map = MapController.sInstance;
		if (map == null)
		{
			return p;
		}
		Vector2Int center = map.Position2NearCoord(p);
		if (IsMovable(p))
		{
			return map.GetCharaWalkPositionByCoord(center);
		}
		for (int r = 1; r < 8; r++)
		{
			for (int x = -r; x <= r; x++)
			{
				for (int y = -r; y <= r; y++)
				{
					if (Mathf.Abs(x) + Mathf.Abs(y) != r)
					{
						continue;
					}
					Vector2Int c = center + new Vector2Int(x, y);
					if (!map.Inside(c))
					{
						continue;
					}
					Vector3 walk = map.GetCharaWalkPositionByCoord(c);
					if (IsMovable(walk))
					{
						return walk;
					}
				}
			}
		}
		return p;
	}

	/// <summary>Faces left on a decoration as placed, right on a turned one; reverse gives the other side.</summary>
	protected void SetDirection(bool reverse)
	{
		bool turned = decoparts != null && decoparts.IsTurned();
		character.SetLeftOrRight(turned == reverse);
		animeManager.UpdateImage();
	}

	/// <summary>A point given from the decoration's centre (as placed) on the map.</summary>
	protected Vector3 TransformPoint(Vector3 p)
	{
		return decoparts.TransformPoint(p);
	}

	protected Vector3 InverseTransformPoint(Vector3 p)
	{
		return decoparts.InverseTransformPoint(p);
	}
}
