/// <summary>
/// One comment the lobby character can say, filled by CEventControl from comment.xml and keyed by
/// m_nIndex.
/// </summary>
public struct stCommentInfo
{
	/// <summary>
	/// When the comment is said. CEventControl registers the 11 values as consecutive numbers
	/// from login, in this order; a row with an unknown type keeps login.
	/// </summary>
	public enum e_Type
	{
		login = 0,
		loginWeek,
		min3,
		min5,
		min10,
		friend,
		mission,
		mail,
		present,
		rotation,
		touch
	}

	public int m_nIndex;

	/// <summary>The speech bubble prefab.</summary>
	public string m_strPrefabName;

	public float m_fWidth;

	public float m_fHeight;

	public byte m_byLine;

	/// <summary>Seconds the bubble stays.</summary>
	public float m_fTime;

	/// <summary>Localization key of the text.</summary>
	public string m_strComment;

	public e_Type m_eCommentType;
}
