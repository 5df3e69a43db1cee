using System;
using System.Collections.Generic;

/// <summary>
/// One mail in the mailbox, filled by CMailControl from the mail list reply and keyed by m_nSeq.
/// </summary>
public struct stMailInfo
{
	public long m_nSeq;

	public int m_nMainTitleIndex;

	/// <summary>Whether the mail asks for a reply.</summary>
	public bool m_bIsRespect;

	/// <summary>What the mail gives.</summary>
	public eContentType m_eMailItemType;

	public int m_nItemIndex;

	public int m_nDescIndex;

	public int m_nEnhanceIndex;

	public int m_nMailSlotIndex;

	public int m_nVoucher;

	/// <summary>How much the mail gives.</summary>
	public int m_cnt;

	public List<int> m_arrSocketID;

	/// <summary>The text shown, with the reward line appended by AddTailMailMessage.</summary>
	public string m_mainMessage;

	public int m_nExpireRemainMinute;

	/// <summary>When the mail expires, local time.</summary>
	public DateTime m_timeRemainter;

	/// <summary>Whether the mail was read.</summary>
	public bool m_bIsCheck;

	/// <summary>The mailed item's grade, chapter, level and skill code, as CItem(stMailInfo) reads them.</summary>
	public int use_limit;

	public int level;

	public int plus;
}
