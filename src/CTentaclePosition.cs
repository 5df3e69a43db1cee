/*
 * Each frame, moves this object to the stored unit's movement position; it stays put until
 * SetParentUnit supplies a unit with Move.
 */
using UnityEngine;

public class CTentaclePosition : MonoBehaviour
{
	private CUnit m_spUnit;

	public CTentaclePosition()
	{
	}

	private void Start()
	{
	}

	public void Update()
	{
		if (!(m_spUnit != null) || m_spUnit.Move == null)
		{
			return;
		}
		base.transform.position = m_spUnit.Move.m_Position;
	}

	public void SetParentUnit(CUnit unit)
	{
		m_spUnit = unit;
	}
}
