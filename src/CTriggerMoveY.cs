/*
 * Trigger that, on each Update, places a monster unit on the straight line from its starting
 * position to a fixed target. The fraction along the line comes from CDefine.CalPercent over the
 * trigger's time span. The start is taken from the unit's position on the first Update. Only
 * monster units are moved, and only their transform is set, with no NavMesh check.
 */
using UnityEngine;

public class CTriggerMoveY : CTrigger
{
    Vector3         _vecStartPos = Vector3.zero;
    Vector3         _vecTargetPos = Vector3.zero;

    public CTriggerMoveY(float fDuration, float fTriggerTime, int iSourceUnitId, Vector3 vecTargetPos) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _vecTargetPos = vecTargetPos;
    }

    public override void Start() { }

    public override void OnDestroy() { }

    public override void Update()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);

        if (unit != null)
        {
            if (_vecStartPos.Equals(Vector3.zero))
            {
                _vecStartPos = unit.Move.m_Position;
            }

            CDefine.s_fPercent = CDefine.CalPercent(FinishTime - StartTime, Time.time - StartTime);
            CDefine.VEC3_MOVE = _vecStartPos + ((_vecTargetPos - _vecStartPos) * CDefine.s_fPercent);

            if (unit.UnitType == CUnit.e_UnitType.monster)
            {
                unit.Visual.cGameObj.transform.position = CDefine.VEC3_MOVE;
            }
        }
    }
}
