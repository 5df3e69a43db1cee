/// <summary>
/// One player skill of the skill table, filled by CSkillControl per equipment part and keyed by
/// _S_iIndex (shifted by 100000 per part).
/// </summary>
public struct stSkillInfo
{
	/// <summary>
	/// The Type column, read as a byte: which CPlayerSkill class the skill makes.
	/// </summary>
	public enum e_SkillType
	{
		down = 0,
		slow,
		dot
	}

	/// <summary>
	/// The Target column, read as a byte: how the skill's shot is aimed.
	/// </summary>
	public enum e_Target
	{
		follow = 0,
		front
	}

	public int _S_iIndex;

	public string _S_sSkillName;

	public int _S_iGrade;

	public e_SkillType _S_eSkillType;

	public byte _S_byReUse;

	public float _S_fAttr;

	public float _S_fDuration;

	public e_Target _S_eTarget;

	public int _S_iArrowCount;

	public float _S_fRange;

	public string _S_sIconFile;

	public string _S_sStartEffect;

	public string _S_sStartSound;

	public string _S_sShotEffect;

	public string _S_sArrowEffect;

	public int _S_iMissile;

	public string _S_sInfo;

	public int _S_iAniSubState;

	public float _S_fTimeScale;

	public bool _S_bStopScene;

	/// <summary>Which jobs may use the skill, shown by CItem.JobDesc.</summary>
	public string JOB_INFO;
}
