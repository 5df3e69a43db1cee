/// <summary>
/// Trigger that, on Start, removes the unit at Index through the unit manager; Update and OnDestroy
/// do nothing.
/// </summary>
public class CTriggerRemoveUnit : CTrigger
{
    public CTriggerRemoveUnit(float fDuration, float fTriggerTime, int iSourceUnitId) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
    }

    public override void OnDestroy() { }
    public override void Update() { }

    public override void Start()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        unitManager.RemoveUnit(Index);
    }
}
