/// <summary>
/// The user's shot launcher; bound to its unit once the unit is in play.
/// </summary>
public class CLauncherController
{
	private CUnit m_cUnit;

	public void SetUnit(CUnit unit)
	{
		m_cUnit = unit;
	}
}
