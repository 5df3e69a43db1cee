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

    /// <summary>
    /// Rotation as Euler angles, read from the model or the pet bone each AI tick.
    /// </summary>
    public Vector3 CurRotEuler = Vector3.zero;

    /// <summary>
    /// Position given at spawn; a user's z stays pinned to it.
    /// </summary>
    public Vector3 InitPos = Vector3.zero;

    /// <summary>
    /// Last position taken from the network; set at spawn.
    /// </summary>
    public Vector3 networkPos = Vector3.zero;
}
