using UnityEngine;

/// <summary>
/// Plain movement state container shared by units.
/// </summary>
public class CMove
{
    public Vector3 m_OldPosition = Vector3.zero;
    public Vector3 m_vDirection = Vector3.zero;
    public Vector3 m_Position = Vector3.zero;
    
    /// <summary>
    /// Raw input direction, kept both in 3D and 2D forms.
    /// </summary>
    public Vector3 m_InputMoveDirection = Vector3.zero;
    public Vector2 m_InputMoveDirection2D = Vector2.zero;
    public float m_Speed;
}
