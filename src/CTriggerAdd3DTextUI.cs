/*
 * Trigger that, on Start, asks the UI manager to add a named 3D text UI element at the gap offset
 * with the stored string. All the work happens there once; Update and OnDestroy are empty.
 */
using UnityEngine;

public class CTriggerAdd3DTextUI : CTrigger
{
    string _strCyper;
    string _strUIName;
    Vector3 _vecGap;

    public CTriggerAdd3DTextUI(float fDuration, float fTriggerTime, string strUIName, Vector3 vecGap, string strCyper) : base(fDuration, fTriggerTime, 0)
    {
        _strCyper = strCyper;
        _strUIName = strUIName;
        _vecGap = vecGap;
    }

    public override void Start()
    {
        var uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

        uiManager.Add3DTextUI(_strUIName, _vecGap, _strCyper);
    }
    public override void OnDestroy() { }
    public override void Update() { }
}
