/// <summary>
/// The shared ball-toss round: closed (ACCEPTING_NEVER) until a game enters, then taking entries,
/// waiting for every entrant to be ready, counting down, playing and showing the result.
/// </summary>
public enum BallTossGameManagerState
{
	ACCEPTING_NEVER,
	ACCEPTING,
	WAIT_ALL_READY,
	COUNTDOWN,
	GAMING,
	RESULTING,
}
