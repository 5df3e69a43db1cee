/// <summary>
/// A skill a monster uses after being hit a number of times or by chance; three of them sit in
/// stMonsterSkillSet.skHitSkillIndex (0 skill hit, 1 weak-point hit, 2 normal hit).
/// </summary>
public struct stHittedSkill
{
	public int nSkillIndex;

	public int nCount;

	public float fPer;
}
