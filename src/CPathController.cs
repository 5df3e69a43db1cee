using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks a unit along one regen route of the map (PvP user units: "w1", "w2", attack step N and
/// 100+N). ResetPath puts the unit on the route's first point; Update then moves it point by
/// point until the last one is reached.
/// </summary>
public class CPathController
{
    private const float MOVE_SPEED = 5.0f;

    private CUnit m_cUnit;
    private List<stMapRegen> m_lstPath;
    private int m_iNextPoint;

    public CPathController(CUnit unit)
    {
        m_cUnit = unit;
    }

    /// <summary>
    /// An unknown route name stops the walk and leaves the unit where it is.
    /// </summary>
    public void ResetPath(string sPath)
    {
        CMapManager mapManager = (CMapManager)m_cUnit.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        m_lstPath = mapManager.CheckedGetlstMapRegen(sPath);
        m_iNextPoint = 1;

        if (m_lstPath == null || m_lstPath.Count == 0)
        {
            m_lstPath = null;
            return;
        }

        SetPosition(m_lstPath[0].vecPosition);
        m_cUnit.Visual.cGameObj.transform.rotation = Quaternion.Euler(m_lstPath[0].vecRotation);
    }

    public void Update()
    {
        if (m_lstPath == null || m_iNextPoint >= m_lstPath.Count)
            return;

        Vector3 v3Target = m_lstPath[m_iNextPoint].vecPosition;
        Vector3 v3Left = v3Target - m_cUnit.Move.m_Position;
        float fStep = MOVE_SPEED * Time.deltaTime;

        if (v3Left.magnitude > fStep)
        {
            SetPosition(m_cUnit.Move.m_Position + v3Left.normalized * fStep);
        }
        else
        {
            SetPosition(v3Target);
            m_cUnit.Visual.cGameObj.transform.rotation = Quaternion.Euler(m_lstPath[m_iNextPoint].vecRotation);
            m_iNextPoint++;
        }
    }

    private void SetPosition(Vector3 pos)
    {
        m_cUnit.Visual.cGameObj.transform.position = m_cUnit.Move.m_Position = pos;
    }
}
