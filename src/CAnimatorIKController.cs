/*
 * Forwards each animator's IK pass to the owning CAnimatorController, which wires every child
 * animator through SetAnimatorController in its Start.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CAnimatorIKController : MonoBehaviour
{
    protected CAnimatorController m_AnimatorController;
    protected Animator m_Animator;

    public void SetAnimatorController(CAnimatorController Controller, Animator Animator)
    {
        m_AnimatorController = Controller;
        m_Animator = Animator;
    }

    void OnAnimatorIK(int layerIndex)
    {
        // Stays inert until wired.
        if (m_AnimatorController == null || m_Animator == null )
            return;

        m_AnimatorController.UpdateAnimatorIK(m_Animator);
    }
}
