/// <summary>
/// The steps of the final-shot replay that CReplayManager plays.
/// </summary>
public enum E_REPLAY_STATES
{
	REPLAY_NONE = 0,
	REPLAY_FINALSHOOT,
	REPLAY_PLAYWAIT,
	REPLAY_FINISH
}
