/*
 * Trigger that moves a unit on each Update in one of two modes. When _fDistance is non-zero it
 * steps the unit along the heading _fRotation at _fDistance per second; otherwise it interpolates
 * linearly from a start point to _vecTargetPos over the trigger's time span. Object units are
 * placed directly, while other units only move to points that lie on the NavMesh. When a sampled
 * point lands too far away, FinishTime is set to now. Shared CDefine scratch fields hold the
 * working position and the hit.
 */
using UnityEngine;

public class CTriggerMove : CTrigger
{
    float _fRotation;
    float _fDistance;
    Vector3 _vecStartPos = Vector3.zero;
    Vector3 _vecTargetPos = Vector3.zero;

    public CTriggerMove(float fDuration, float fTriggerTime, int iSourceUnitId, float fRotation, float fDistance) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _fRotation              = fRotation;
        _fDistance              = fDistance;
    }

    public CTriggerMove(float fDuration, float fTriggerTime, int iSourceUnitId, Vector3 vecStartPos, Vector3 vecTargetPos) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        // A start of Vector3.zero counts as no start given, and Update then uses the unit's
        // position on its first call.
        _vecStartPos = vecStartPos;
        _vecTargetPos = vecTargetPos;
    }

    public CTriggerMove(float fDuration, float fTriggerTime, int iSourceUnitId, Vector3 vecTargetPos) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        // _fDistance stays 0, so this constructor selects interpolation mode, with the start taken
        // from the unit's position.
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
            if (_fDistance != 0.0f)
            {
                CDefine.VEC3_MOVE = Vector3.zero;
                // x moves by minus cos and z by plus sin of the angle in radians, scaled by frame
                // time. For example, distance 2, rotation 0 and delta 0.5 move x by -1 and z by 0.
                // y stays 0 from the reset above.
                CDefine.VEC3_MOVE.x = unit.Move.m_Position.x - (_fDistance * Mathf.Cos(_fRotation) * Time.deltaTime);
                CDefine.VEC3_MOVE.z = unit.Move.m_Position.z + (_fDistance * Mathf.Sin(_fRotation) * Time.deltaTime);

                if (unit.UnitType == CUnit.e_UnitType.Object)
                {
                    // Object units skip the NavMesh check, and only their transform is set.
                    unit.Visual.cGameObj.transform.position = CDefine.VEC3_MOVE;
                }
                else
                {
                    // This finds the nearest NavMesh point within 100 units. If none is found, the
                    // unit does not move this frame and FinishTime is left alone.
                    if (NavMesh.SamplePosition(CDefine.VEC3_MOVE, out CDefine.NAVMESH_HIT, 100.0f, NavMesh.AllAreas))
                    {
                        // 움직일 수 있는 좌표가 있으면.
                        if (CDefine.GetDistance2D(CDefine.VEC3_MOVE, CDefine.NAVMESH_HIT.position) < 0.1f)
                        {
                            CDefine.VEC3_MOVE = CDefine.NAVMESH_HIT.position;
                            // Both the transform and the unit's stored move position get the
                            // snapped point, so the next step starts from it.
                            unit.Visual.cGameObj.transform.position = unit.Move.m_Position = CDefine.VEC3_MOVE;
                        }
                        else
                        {
                            // The nearest mesh point is 0.1 or more away in 2D, so instead of
                            // moving, FinishTime is set to the current time to cut the move short.
                            FinishTime = Time.time;
                        }
                    }
                }
            }
            else
            {
                // The first call in this mode fixes the start to the unit's position; a start
                // passed in as exactly zero is treated the same way.
                if (_vecStartPos.Equals(Vector3.zero))
                {
                    _vecStartPos = unit.Move.m_Position;
                }

                // CalPercent gets the span first and the elapsed time second. Its result scales
                // the start-to-target offset, so 0 gives the start and 1 gives the target.
                CDefine.s_fPercent = CDefine.CalPercent(FinishTime - StartTime, Time.time - StartTime);
                CDefine.VEC3_MOVE = _vecStartPos + ((_vecTargetPos - _vecStartPos) * CDefine.s_fPercent);


                if (unit.UnitType == CUnit.e_UnitType.Object)
                {
                    unit.Visual.cGameObj.transform.position = CDefine.VEC3_MOVE;
                }
                else
                {
                    if (NavMesh.SamplePosition(CDefine.VEC3_MOVE, out CDefine.NAVMESH_HIT, 100.0f, NavMesh.AllAreas))
                    {
                        if (CDefine.GetDistance2D(CDefine.VEC3_MOVE, CDefine.NAVMESH_HIT.position) < 0.1f)
                        {
                            CDefine.VEC3_MOVE = CDefine.NAVMESH_HIT.position;

                            unit.Visual.cGameObj.transform.position = unit.Move.m_Position = CDefine.VEC3_MOVE;
                        }
                        else
                        {
                            // Same as the distance mode: an off-mesh point stops the move by
                            // setting FinishTime to now.
                            FinishTime = Time.time;
                        }
                    }
                }
            }
        }
    }
}
