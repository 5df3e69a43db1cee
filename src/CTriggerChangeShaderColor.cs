/*
 * Trigger that, on each Update, changes shader colour properties on a visual through the visual
 * manager, fetched via MI_START_INIT. Up to three property names are passed with two colours. The
 * third name defaults to empty and the second colour to default(Color), which is zero in every
 * channel. In pvp maps the same change is first applied to the visual whose index is the source
 * player's active pet index, then to the stored visual.
 */
using UnityEngine;

public class CTriggerChangeShaderColor : CTrigger
{
    short _shVisualSN;
    Color _colorChange;
    Color _colorChange2;
    string _strPropertyName = string.Empty;
    string _strPropertyName2 = string.Empty;
    string _strPropertyName3 = string.Empty;

    public CTriggerChangeShaderColor(float fDuration, float fTriggerTime, int iSourceUnitId, short shVisualSN, string strPropertyName, string strPropertyName2, Color colorChange
        , string strPropertyName3 = "", Color colorChange2 = default(Color)) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _shVisualSN = shVisualSN;
        _strPropertyName = strPropertyName;
        _strPropertyName2 = strPropertyName2;
        _colorChange = colorChange;
        _strPropertyName3 = strPropertyName3;
        _colorChange2 = colorChange2;
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        var visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        // Only pvp maps also recolour the player's pet visual; every other map type changes just
        // the stored visual.
        if(CSingleton<CClient>.Instance.GameMode.GetMapType() == stMapInfo.e_Type.pvp)
        {
            var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
            // A source unit that is gone has no item to recolour.
            var unit = unitManager.GetUnit(Index);

            // 캐릭터고 아이템이 있으면.
            if(unit != null && unit.UnitType == CUnit.e_UnitType.user 
                && unit.PlayerInfo != null
                && unit.PlayerInfo.m_PetInfo != null)
            {
                // The pet's m_ActiveIndex is passed where the visual serial number goes, with the
                // same properties and colours as the stored visual.
                visualManager.ChangeShaderColor(unit.PlayerInfo.m_PetInfo.m_ActiveIndex, _strPropertyName
                    , _strPropertyName2, _colorChange
                    , _strPropertyName3, _colorChange2);
            }
        }

        // This runs in every map type, and in pvp it comes after the pet visual.
        visualManager.ChangeShaderColor(_shVisualSN, _strPropertyName
            , _strPropertyName2, _colorChange
            , _strPropertyName3, _colorChange2);
    }
}
