/*
 * Trigger that, on each Update, sets the camera shake range and period from its own values, then
 * starts an up-down or left-right shake for the stored shake duration. The shake duration is
 * separate from the duration given to the base constructor, and it is passed again on every
 * Update.
 */
using UnityEngine;

public class CTriggerShakeCamera : CTrigger
{
    public enum e_ShakeDirection
    {
        upDown,
        leftRight,
    }

    float _fShakeRange;
    float _fShakePeriodPerSec;
    float _fShakeDuration;

    /// <summary>
    /// This initial value is always replaced by the constructor; both enum members are handled in
    /// the switch in Update.
    /// </summary>
    e_ShakeDirection _eShakeDirection = e_ShakeDirection.leftRight;

    public CTriggerShakeCamera(float fDuration, float fTriggerTime, float fShakeRange, float fShakePeriodPerSec, float fShakeDuration, e_ShakeDirection eShakeDirection)
        : base(fDuration, fTriggerTime)
    {
        _fShakeRange = fShakeRange;
        _fShakePeriodPerSec = fShakePeriodPerSec;
        _fShakeDuration = fShakeDuration;
        _eShakeDirection = eShakeDirection;
    }

    public override void Start() { }
    public override void OnDestroy() { }
    public override void Update()
    {
        var cameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);

        // 해당 트리거에서 설정한 흔들림 범위로 바꾸고
        cameraManager.SetShakeOption(_fShakeRange, _fShakePeriodPerSec);

        // A value outside the two members starts no shake, although the options above are still
        // set.
        switch (_eShakeDirection)
        {
            case e_ShakeDirection.upDown:
                cameraManager.StartUpDownShake(_fShakeDuration);
                break;
            case e_ShakeDirection.leftRight:
                cameraManager.StartLeftRightShake(_fShakeDuration);
                break;
        }
    }
}
