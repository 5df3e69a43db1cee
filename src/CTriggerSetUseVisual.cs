/// <summary>
/// Trigger that, on each Update, sets the use flag of the visual with the stored serial number to
/// the stored value, through the visual manager fetched via MI_START_INIT.
/// </summary>
public class CTriggerSetUseVisual : CTrigger
{
    short _shVisualSN;
    bool _bActiveFlag;

    public CTriggerSetUseVisual(float fDuration, float fTriggerTime, short shVisualSN, bool bActiveFlag) : base(fDuration, fTriggerTime)
    {
        _shVisualSN = shVisualSN;
        _bActiveFlag = bActiveFlag;
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        var visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        visualManager.SetUseVisual(_shVisualSN, _bActiveFlag);
    }
}
