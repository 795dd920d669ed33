/// <summary>
/// One ball-toss booth in the shared round: idle, entered and ready, playing, and showing its result.
/// </summary>
public enum BallTossGameState
{
	NONE,
	WAIT_READY,
	PLAYING,
	FINISH,
}
