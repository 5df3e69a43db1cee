/// <summary>
/// Buff state a unit carries; holds the count of map steps the unit has completed.
/// </summary>
public class CBuffManager
{
	public int mnStep;
}
