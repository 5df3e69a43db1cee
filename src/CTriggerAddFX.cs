/*
 * Trigger that, on Start, has the UI manager spawn an effect by property id at a fixed world
 * position and rotation, kept for the given active time. Every input is fixed at construction, so
 * the effect does not follow any unit.
 */
using UnityEngine;

public class CTriggerAddFX : CTrigger
{
    Quaternion _qtSpawnDir;

    Vector3 _vecSpawnPos;
    string _strPropertyID;
    float _fActiveTime;

    public CTriggerAddFX(float fTriggerTime, string strPropertyID, Vector3 vecSpawnPos, Quaternion qtSpawnDir, float fActiveTime) : base(fTriggerTime, 0.0f)
    {
        _vecSpawnPos = vecSpawnPos;
        _qtSpawnDir = qtSpawnDir;
        _fActiveTime = fActiveTime;
        _strPropertyID = strPropertyID;
    }

    public override void Start()
    {
        var uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

        uiManager.AddFX(_strPropertyID, _vecSpawnPos, _qtSpawnDir, _fActiveTime);
    }
    public override void OnDestroy() { }
    public override void Update() { }
}
