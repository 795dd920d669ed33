using System.Collections;
using UnityEngine;

/// <summary>
/// The rocking reindeer: the cat jumps onto the saddle and sits while the reindeer rocks; when the
/// time is up it rocks slower, the cat stands and jumps down.
/// </summary>
public class CharacterState_Decoparts_RockingReindeer : CharacterState_DecopartsBase
{
	private RockingReindeer m_Decoparts;
	private RockingReindeer.RoutineParam m_Param;
	private bool m_OnSaddle;

	/// <summary>True while the cat sits on the saddle (the reindeer rocks).</summary>
	public bool Landing { get; private set; }

	/// <summary>True while the cat is getting off (the reindeer slows down).</summary>
	public bool Exit { get; private set; }

	public CharacterState_Decoparts_RockingReindeer(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_RockingReindeer)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		SetRotate(0f);
		RestoreShadow();
		Landing = false;
		if (m_Decoparts != null && m_Param != null) {
			_GetOff();
			m_Decoparts.Finish(m_Param);
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		Landing = false;
		SetRotate(0f);
		if (m_Decoparts != null && m_Param != null) {
			_GetOff();
		}
		return base.OnDecopartsMoving();
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (RockingReindeer.RoutineParam)param_;
		m_Decoparts = (RockingReindeer)decoparts;
		Vector3 basePosition = decoparts.transform.localPosition;

		GotoRunningLinerNoNormalize(basePosition + m_Param.jumpPoint, false);
		yield return null;

		m_Decoparts.SetBodyTransform();
		Vector3 ground = GetPosition();
		PlayJumpMotionToGroundAsync(_Saddle, () => ground, Vector3.zero, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;

		m_Decoparts.GetOn(this, m_Param);
		m_OnSaddle = true;
		playing = true;
		HideShadow();
		SetDirection(false);

		// Settles into the saddle, then the reindeer starts to rock.
		animeManager.PlayLoop(CharaAnime.Wait);
		RunAsyncAndBlockedResume(_Follow(m_Param.actionStartTiming));
		yield return null;
		animeManager.Play(CharaAnime.Sitdown);
		RunAsyncAndBlockedResume(_Follow(m_Param.actionTime));
		yield return null;
		Landing = true;

		float sitTime = UnityEngine.Random.Range(m_Param.minSitTime, m_Param.maxSitTime);
		float t = 0f;
		while (t < sitTime && !RequestingAbort()) {
			CharaAnime anime = UnityEngine.Random.Range(0, 4) == 0 ? CharaAnime.SitShake : CharaAnime.Sit;
			animeManager.PlayLoop(anime);
			float length = Mathf.Max(animeManager.GetAnimeLength(anime) * 2f, 1f);
			float end = Mathf.Min(t + length, sitTime);
			while (t < end && !RequestingAbort()) {
				t += Time.deltaTime;
				_SetOnSaddle();
				yield return null;
			}
		}

		// The reindeer slows down while the cat stands up.
		Exit = true;
		animeManager.Play(CharaAnime.Situp);
		RunAsyncAndBlockedResume(_Follow(m_Param.situpTime));
		yield return null;
		Landing = false;
		Exit = false;

		_GetOff();
		playing = false;
		SetRotate(0f);
		RestoreShadow();
		PlayJumpMotionAsync(basePosition + m_Param.exitPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		if (!RequestingAbort()) {
			PlayAnimeAsync(CharaAnime.Glad, 2, false);
			yield return null;
		}
		character.LastUseDecopartsTime = GameController.GetNowTime();
	}

	/// <summary>Stays on the saddle for the time given.</summary>
	private IEnumerator _Follow(float time)
	{
		float t = 0f;
		do {
			_SetOnSaddle();
			yield return null;
			t += Time.deltaTime;
		} while (t < time);
	}

	private void _SetOnSaddle()
	{
		var ct = m_Decoparts.GetCatTransform(m_Param);
		SetPosition(ct.position);
		SetRotate(ct.rotate);
	}

	private Vector3 _Saddle()
	{
		return m_Decoparts.GetCatTransform(m_Param).position;
	}

	private void _GetOff()
	{
		if (m_OnSaddle) {
			m_OnSaddle = false;
			m_Decoparts.GetOff(m_Param);
			m_Decoparts.SetDefaultSprite();
		}
	}
}
