using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A ball-toss booth. A tap enters it in the shared round (BallTossGameManager); when the round
/// starts the booth throws balls at its target one after another, and each ball that goes in is
/// kept under the success pool (the target and the round's result count them). The booth with the
/// most balls in wins the round; the balls are cleared when the round is over.
/// </summary>
public class BallTossGame : MonoBehaviour
{
	public BallTossGameState m_State = BallTossGameState.NONE;

	public GameObject m_SuccessBallPool;

	[SerializeField]
	private GameObject m_FailedBallPool;

	[SerializeField]
	private GameObject m_Ball;

	[SerializeField]
	private Transform m_ThrowPoint;

	[SerializeField]
	private Transform m_Target;

	[SerializeField]
	private float m_ThrowInterval = 0.8f;

	[SerializeField]
	private float m_ThrowTime = 0.5f;

	[SerializeField]
	private float m_SuccessRate = 0.5f;

	// How far off the target a missed ball lands.
	[SerializeField]
	private float m_MissOffset = 1.0f;

	[SerializeField]
	private TextMeshHelper m_CountDownText;

	[SerializeField]
	private GameObject m_WinEffect;

	private float m_ThrowTimer;

	private void OnTap()
	{
		Entry();
	}

	/// <summary>Enters the booth in the round (only while it is idle).</summary>
	public void Entry()
	{
		if (m_State != BallTossGameState.NONE)
		{
			return;
		}
		_ClearBalls();
		Singleton<BallTossGameManager>.I.EntryToGame(this);
		m_State = BallTossGameState.WAIT_READY;
	}

	private void OnDisable()
	{
		if (m_State != BallTossGameState.NONE && BallTossGameManager.I != null)
		{
			BallTossGameManager.I.AbstentionGame(this);
		}
		m_State = BallTossGameState.NONE;
	}

	private void Update()
	{
		if (m_State == BallTossGameState.NONE)
		{
			return;
		}
		BallTossGameManager manager = Singleton<BallTossGameManager>.I;
		BallTossGameManagerState round = manager.m_State;

		switch (m_State)
		{
		case BallTossGameState.WAIT_READY:
			_ShowCountDown(round == BallTossGameManagerState.COUNTDOWN ? manager.GetCountDown().ToString() : null);
			if (round == BallTossGameManagerState.GAMING)
			{
				_ShowCountDown(null);
				m_ThrowTimer = 0.0f;
				m_State = BallTossGameState.PLAYING;
			}
			else if (round == BallTossGameManagerState.ACCEPTING_NEVER)
			{
				// The round was dropped.
				_ShowCountDown(null);
				m_State = BallTossGameState.NONE;
			}
			break;

		case BallTossGameState.PLAYING:
			if (round != BallTossGameManagerState.GAMING)
			{
				m_State = BallTossGameState.FINISH;
				if (m_WinEffect != null)
				{
					m_WinEffect.SetActive(manager.IsMost(this));
				}
				break;
			}
			m_ThrowTimer -= Time.deltaTime;
			if (m_ThrowTimer <= 0.0f)
			{
				m_ThrowTimer = m_ThrowInterval;
				_Throw();
			}
			break;

		case BallTossGameState.FINISH:
			if (round == BallTossGameManagerState.ACCEPTING_NEVER || round == BallTossGameManagerState.ACCEPTING)
			{
				if (m_WinEffect != null)
				{
					m_WinEffect.SetActive(false);
				}
				_ClearBalls();
				m_State = BallTossGameState.NONE;
			}
			break;
		}
	}

	// A ball flies from the throw point to the target (or beside it) and stays in its pool.
	private void _Throw()
	{
		if (m_Ball == null || m_SuccessBallPool == null)
		{
			return;
		}
		bool success = Random.value < m_SuccessRate;
		GameObject pool = success ? m_SuccessBallPool : m_FailedBallPool;
		if (pool == null)
		{
			return;
		}

		GameObject ball = (GameObject)Instantiate(m_Ball);
		ball.name = m_Ball.name;
		ball.transform.parent = pool.transform;
		ball.transform.position = (m_ThrowPoint != null) ? m_ThrowPoint.position : transform.position;
		ball.transform.localScale = Vector3.one;
		ball.SetActive(true);

		Vector3 to = (m_Target != null) ? m_Target.position : pool.transform.position;
		if (!success)
		{
			Vector2 offset = Random.insideUnitCircle.normalized * m_MissOffset;
			to += new Vector3(offset.x, offset.y, 0.0f);
		}
		iTween.MoveTo(ball, iTween.Hash("position", to, "time", m_ThrowTime, "easetype", iTween.EaseType.easeOutQuad));
	}

	private void _ClearBalls()
	{
		foreach (GameObject pool in new GameObject[] { m_SuccessBallPool, m_FailedBallPool })
		{
			if (pool == null)
			{
				continue;
			}
			// Taken out at once, so the counts read zero in the same frame.
			foreach (Transform ball in new List<Transform>(pool.transform.Cast<Transform>()))
			{
				ball.parent = null;
				Destroy(ball.gameObject);
			}
		}
	}

	private void _ShowCountDown(string text)
	{
		if (m_CountDownText == null)
		{
			return;
		}
		m_CountDownText.gameObject.SetActive(text != null);
		if (text != null)
		{
			m_CountDownText.SetText(text);
		}
	}
}
