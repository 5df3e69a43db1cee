/*
 * Trigger that, on each Update, asks the visual manager, fetched through MI_START_INIT, to restore
 * the shader of the stored visual. In pvp maps it first restores the visual whose index is the
 * user's active pet index. This matches the pet step of CTriggerChangeShaderColor, so both visuals
 * are handled the same way.
 */
using UnityEngine;

public class CTriggerRestoreShader : CTrigger
{
    short _shVisualSN;

    public CTriggerRestoreShader(float fDuration, float fTriggerTime, int iSourceUnitId, short shVisualSN) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _shVisualSN = shVisualSN;
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        var visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        if (CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
        {
            var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
            // A source unit that is gone has no item to restore.
            var unit = unitManager.GetUnit(Index);

            // 캐릭터고 아이템이 있으면.
            if (unit != null && unit.UnitType == CUnit.e_UnitType.user
                && unit.PlayerInfo != null
                && unit.PlayerInfo.m_PetInfo != null)
            {
                // The pet's m_ActiveIndex is passed where a visual serial number goes.
                visualManager.RestoreShader(unit.PlayerInfo.m_PetInfo.m_ActiveIndex);
            }
        }

        // This runs in every map type, and in pvp it comes after the pet visual.
        visualManager.RestoreShader(_shVisualSN);
    }
}
