/// <summary>
/// Action events a unit plays; while one runs, the unit cannot arm a skill.
/// </summary>
public class CActionEventManager
{
	public bool m_bCurrentAction;
}
