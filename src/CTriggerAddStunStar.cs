/*
 * Trigger that, on each Update, asks the UI manager to show a stun-star icon over the unit at
 * Index, starting from the unit's current move position. Nothing is shown once the unit no longer
 * exists; Start and OnDestroy are empty.
 */
using UnityEngine;

public class CTriggerAddStunStar : CTrigger
{
    /// <summary>
    /// These defaults are always replaced by the constructor; when the caller omits them, the bone
    /// name is an empty string and the magnification is 1.
    /// </summary>
    float _fMaxSpawnYPos = 0.0f;
    float _fPositionMagnification = 1.0f;
    string _strIconResourceKey = string.Empty;
    string _strBoneName = string.Empty;

    public CTriggerAddStunStar(float fDuration, float fTriggerTime, int iSourceUnitId
        , string strIconResourceKey, float fMaxSpawnYPos
        , string strBoneName = "", float fPositionMagnification = 1.0f) : base(fDuration, fTriggerTime, iSourceUnitId)
    {
        _strIconResourceKey = strIconResourceKey;
        _fMaxSpawnYPos = fMaxSpawnYPos;
        _strBoneName = strBoneName;
        _fPositionMagnification = fPositionMagnification;
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        var unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        var unit = unitManager.GetUnit(Index);

        if (unit != null)
        {
            var uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
            // The position is read again on each call, so a unit that has moved gets the icon
            // placed from its latest position.
            uiManager.AddStunStar(unit, _strIconResourceKey, unit.Move.m_Position, _fMaxSpawnYPos, _strBoneName, _fPositionMagnification);
        }
    }
}
