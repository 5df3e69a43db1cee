/// <summary>
/// Trigger whose start clears missiles through the missile manager; its update and destroy do
/// nothing.
/// </summary>
public class CTriggerClearMissile : CTrigger
{
	public CTriggerClearMissile(float time_1, float time_2) : base ( time_1, time_2 ) {}
	public override void OnDestroy() {}
	public override void Update() {}
	public override void Start() {
		// The cast throws if the manager registered under this ID is not a CMissileManager.
		CMissileManager missileManager = (CMissileManager)Manager( CManager.EManagerID.MI_MISSILE_MANAGER );
		missileManager.ClearMissile();
	}
}
