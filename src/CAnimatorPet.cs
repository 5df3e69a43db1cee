using UnityEngine;

/// <summary>
/// Animator of a pet model. A pet has no CUnit, so its motions play at the pet's own speed
/// multiplier.
/// </summary>
[RequireComponent(typeof(Animator))]
public class CAnimatorPet : CAnimatorController
{
    private CPetInfo m_PetInfo;

    private e_State m_eStartState = e_State.None;

    /// <summary>
    /// Links the pet and the motion it starts with. Before Start has set up the animators the
    /// motion is kept and played from Start.
    /// </summary>
    public void SetPetInfo(CPetInfo petInfo, e_State eState)
    {
        m_PetInfo = petInfo;
        m_eStartState = eState;

        if (m_Animator != null)
        {
            SetAnimState(eState, true);
            ResetAnimSpeed(eState);
        }
    }

    new void Start()
    {
        base.Start();

        if (m_eStartState != e_State.None)
        {
            SetAnimState(m_eStartState, true);
            ResetAnimSpeed(m_eStartState);
        }
    }

    public override void ResetAnimSpeed(e_State eState)
    {
        if (m_PetInfo == null)
            return;

        SetSpeed(m_PetInfo.m_iSpeed);
    }
}
