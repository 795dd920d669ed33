/*
 * Runs one cat's turn on a seesaw. The main routine runs to the sit start point, calls BeginUsed
 * and hands over to _SeatRoutine for an end seat or _CenterRoutine for index 2. Afterwards it
 * leaves the board, jumps down and walks to the entry point. While seated, the position and
 * rotation are read each frame from GetCatTransform, so the cat follows the tilting board. Each
 * end cat reads its partner through GetPartnerMode and GetPartnerJumpCount.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A cat on the seesaw. At an end seat (index 0 or 1) it gets on and waits for a partner, then the
/// two rock; now and then one jumps off its seat at the top and the partner's landing sends the
/// other up in turn. At the centre (index 2, once both ends are taken) it walks the board to and
/// fro as it tilts.
/// </summary>
public class CharacterState_Decoparts_Seesaw : CharacterState_DecopartsBase
{
	public enum PlayMode
	{
		None,
		GetOn,
		Wait,
		Play,
		/// <summary>Waits at the bottom to be sent up by the partner's landing.</summary>
		WaitJump,
		Jump,
		GetOff,
	}

	private Seesaw m_Decoparts;
	private Seesaw.RoutineParam m_Param;
	private PlayMode m_Mode = PlayMode.None;
	/// <summary>
	/// m_OnBoard and m_Used record GetOn and BeginUsed, so _Leave undoes each only once, whether
	/// called from the routine, OnFinished or OnDecopartsMoving.
	/// </summary>
	private bool m_OnBoard;
	private bool m_Used;
	private int m_JumpCount;
	private float m_JumpHeight;
	/// <summary>
	/// Height above the stand point and its rate of change during a jump. Each frame, the seesaw's
	/// gravity is added to the velocity.
	/// </summary>
	private float m_JumpVelocity;

	/// <summary>True while the cat is in the air above its seat.</summary>
	public bool Jumping { get; private set; }

	/// <summary>True for the frame in which the cat lands back on its seat.</summary>
	public bool Jumped { get; private set; }

	public CharacterState_Decoparts_Seesaw(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Seesaw)
	{
	}

	public PlayMode GetMode()
	{
		return m_Mode;
	}

	public int GetJumpCount()
	{
		return m_JumpCount;
	}

	public Vector3 GetCharaPosition()
	{
		return GetPosition();
	}

	/// <summary>
	/// Index 2 is the centre walker; any other index is an end seat.
	/// </summary>
	private bool IsCenter { get { return m_Param.index == 2; } }

	public override void OnFinished()
	{
		base.OnFinished();
		SetRotate(0f);
		RestoreShadow();
		Jumping = false;
		Jumped = false;
		m_Mode = PlayMode.None;
		if (m_Decoparts != null && m_Param != null) {
			_Leave();
			m_Decoparts.Finish(m_Param);
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		Jumping = false;
		Jumped = false;
		m_Mode = PlayMode.None;
		SetRotate(0f);
		if (m_Decoparts != null && m_Param != null) {
			_Leave();
		}
		return base.OnDecopartsMoving();
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (Seesaw.RoutineParam)param_;
		m_Decoparts = (Seesaw)decoparts;

		m_Mode = PlayMode.GetOn;
		GotoRunningLinerNoNormalize(m_Param.sitStartPoint, false);
		yield return null;

		m_Decoparts.BeginUsed();
		m_Used = true;
		playing = true;
		if (IsCenter) {
			RunAsyncAndBlockedResume(_CenterRoutine());
		} else {
			RunAsyncAndBlockedResume(_SeatRoutine());
		}
		yield return null;

		m_Mode = PlayMode.GetOff;
		playing = false;
		_Leave();
		SetRotate(0f);
		RestoreShadow();
		PlayJumpMotionAsync(m_Param.sitStartPoint, DEFAULT_JUMP_SPEED, m_Decoparts.getOnJumpHeight);
		yield return null;
		GotoWalkLinerNoNormalize(m_Param.entryPoint);
		yield return null;
		character.LastUseDecopartsTime = GameController.GetNowTime();
	}

	private IEnumerator _SeatRoutine()
	{
		Vector3 ground = GetPosition();
		// The target is passed as a lambda so it is read when used, which lets it follow the
		// moving seat. The ground stays fixed at where the jump began.
		PlayJumpMotionToGroundAsync(() => _SeatPoint() + m_Decoparts.getonOffset, () => ground, Vector3.zero, DEFAULT_JUMP_SPEED, m_Decoparts.getOnJumpHeight);
		yield return null;
		m_Decoparts.GetOn(this, m_Param);
		m_OnBoard = true;
		HideShadow();
		SetLookDirectionLR(m_Decoparts.GetBoardCenter(), false);
		character.SetFront();

		// Sits down on the seat.
		animeManager.Play(CharaAnime.Sitdown);
		float t = 0f;
		Vector3 from = GetPosition();
		while (t < m_Decoparts.sitTime) {
			t += Time.deltaTime;
			var ct = m_Decoparts.GetCatTransform(m_Param);
			// Vector3.Lerp clamps its fraction, so the frame on which t passes sitTime lands
			// exactly on the seat.
			SetPosition(Vector3.Lerp(from, ct.position + m_Decoparts.GetSitOffset(m_Param), t / Mathf.Max(m_Decoparts.sitTime, 0.01f)));
			SetRotate(ct.rotate);
			yield return null;
		}
		animeManager.PlayLoop(CharaAnime.Sit);

		// Waits for a partner.
		m_Mode = PlayMode.Wait;
		float limit = UnityEngine.Random.Range(m_Decoparts.minWaitTime, m_Decoparts.maxWaitTime);
		float lookTimer = 0f;
		// Waits until a partner appears, an abort is requested or the random limit runs out. Once
		// a second, while GetGotoDecopartsChara returns 0, it calls a free cat over, and it
		// glances left or right.
		while (!m_Decoparts.ExistPartner(m_Param) && !RequestingAbort() && limit > 0f) {
			float dt = Time.deltaTime;
			limit -= dt;
			lookTimer -= dt;
			if (lookTimer < 0f) {
				if (decoparts.GetGotoDecopartsChara() == 0) {
					CatController.GotoFreeCatToDecoparts(objManager, false, 1);
				}
				character.SetLeftOrRight(UnityEngine.Random.Range(0, 2) == 0);
				animeManager.UpdateImage();
				lookTimer = 1f;
			}
			_SetOnSeat();
			yield return null;
		}

		// Without a partner, or on abort, the cat plays Heartbroken on its seat and ends the seat
		// routine without rocking.
		if (!m_Decoparts.ExistPartner(m_Param) || RequestingAbort()) {
			PlayAnimeAsync(CharaAnime.Heartbroken, 2, false);
			while (!RequestingAbort() && animeManager.IsPlaying()) {
				_SetOnSeat();
				yield return null;
			}
			yield break;
		}

		// Rocks with the partner.
		m_Mode = PlayMode.Play;
		SetLookDirectionLR(m_Decoparts.GetBoardCenter(), false);
		animeManager.UpdateImage();
		float playTime = UnityEngine.Random.Range(m_Decoparts.minPlayTime, m_Decoparts.maxPlayTime);
		float waitJump = 0f;
		bool decided = false;
		t = 0f;
		// A jump in progress keeps the loop going past playTime, so the cat lands before standing
		// up. Losing the partner or an abort ends the loop at once.
		while ((t < playTime || Jumping) && m_Decoparts.ExistPartner(m_Param) && !RequestingAbort()) {
			float dt = Time.deltaTime;
			t += dt;
			Jumped = false;
			if (Jumping) {
				_UpdateJump(dt);
				yield return null;
				continue;
			}
			bool top = m_Decoparts.OnTop(m_Param);
			if (!top) {
				// decided allows one jump roll per rise and is cleared whenever this end is not at
				// the top.
				decided = false;
			}
			var partnerMode = m_Decoparts.GetPartnerMode(m_Param);
			if (m_Mode == PlayMode.Play) {
				// When the partner jumps, this cat waits up to 3 seconds to be sent up by the
				// partner's landing.
				if (partnerMode == PlayMode.Jump && t < playTime) {
					m_Mode = PlayMode.WaitJump;
					waitJump = 3f;
				} else if (top && !decided && !m_Decoparts.IsJumpeMode() && t < playTime) {
					decided = true;
					if (Util.Percent(m_Decoparts.jumpModeParsent)) {
						_StartJump(m_Decoparts.firstJumpSpeed);
					}
				}
			} else if (m_Mode == PlayMode.WaitJump) {
				waitJump -= dt;
				if (top && partnerMode != PlayMode.Jump) {
					// Sent up by the partner's landing, higher the more the partner has jumped.
					float speed = UnityEngine.Random.Range(m_Decoparts.minJumpSpeed, m_Decoparts.maxJumpSpeed);
					// The launch speed is capped at firstJumpSpeed times (2 plus the partner's
					// jump count). For example, with firstJumpSpeed 4 and a partner who has jumped
					// once, the cap is 12.
					speed = Mathf.Min(speed, m_Decoparts.firstJumpSpeed * (2 + m_Decoparts.GetPartnerJumpCount(m_Param)));
					_StartJump(speed);
				} else if (waitJump < 0f || t >= playTime) {
					m_Mode = PlayMode.Play;
				}
			}
			if (!Jumping) {
				PlayLoopOnlyOnce(top ? CharaAnime.GladMute2 : CharaAnime.Sit);
				_SetOnSeat();
			}
			yield return null;
		}
		Jumping = false;
		Jumped = false;
		m_Mode = PlayMode.Play;
		_SetOnSeat();
		animeManager.Play(CharaAnime.Situp);
		while (animeManager.IsPlaying() && !RequestingAbort()) {
			_SetOnSeat();
			yield return null;
		}
	}

	/// <summary>The centre cat walks the board to and fro while both ends rock.</summary>
	private IEnumerator _CenterRoutine()
	{
		float a = 0.5f;
		Vector3 ground = GetPosition();
		PlayJumpMotionToGroundAsync(() => m_Decoparts.GetCenterCharaPosition(a), () => ground, Vector3.zero, DEFAULT_JUMP_SPEED, m_Decoparts.getOnJumpHeight);
		yield return null;
		m_OnBoard = true;
		HideShadow();
		m_Mode = PlayMode.Play;

		// a runs from 0 to 1 along the board, so speed is in board lengths per second.
		float speed = UnityEngine.Random.Range(m_Decoparts.minSpeedByCenterChara, m_Decoparts.maxSpeedByCenterChara) * 0.5f;
		// Walks along with the tilt, or against it now and then.
		bool async = Util.Percent(m_Decoparts.centerCharaAsyncParsent);
		var end0 = new Seesaw.RoutineParam();
		float dir = 1f;
		float playTime = UnityEngine.Random.Range(m_Decoparts.minPlayTime, m_Decoparts.maxPlayTime);
		float t = 0f;
		animeManager.PlayLoop(CharaAnime.Walk);
		while (t < playTime && m_Decoparts.IsRowed() && !RequestingAbort()) {
			float dt = Time.deltaTime;
			t += dt;
			if (!async) {
				// Towards the end that is down.
				if (m_Decoparts.OnTop(end0)) {
					dir = 1f;
				} else if (m_Decoparts.OnBottom(end0)) {
					dir = -1f;
				}
			}
			a += dir * speed * dt;
			// At either end a is clamped and the direction flips; for example, 1.03 becomes 1 and
			// the cat turns back. When not async, the tilt check may set dir again on the next
			// frame.
			if (a > 1f || a < 0f) {
				a = Mathf.Clamp01(a);
				dir = -dir;
			}
			Vector3 p = m_Decoparts.GetCenterCharaPosition(a);
			// The cat faces a point a tenth of the board ahead, but turns to watch a jumping cat
			// when there is one.
			Vector3 ahead = m_Decoparts.GetCenterCharaPosition(Mathf.Clamp01(a + dir * 0.1f));
			character.SetLeftOrRight(ahead.x < p.x);
			Vector3? jumper = m_Decoparts.GetJumpCharaPosition();
			if (jumper.HasValue) {
				character.SetLeftOrRight(jumper.Value.x < p.x);
				PlayLoopOnlyOnce(CharaAnime.GladMute);
			} else {
				PlayLoopOnlyOnce(CharaAnime.Walk);
			}
			animeManager.UpdateImage();
			SetPosition(p);
			yield return null;
		}
		animeManager.PlayLoop(CharaAnime.Wait);
	}

	private void _StartJump(float speed)
	{
		Jumping = true;
		m_Mode = PlayMode.Jump;
		m_JumpHeight = 0f;
		m_JumpVelocity = speed;
		SetRotate(0f);
		animeManager.Play(CharaAnime.Jump2);
	}

	private void _UpdateJump(float dt)
	{
		m_JumpVelocity += m_Decoparts.gravity * dt;
		m_JumpHeight += m_JumpVelocity * dt;
		var ct = m_Decoparts.GetCatTransform(m_Param);
		Vector3 seat = ct.position + m_Decoparts.GetStandOffset(m_Param);
		// The jump ends once the cat is falling and at or below jumpEndHeight. The landing is
		// counted and the cat is snapped back to its seat.
		if (m_JumpVelocity < 0f && m_JumpHeight <= m_Decoparts.jumpEndHeight) {
			Jumping = false;
			Jumped = true;
			++m_JumpCount;
			m_Mode = PlayMode.Play;
			animeManager.Play(CharaAnime.Jump3);
			_SetOnSeat();
			return;
		}
		SetPosition(seat + Character.JumpVector * Mathf.Max(m_JumpHeight, 0f));
	}

	private void _SetOnSeat()
	{
		var ct = m_Decoparts.GetCatTransform(m_Param);
		SetPosition(ct.position + m_Decoparts.GetSitOffset(m_Param));
		SetRotate(ct.rotate);
	}

	private Vector3 _SeatPoint()
	{
		return m_Decoparts.GetCatTransform(m_Param).position;
	}

	private void _Leave()
	{
		if (m_OnBoard) {
			m_OnBoard = false;
			// The centre cat never called GetOn, so only an end cat calls GetOff.
			if (!IsCenter) {
				m_Decoparts.GetOff(m_Param);
			}
		}
		if (m_Used) {
			m_Used = false;
			m_Decoparts.EndUsed();
		}
	}
}
