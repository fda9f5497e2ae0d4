/// <summary>
/// Phases of a round: waiting, playing, paused and finished.
/// </summary>
public enum GameState
{
	StandBy,
	Start,
	Pause,
	End
}
