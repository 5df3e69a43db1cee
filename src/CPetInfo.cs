/*
 * Moves a pet along a named list of map regen points in PvP play and pushes its position to the
 * visual manager every frame. ResetPath loads the list and resets the timer, the index, the
 * animation and the velocity. Update spends each point's fActionTime moving toward that point,
 * then advances to the next one; after the last point the path is cleared and the pet stops.
 * ResetMoveSpeed and ResetPetAnimState both read the point at m_iCurPathIndex, so the path and the
 * index must be set before they run.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPetInfo
{
	private List<stMapRegen> m_CurMoveRegenPath = null;
    private List<CManager> m_ManagerList;

    private CAnimatorPet m_AnimUpdaterPet;
    private CVisual m_Model;

    /// <summary>
    /// Visual id that Update passes to CVisualManager.SetPosition.
    /// </summary>
    private short m_iActiveIndex;
    
    private Vector3 m_vMoveDir = Vector3.zero;
    private Vector2 m_MoveDirection2D;
    private Vector3 m_PositionCalc;
    private Vector3 m_vMoveVelocity;

    /// <summary>
    /// Multiplier on the path velocity in Update; 1 covers each segment in exactly its fActionTime.
    /// </summary>
    private float m_MoveSpeed = 1f;

    private bool m_bMoveUpDown;
    private bool m_bReturn;
    
    /// <summary>
    /// Ground-plane speed toward the current point, set by ResetMoveSpeed and zero when the pet has
    /// no segment.
    /// </summary>
    private float m_fMoveSpeed;
    private float m_fMoveSpeedPassTime;

    private int m_iCurPathIndex = 0;
       

    public CPetInfo()
    {
    }

    public void OnDestroy()
    {
    }

    public void Init()
    {
    }

    public CAnimatorPet m_AnimUpdater
    {
        set { m_AnimUpdaterPet = value; }
        get { return m_AnimUpdaterPet; }
    }

    public CVisual m_PetModel
    {
        set { m_Model = value; }
        get { return m_Model; }
    }

    public short m_ActiveIndex
    {
        set { m_iActiveIndex = value; }
        get { return m_iActiveIndex; }
    }	

	public Vector3 m_vDirection
	{
		set{ m_vMoveDir = value; }
		get{ return m_vMoveDir;	}
	}
    
    public Vector2 m_MoveDirection
    {
        set { m_MoveDirection2D = value; }
        get { return m_MoveDirection2D; }
    }

    public Vector3 m_Position
    {
        set { m_PositionCalc = value; }
        get { return m_PositionCalc; }
    }

    public bool m_MoveUpDown
    {
        set { m_bMoveUpDown = value; }
        get { return m_bMoveUpDown; }
    }

    public bool m_Return
    {
        set { m_bReturn = value; }
        get { return m_bReturn; }
    }

    public float m_fSpeed
    {
        set { m_fMoveSpeed = value; }
        get { return m_fMoveSpeed; }
    }

    public float m_iSpeed
    {
        set { m_MoveSpeed = value; }
        get { return m_MoveSpeed; }
    }

    public List<CManager> m_manager
    {
        set { m_ManagerList = value; }
        get { return m_ManagerList; }
    }

    /// <summary>
    /// Indexes the manager list by the enum's int value; it returns null when the list is unset or
    /// the id is past its end.
    /// </summary>
    public CManager Manager(CManager.EManagerID _eManager)
    {
        if (m_ManagerList == null)
        {
            return null;
        }

        if ((int)_eManager < m_ManagerList.Count)
        {
            return m_ManagerList[(int)_eManager];
        }

        return null;
    }

    public void ResetAnimSpeed()
    {
        if (m_AnimUpdaterPet != null)
        {
            m_AnimUpdaterPet.ResetAnimSpeed(m_AnimUpdaterPet.AnimState);
        }
    }

    public void ResetPath(string strPathName)
    {
        CMapManager mapmanager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);

        // A null or empty name clears the path, which halts the pet on its next Update.
        m_CurMoveRegenPath = (string.IsNullOrEmpty(strPathName)) ? (null) : (mapmanager.GetlstMapRegen(strPathName));

        m_fMoveSpeedPassTime = 0;

        m_iCurPathIndex = 0;

        ResetPetAnimState();
        ResetMoveSpeed();
    }

    public void Update()
    {
        // The pet moves only in pvp maps before the 8th turn while the game is playing.
        if (CSingleton<CClient>.Instance.GameMode.GetMapType() != stMapInfo.e_Type.pvp
            || CSingleton<CClient>.Instance.GameMode.m_nTurnCount >= 8
            || CSingleton<CState>.Instance.curState != CState.E_EVENT_STATES.ESTATE_PLAYING 
            || m_CurMoveRegenPath == null)
        {
            // m_AnimUpdater must be set before Update runs, since it is used here without a check.
            m_AnimUpdaterPet.SetAnimState(CAnimatorController.e_State.Walk, false);
            return;
        }

        CReplayManager replaymanager = (CReplayManager)Manager(CManager.EManagerID.MI_REPLAY_MANAGER);

        if (replaymanager.m_Command != CReplayData.eCommand.normal)
        {
            m_AnimUpdaterPet.SetAnimState(CAnimatorController.e_State.Walk, false);
            return;
        }             

        m_fMoveSpeedPassTime += Time.deltaTime;

        // A segment ends on time, not on distance. Its position is not snapped to the point;
        // instead the next velocity is measured from wherever the pet ended up, so any drift does
        // not add up over the segments.
        if (m_fMoveSpeedPassTime >= m_CurMoveRegenPath[m_iCurPathIndex].fActionTime)
        {
            m_fMoveSpeedPassTime = 0;
            m_iCurPathIndex++;

            if (m_iCurPathIndex >= m_CurMoveRegenPath.Count)
            {
                m_CurMoveRegenPath = null;
                m_iCurPathIndex = 0;
            }
            else
            {
                ResetPetAnimState();
            }

            ResetMoveSpeed();
        }
        else
        {
            // Example: a point 4 units away with fActionTime 2 gives a velocity of 2 units per
            // second, reached after 2 seconds at the default multiplier of 1.
            m_PositionCalc += m_MoveSpeed * Time.deltaTime * m_vMoveVelocity;
        }

        CVisualManager vManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        vManager.SetPosition(m_iActiveIndex, m_PositionCalc);
    }

    private void ResetMoveSpeed()
    {
        // A non-positive fActionTime is treated like the end of the path, which also avoids
        // dividing by zero below.
        if (m_CurMoveRegenPath == null || 
            m_CurMoveRegenPath.Count <= m_iCurPathIndex ||
            m_CurMoveRegenPath[m_iCurPathIndex].fActionTime <= 0)
        {
            m_MoveDirection2D = Vector2.zero;
            m_vMoveVelocity = Vector3.zero;
            m_fMoveSpeed = 0;
        }
        else
        {
            m_vMoveVelocity = (m_CurMoveRegenPath[m_iCurPathIndex].vecPosition - m_PositionCalc) / m_CurMoveRegenPath[m_iCurPathIndex].fActionTime;

            if (m_bReturn)
            {
                // While m_bReturn is set, the pet keeps its z and moves only in x and y.
                m_vMoveVelocity.z = 0;
            }

            // The 2D direction uses x and z, so its magnitude is the ground distance; dividing it
            // by fActionTime turns it into speed.
            m_MoveDirection2D.x = m_CurMoveRegenPath[m_iCurPathIndex].vecPosition.x - m_PositionCalc.x;
            m_MoveDirection2D.y = m_CurMoveRegenPath[m_iCurPathIndex].vecPosition.z - m_PositionCalc.z;
            m_fMoveSpeed = m_MoveDirection2D.magnitude;

            if (m_fMoveSpeed > 0)
            {
                m_MoveDirection2D /= m_fMoveSpeed;
                m_fMoveSpeed /= m_CurMoveRegenPath[m_iCurPathIndex].fActionTime;
            }
        }
    }

    public void ResetPetAnimState()
    {
        if (m_CurMoveRegenPath == null || m_iCurPathIndex >= m_CurMoveRegenPath.Count)
        {
            return;
        }

        // Action types with no case here leave the animation unchanged. m_bReturn swaps Run and
        // Jump for moveAIChange and skill.
        switch (m_CurMoveRegenPath[m_iCurPathIndex].eActionType)
        {
            case stMapRegen.e_PathAction.moveAIChange:
                m_AnimUpdaterPet.SetAnimState(m_bReturn ? CAnimatorController.e_State.Run : CAnimatorController.e_State.Jump, false);
                break;
            case stMapRegen.e_PathAction.skill:
                m_AnimUpdaterPet.SetAnimState(m_bReturn ? CAnimatorController.e_State.Jump : CAnimatorController.e_State.Run, false);
                break;
            case stMapRegen.e_PathAction.none:
                m_AnimUpdaterPet.SetAnimState(CAnimatorController.e_State.Walk, false);
                break;
            case stMapRegen.e_PathAction.stop:
                m_AnimUpdaterPet.SetAnimState(CAnimatorController.e_State.Run, false);
                break;
            case stMapRegen.e_PathAction.attack:
                m_AnimUpdaterPet.SetAnimState(CAnimatorController.e_State.Jump, false);
                break;
            case stMapRegen.e_PathAction.remove:
                m_AnimUpdaterPet.SetAnimState(CAnimatorController.e_State.AttackShoot, false);
                break;
        }
    }

    /// <summary>
    /// True for the local player's pet.
    /// </summary>
    public bool m_bMyPet;

    /// <summary>
    /// Point the pet was placed at when created.
    /// </summary>
    public Vector3 m_goFollowPoint;
}
