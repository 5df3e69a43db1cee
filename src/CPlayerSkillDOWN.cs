/*
 * Applies a knockdown push after a hit. Shoot snapshots the owner and target positions at ground
 * height, and HitAfterProcess pushes the target along that line, bent toward the side where the
 * hit landed.
 */
using UnityEngine;

public class CPlayerSkillDOWN : CPlayerSkill
{
	private const float knockDowmPullStrength = 1f;

	private const float knockDowmTime = 0.7f;

	private Vector3 myPosition;

	private Vector3 targetPosition;

	public CPlayerSkillDOWN()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}

	public override bool Shoot()
	{
		myPosition = m_OwnerUnit.Move.m_Position;
		targetPosition = m_OwnerUnit.v3PlayersVec;
		myPosition.y = 0f;
		targetPosition.y = 0f;
		return base.Shoot();
	}

	public override void HitAfterProcess(Vector3 hitPos, float pullStrength, System.Random r)
	{
		if (m_TargetUnit == null || m_TargetUnit.Visual == null || m_OwnerUnit == null || m_OwnerUnit.Visual == null)
		{
			return;
		}
		Vector3 vector = targetPosition - myPosition;
		// If the two snapshots coincide there is no direction and the plane would be degenerate,
		// so nothing is pushed.
		if (vector == Vector3.zero)
		{
			return;
		}
		Plane plane = new Plane(myPosition, targetPosition, myPosition + new Vector3(0f, 1f, 0f));
		vector.Normalize();
		Vector3 vector2 = vector;
		// The vertical plane's normal is flipped to the hit's side and added to the unit forward
		// vector. For example, owner at the origin, target at (0,0,5) and a hit at x=2 give the
		// direction (0.71,0,0.71).
		Vector3 normal = ((!plane.GetSide(hitPos)) ? (-plane.normal) : plane.normal);
		vector = vector2 + normal;
		m_TargetUnit.KnockDown(m_stInfo._S_fAttr * vector.normalized, 1f, 0.7f);
	}
}
