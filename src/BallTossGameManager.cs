/*
 * Runs one shared round for registered BallTossGame players as a state machine stepped in Update.
 * Players join through EntryToGame and leave through AbstentionGame, an accept timer runs, and the
 * round then waits until every entrant's m_State is WAIT_READY. After a countdown it plays until
 * some entrant's success pool holds m_GameSetCount children, then shows results and clears the
 * entrants. The winner from Judge1st stays in m_Most for IsMost.
 */
using UnityEngine;
using System.Collections.Generic;


public class BallTossGameManager : Singleton<BallTossGameManager> {

	public BallTossGameManagerState m_State;

	[SerializeField] private float m_AcceptCountDown;
	[SerializeField] private float m_StartCountDown;
	[SerializeField] private float m_ResultingCountDown;

	[SerializeField] private int m_GameSetCount = 20;
	[SerializeField] private float m_AcceptCountDownLimit = 10;
	[SerializeField] private float m_StartCountDownLimit = 10;
	[SerializeField] private float m_ResultingCountDownLimit = 3;

	[SerializeField] private List<BallTossGame> m_Entered;
	private BallTossGame m_Most;

	protected override void Initialize ()
	{
		this.m_State = BallTossGameManagerState.ACCEPTING;
		this.m_AcceptCountDown = 0;
		this.m_StartCountDown = 0;
		this.m_ResultingCountDown = 0;
	}

	public void EntryToGame( BallTossGame ballTossGame )
	{
		lock(this)
		{
			// ACCEPTING_NEVER is the idle state, and the first entry after it restarts the accept
			// timer from m_AcceptCountDownLimit; a join in any other state only adds the player.
			if( this.m_State == BallTossGameManagerState.ACCEPTING_NEVER )
			{
				this.m_AcceptCountDown = this.m_AcceptCountDownLimit;
				this.m_State = BallTossGameManagerState.ACCEPTING;
			}
			
			if( ! this.m_Entered.Contains(ballTossGame) )
			{
				this.m_Entered.Add(ballTossGame);
			}
		}
	}

	public int GetCountDown()
	{
		// Whole seconds left in the start countdown, e.g. 9.7 gives 9.
		return Mathf.FloorToInt( this.m_StartCountDown );
	}

	public bool AbstentionGame( BallTossGame ballTossGame )
	{
		lock(this)
		{
			if( this.m_Entered.Contains(ballTossGame) )
			{
				this.m_Entered.Remove(ballTossGame);
				return true;
			}
			return false;
		}
	}

	public bool IsMost( BallTossGame ballTossGame )
	{
		if( this.m_Most == null )
			return false;

		return this.m_Most == ballTossGame;
	}
	
	void Update ()
	{
		// Only these three states fall back to idle once everyone has left. An empty list in
		// COUNTDOWN still reaches GAMING, where IsGameEnd treats an empty list as finished.
		if( this.m_Entered.Count == 0 )
		{
			if( this.m_State == BallTossGameManagerState.WAIT_ALL_READY ||
			    this.m_State == BallTossGameManagerState.GAMING ||
			    this.m_State == BallTossGameManagerState.RESULTING 
			   )
			{
				this.m_State = BallTossGameManagerState.ACCEPTING_NEVER;
			}
		}

		if( this.m_State == BallTossGameManagerState.ACCEPTING_NEVER )
		{

		}

		// The state checks are separate ifs in order, so transitions chain within one frame, e.g.
		// the accept timer expiring and the ready check both run in the same Update.
		if( this.m_State == BallTossGameManagerState.ACCEPTING )
		{
			this.m_AcceptCountDown -= Time.deltaTime;
			if( this.m_AcceptCountDown <= 0 )
			{
				this.m_State = BallTossGameManagerState.WAIT_ALL_READY;
			}
		}

		if( this.m_State == BallTossGameManagerState.WAIT_ALL_READY )
		{
			bool bAllReady = true;
			foreach( var iter in this.m_Entered )
			{
				if( iter.m_State != BallTossGameState.WAIT_READY )
				{
					bAllReady = false;
					break;
				}
			}
			if( bAllReady == true )
			{
				this.m_StartCountDown = this.m_StartCountDownLimit;
				this.m_State = BallTossGameManagerState.COUNTDOWN;
			}
		}
		if( this.m_State == BallTossGameManagerState.COUNTDOWN )
		{
			this.m_StartCountDown -= Time.deltaTime;
			if( this.m_StartCountDown <= 0 )
			{
				this.m_State = BallTossGameManagerState.GAMING;
			}
		}
		if( this.m_State == BallTossGameManagerState.GAMING )
		{
			if( IsGameEnd() )
			{
				this.m_ResultingCountDown = this.m_ResultingCountDownLimit;
				this.m_State = BallTossGameManagerState.RESULTING;
				this.m_Most = Judge1st();
			}
		}
		if( this.m_State == BallTossGameManagerState.RESULTING )
		{
			this.m_ResultingCountDown -= Time.deltaTime;
			if( this.m_ResultingCountDown <= 0 )
			{
				// m_Most is not reset here, so IsMost keeps reporting the last winner until the
				// next round is judged.
				this.m_State = BallTossGameManagerState.ACCEPTING_NEVER;
				this.m_Entered.Clear();
			}
		}
	}

	private bool IsGameEnd()
	{
		if( this.m_Entered.Count == 0 )
		{
			return true;
		}
		else
		{
			foreach( var iter in this.m_Entered )
			{
				if( iter.m_SuccessBallPool != null )
				{
					// The first entrant whose pool has at least m_GameSetCount children (20 by
					// default) ends the round; entrants without a pool are skipped.
					if( this.m_GameSetCount <= iter.m_SuccessBallPool.transform.childCount )
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	private BallTossGame Judge1st()
	{
		BallTossGame ballTossGame = null;
		foreach( var iter in this.m_Entered )
		{
			if( ballTossGame == null )
			{
				if( iter.m_SuccessBallPool != null )
				{
					ballTossGame = iter;
				}
			}
			else
			{
				// Because the test is <=, a later entrant with an equal count takes the lead, so
				// ties go to the last one in the list; the result is null if no entrant has a
				// pool.
				if( iter.m_SuccessBallPool != null && ballTossGame.m_SuccessBallPool.transform.childCount <= iter.m_SuccessBallPool.transform.childCount )
				{
					ballTossGame = iter;
				}
			}
		}
		return ballTossGame;
	}
}
