/// <summary>
/// Trigger that, on each Update, asks the visual manager (fetched through MI_START_INIT) to destroy
/// the visual with the stored serial number; it holds no unit id.
/// </summary>
public class CTriggerDestroyVisual : CTrigger
{
    short _shVisualSN;

    public CTriggerDestroyVisual(float fDuration, float fTriggerTime, short shVisualSN) : base(fDuration, fTriggerTime)
    {
        _shVisualSN = shVisualSN;
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        var visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        visualManager.DestroyVisual(_shVisualSN);
    }
}
