/*
 * Trigger that, on each Update, snaps the unit's current rotation to a fixed Euler angle with no
 * interpolation. The base constructor receives fDuration plus 100.0f instead of the duration
 * itself. The mesh name is stored and exposed through meshLocalName, but this class never reads
 * it.
 */
using UnityEngine;

public class CTriggerImmediateRotation : CTrigger
{
    string _strMeshLocalName;
    Vector3 _vecEndRotation = Vector3.zero;

    public CTriggerImmediateRotation(float fDuration, float fTriggerTime, int iSourceUnitId, Vector3 vecEndRotation
        , string strMeshLocalName)
        : base(fDuration + 100.0f, fTriggerTime, iSourceUnitId)
    {
        _vecEndRotation = vecEndRotation;
        _strMeshLocalName = strMeshLocalName;
    }

    public string meshLocalName { get { return _strMeshLocalName; } set { _strMeshLocalName = value; } }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);

        if(unit != null)
            unit.Move.CurRotEuler = _vecEndRotation;
    }
}
