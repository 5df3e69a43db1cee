/*
 * Sets an absolute rotation either on a visual, chosen by a local index, or on a unit, chosen by
 * the base Index. The short overloads store the local index and pass 0 as the base index, the int
 * overloads leave the local index at 0, and the Quaternion overloads keep its Euler angles.
 */
using UnityEngine;

public class CTriggerRotation : CTrigger
{
	private Vector3 _eulerAngles = Vector3.zero;

	private short _loaclIndex;

	public CTriggerRotation(float fStarttime, float fFinishtime, int index, Vector3 euler_angles)
		: base(fStarttime, fFinishtime, index)
	{
		_eulerAngles = euler_angles;
	}

	public CTriggerRotation(float fStarttime, float fFinishtime, short loaclIndex, Vector3 euler_angles)
		: base(fStarttime, fFinishtime, 0)
	{
		_eulerAngles = euler_angles;
		_loaclIndex = loaclIndex;
	}

	public CTriggerRotation(float fStarttime, float fFinishtime, int index, Quaternion euler_Quaternions)
		: base(fStarttime, fFinishtime, index)
	{
		_eulerAngles = euler_Quaternions.eulerAngles;
	}

	public CTriggerRotation(float fStarttime, float fFinishtime, short loaclIndex, Quaternion euler_Quaternions)
		: base(fStarttime, fFinishtime, 0)
	{
		_eulerAngles = euler_Quaternions.eulerAngles;
		_loaclIndex = loaclIndex;
	}

	public override void Start()
	{
	}

	public override void OnDestroy()
	{
	}

	public override void Update()
	{
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		// A non-zero local index selects the visual path; a short overload given 0 falls through
		// to the unit path with Index 0.
		if (_loaclIndex != 0)
		{
			CVisual visual = cVisualManager.GetVisual(_loaclIndex);
			if (visual != null)
			{
				// Resetting to identity before Rotate makes the result the given angles instead of
				// adding them to the current rotation.
				visual.cGameObj.transform.rotation = Quaternion.identity;
				visual.cGameObj.transform.Rotate(_eulerAngles);
			}
		}
		else
		{
			CUnit unit = cUnitManager.GetUnit(Index);
			if (unit != null)
			{
				// The unit path also stores the angles in its movement state, even when the unit
				// has no visual.
				unit.Move.CurRotEuler = _eulerAngles;
				if (unit.Visual != null)
				{
					unit.Visual.cGameObj.transform.rotation = Quaternion.identity;
					unit.Visual.cGameObj.transform.Rotate(_eulerAngles);
				}
			}
		}
	}
}
