/// <summary>
/// Trigger that, on every Update, checks the unit at Index and, while it exists and its table row
/// has bCount set, adds one to the map manager's remove count for that row's index. A missing unit
/// is skipped silently, and each Update that passes the checks adds another one.
/// </summary>
public class CTriggerAddRemoveCount : CTrigger
{
    public CTriggerAddRemoveCount(float fDuration, float fTriggerTime, int iSourceUnitId) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);

        if(unit != null)
        {
            if(unit.ExcelInfo.bCount == true)
            {
                var mapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);

                mapManager.AddRemoveCount(unit.ExcelInfo.nIndex, 1);
            }
        }
    }
}
