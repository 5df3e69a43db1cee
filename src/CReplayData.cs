/// <summary>
/// Replay record data; callers name only its command kinds.
/// </summary>
public class CReplayData
{
	/// <summary>
	/// The replay command in force; normal is ordinary play, not a replay step.
	/// </summary>
	public enum eCommand
	{
		normal = 0
	}
}
