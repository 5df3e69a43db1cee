/*
 * Trigger that, on Start, asks the missile manager to fire one missile from the unit at Index
 * toward the defence unit. It holds every missile parameter from construction and passes them
 * through, turning the relative life time into an absolute end time. The source must exist, have a
 * Visual and not be marked dead. The target is looked up at fire time and passed without a null
 * check.
 */
using UnityEngine;

public class CTriggerCreateMissile : CTrigger
{
    string _strBindLocalName;
    string _strPropertyId;
    Vector3 _vecRelativePos;
    Vector3 _vecRelativeScale;
    int _iDefenceUnitId;
    int _iOffsetDistance;
    int _iMissileType;
    int _iSkillInfoIndex;
    float _fLifeTime;
    float _fSpeed;
    float _fScale;
    CUnit.e_UnitType _eSpawnClassType;

    // iOffsetDistance = 공격할 대상과의 몇 cm 거리인가?
    public CTriggerCreateMissile(float fTriggerTime, int iSourceUnitId, int iDefenceUnitId, Vector3 vecRelativePos, int iMissileType, int iSkillInfoIndex, string strPropertyId, int iOffsetDistance, float fSpeed, float fLifeTime
        , float fScale = 1.0f, string strBindLocalName = "", CUnit.e_UnitType eSpawnClassType = CUnit.e_UnitType.user, Vector3 vecRelativeScale = default(Vector3)) : base(fTriggerTime, 0.0f, iSourceUnitId)
    {
        // The constructor gives the base fTriggerTime as its first argument and 0.0f as its
        // second, with the source unit id third.
        _strPropertyId = strPropertyId;
        _strBindLocalName = strBindLocalName;
        _vecRelativePos = vecRelativePos;
        _iOffsetDistance = iOffsetDistance;
        _iMissileType = iMissileType;
        _iDefenceUnitId = iDefenceUnitId;
        _iSkillInfoIndex = iSkillInfoIndex;
        _fSpeed = fSpeed;
        _fLifeTime = fLifeTime;
        _fScale = fScale;
        _eSpawnClassType = eSpawnClassType;
        // When the caller omits vecRelativeScale it is Vector3.zero, and that value is passed on
        // unchanged.
        _vecRelativeScale = vecRelativeScale;
    }

    public override void Start()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);

        if (unit == null)
            return;

        if (unit.Visual == null)
            return;

        // A unit marked dead fires nothing, even if it still exists and has a visual.
        if (unit.UnitInfo.m_bDie)
            return;

        var missileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
        // Time.time + _fLifeTime turns the stored duration into an absolute time; for example, a
        // life time of 3 at Time.time 10 passes 13.
        missileManager.CreateMissile(unit, unitManager.GetUnit(_iDefenceUnitId), _vecRelativePos, _iMissileType, _iSkillInfoIndex, _strPropertyId, _iOffsetDistance, _fSpeed, Time.time + _fLifeTime, _fScale, _strBindLocalName, _eSpawnClassType, _vecRelativeScale);
    }

    public override void OnDestroy() { }
    public override void Update() { }
}
