/*
 * Trigger that, on each Update, sets a texture alpha property on a visual's skinned meshes from
 * how much of the trigger's span has passed. Elapsed time is Time.time minus StartTime and the
 * span is FinishTime minus StartTime, so the elapsed argument grows as the trigger runs.
 */
using UnityEngine;

public class CTriggerSetSkinnedMeshTextureAlphaFadeIn : CTrigger
{
    short _shVisualSN;
    string _strPropertyID;

    public CTriggerSetSkinnedMeshTextureAlphaFadeIn(float fDuration, float fTriggerTime, short shVisualSN, string strPropertyID) : base(fDuration, fTriggerTime)
    {
        _shVisualSN = shVisualSN;
        _strPropertyID = strPropertyID;
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        float fDuration     = FinishTime - StartTime;
        float fTriggerTime  = Time.time - StartTime;

        // This uses the same argument order as the move triggers: span first, elapsed time second.
        float percent = CDefine.CalPercent(fDuration, fTriggerTime);

        var visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        visualManager.SetSkinnedMeshTextureAlpha
            (_shVisualSN
            , _strPropertyID
            , percent);
    }
}
