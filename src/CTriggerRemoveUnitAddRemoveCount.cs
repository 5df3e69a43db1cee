/*
 * Trigger that, on Update, counts and then removes the unit at Index. If its table row has bCount
 * set, the map manager's remove count for that row's index grows by one, and then the unit is
 * removed. A missing unit is skipped.
 */
using UnityEngine;

public class CTriggerRemoveUnitAddRemoveCount : CTrigger
{
    public CTriggerRemoveUnitAddRemoveCount(float fDuration, float fTriggerTime, int iSourceUnitId) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);

        if (unit == null)
            return;

        if(unit.ExcelInfo.bCount == true)
        {
            var mapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);

            mapManager.AddRemoveCount(unit.ExcelInfo.nIndex, 1);
        }

        // Removal happens whether or not the unit was counted.
        unitManager.RemoveUnit(Index);
    }
}
