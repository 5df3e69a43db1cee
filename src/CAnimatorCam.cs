/*
 * Drives a camera offset from animation. While the animator's layer-0 state is tagged AttackShoot,
 * UpdateState copies the animator's root rotation and position each frame. After the state returns
 * to Idle, it blends those offsets down to zero over DURATION_NORMALIZE seconds. ApplyToCam adds
 * the current offsets to the transform, and UpdateState's result tells whether an offset is in
 * play.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CAnimatorCam : CAnimatorController
{
    /// <summary>
    /// Seconds taken to blend the shoot offset back to zero; also the divisor of the blend factor.
    /// </summary>
    private const float DURATION_NORMALIZE = 0.2f;

    private float fBursterShakingTime = 0.0f;

    private Vector3 vecNormalizeStartRotation = Vector3.zero;
    private Vector3 vecNormalizeStartLocation = Vector3.zero;
    private Vector3 vecPreRootMotionRotation = Vector3.zero;
    private Vector3 vecPreRootMotionPosition = Vector3.zero;

    // Use this for initialization
    new void Start()
    {
        // Runs first so m_Animator and m_Animators exist, since SetAnimState and SetAnimSubState
        // do nothing without m_Animator.
        base.Start();

        this.SetAnimState(e_State.Idle);
        this.SetAnimSubState(0);

        vecNormalizeStartRotation = Vector3.zero;
        vecNormalizeStartLocation = Vector3.zero;
        vecPreRootMotionRotation = Vector3.zero;
        vecPreRootMotionPosition = Vector3.zero;
        fBursterShakingTime = 0.0f;

    }

    public bool UpdateState()
    {
        if (this.m_Animator == null)
            return false;

        e_State eCurState = this.GetAnimState();
        // None (an unknown tag) keeps the previous state, and only a real change runs the entry
        // handling below.
        if (eCurState != e_State.None && eCurState != eAnimState)
        {
            eAnimState = eCurState;
            eAnimOldState = eCurState;
            switch (eAnimState)
            {
                case e_State.AttackShoot:
                    // Entering the shoot state writes Max to iState, which SetAnimState does not
                    // remember; no offset is recorded on this frame.
                    SetAnimState(e_State.Max);
                    return false;
                case e_State.Idle:
                    // A nonzero leftover offset starts the blend-out. Angles are mapped to (-180,
                    // 180] so the blend turns the short way: 350 becomes -10 rather than sweeping
                    // back through 340 degrees.
                    if (vecPreRootMotionRotation != Vector3.zero || vecPreRootMotionPosition != Vector3.zero)
                    {   
                        fBursterShakingTime = DURATION_NORMALIZE;
                        vecNormalizeStartRotation = NormalizeAngle(vecPreRootMotionRotation );
                        vecNormalizeStartLocation = vecPreRootMotionPosition;
                    }
                    this.SetAnimSubState(0);
                    break;
            }
        }

        switch (eAnimState)
        {
            case e_State.AttackShoot:
                vecPreRootMotionRotation = m_Animator.rootRotation.eulerAngles;
                vecPreRootMotionPosition = m_Animator.rootPosition;
                return true;
            default:
                {
                    if (fBursterShakingTime <= 0.0f)
                        return false;

                    fBursterShakingTime -= Time.deltaTime;
                    if (fBursterShakingTime <= 0.0f)
                    {
                        fBursterShakingTime = 0.0f;
                        return false;
                    }

                    // The blend factor is the remaining fraction: with 0.05 s left it is 0.05 /
                    // 0.2 = 0.25 between zero and the start value.
                    vecPreRootMotionRotation = CDefine.LerpVector3(Vector3.zero, vecNormalizeStartRotation, fBursterShakingTime / DURATION_NORMALIZE);
                    vecPreRootMotionPosition = CDefine.LerpVector3(Vector3.zero, vecNormalizeStartLocation, fBursterShakingTime / DURATION_NORMALIZE );

                    return true;
                }
        }

    }

    public void ApplyToCam()
    {
        // The offset is read in the transform's local space, and the position moves before the
        // rotation, so it uses the unrotated axes.
        gameObject.transform.position = gameObject.transform.TransformPoint(vecPreRootMotionPosition);
        gameObject.transform.Rotate(vecPreRootMotionRotation);
    }

    private Vector3 NormalizeAngle(Vector3 angle)
    {
        angle.x = NormalizeAngle(angle.x);
        angle.y = NormalizeAngle(angle.y);
        angle.z = NormalizeAngle(angle.z);

        return angle;
    }

    /// <summary>
    /// Wraps into [0, 360), then folds values above 180 to negative: 720 gives 0, -30 gives -30,
    /// 190 gives -170.
    /// </summary>
    private float NormalizeAngle(float angle)
    {
        while (angle >= 360)
            angle = angle - 360;
        while (angle < 0)
            angle = angle + 360;

        float fResult = 0;
        if (angle > 180)
            fResult = angle - 360;
        else
            fResult = angle;

        return fResult;
    }
}
