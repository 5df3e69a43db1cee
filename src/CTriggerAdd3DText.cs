/// <summary>
/// Trigger that, on Start, asks the UI manager to show a 3D text built from the stored data string.
/// The text is offset by the gap vector and uses the stored string and crit flag. Update and
/// OnDestroy do nothing, so the text is added once.
/// </summary>
public class CTriggerAdd3DText : CTrigger
{
    string _strData;
    bool _bCrit;

    UnityEngine.Vector3 _vecGap;
    string _strCyper;

    public CTriggerAdd3DText(float fDuration, float fTriggerTime, string strData, UnityEngine.Vector3 vecGap, string strCyper, bool bCrit = false) : base(fDuration, fTriggerTime, 0)
    {
        _strCyper = strCyper;
        _vecGap = vecGap;
        _strData = strData;
        _bCrit = bCrit;
    }

    public override void Start()
    {
        var uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        uiManager.Add3DText(_strData, _vecGap, _strCyper, _bCrit);
    }

    public override void OnDestroy() { }
    public override void Update() { }
}
