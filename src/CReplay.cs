/// <summary>
/// Holds a replay's play time and a flag for saving it.
/// </summary>
public class CReplay
{
	public float playTime;

	public bool saveReplay;

	public CReplay()
	{
	}

	public void OnDestroy()
	{
	}
}
