/*
 * Each frame, places this object relative to the unit given to SetParentUnit. Without a bone name
 * it sits above the unit's root by height + 1, with z reduced by a third of the height (height 3
 * gives y +4 and z -1). With a bone name it sits at that socket raised by a fifth of the height,
 * and it is left unchanged if the socket is missing.
 */
using UnityEngine;

public class CStunStartPosition : MonoBehaviour
{
	private CUnit m_spUnit;

	private string m_strBoneName = string.Empty;

	public CStunStartPosition()
	{
	}

	private void Start()
	{
	}

	public void Update()
	{
		if (m_spUnit != null)
		{
			if (string.IsNullOrEmpty(m_strBoneName))
			{
				Vector3 zero = Vector3.zero;
				zero.y = m_spUnit.GetHeight() + 1f;
				zero.z = 0f - m_spUnit.GetHeight() / 3f;
				base.transform.localPosition = m_spUnit.Visual.cGameObj.transform.position + zero;
			}
			else if (m_spUnit.Visual.bipSockets.ContainsKey(m_strBoneName))
			{
				Vector3 zero2 = Vector3.zero;
				zero2.y = m_spUnit.GetHeight() / 5f;
				base.transform.localPosition = m_spUnit.Visual.bipSockets[m_strBoneName].position + zero2;
			}
		}
	}

	public void SetParentUnit(CUnit unit, string strBone)
	{
		m_spUnit = unit;
		m_strBoneName = strBone;
	}
}
