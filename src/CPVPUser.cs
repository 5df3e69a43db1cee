/// <summary>
/// Describes a PvP participant: account and user IDs, name, exp, grade, overall and friend rank,
/// wins, losses, streak, rating, VIP flag, league, character and profile. It is filled from
/// explicit values, from a CUser, or from a PackPVPUser packet. CTeamInfo stores these keyed by
/// UserId, and SetRank and SetFriendRank change the two ranks after construction.
/// </summary>
public class CPVPUser
{
	public long UserId;

	public string AccountId = string.Empty;

	public string Name = string.Empty;

	public int Exp;

	public byte Grade;

	public int Rank;

	public int FriendRank;

	public int WinCount;

	public int Rating;

	public int LoseCount;

	public int StreakCount;

	public bool IsVip;

	public byte League;

	public short Character;

	public int ProfileId;

	/// <summary>
	/// Grade and League are not parameters and stay 0 here. Rank and friendRank default to 0 when
	/// omitted.
	/// </summary>
	public CPVPUser(string accountId, long userId, string name, int exp, int winCount, int rating, int loseCount, int streakCount, bool isVip, short character, int profileId, int rank = 0, int friendRank = 0)
	{
		AccountId = accountId;
		UserId = userId;
		Name = name;
		Exp = exp;
		WinCount = winCount;
		Rating = rating;
		LoseCount = loseCount;
		StreakCount = streakCount;
		IsVip = isVip;
		Character = character;
		ProfileId = profileId;
		Rank = rank;
		FriendRank = friendRank;
	}

	/// <summary>
	/// AccountId takes the CUser's szUID and UserId takes its AccountID. Everything else comes from
	/// User_Info, with Character taken from AvatarId.
	/// </summary>
	public CPVPUser(CUser user)
	{
		AccountId = user.szUID;
		UserId = user.AccountID;
		Name = user.User_Info.Name;
		Exp = user.User_Info.Exp;
		Grade = user.User_Info.Grade;
		Rank = user.User_Info.Rank;
		FriendRank = user.User_Info.FriendRank;
		WinCount = user.User_Info.WinCount;
		Rating = user.User_Info.Rating;
		LoseCount = user.User_Info.LoseCount;
		StreakCount = user.User_Info.StreakCount;
		IsVip = user.User_Info.IsVip;
		League = user.User_Info.League;
		Character = user.User_Info.AvatarId;
		ProfileId = user.User_Info.ProfileId;
	}

	/// <summary>
	/// As in the record packet, slot names don't match meanings: Grade comes from country, Rank
	/// from isfriend, League from avatarIdx and Character from dan. These assignments are the
	/// mapping.
	/// </summary>
	public CPVPUser(GameServer.CGamePacket.PackPVPUser packet)
	{
		AccountId = packet.name.str;
		UserId = packet.uidx.n;
		Name = packet.pattern.str;
		Exp = packet.winpp.n;
		Grade = packet.country.n;
		Rank = packet.isfriend.n;
		FriendRank = packet.grupidx.n;
		WinCount = packet.groupcount.n;
		Rating = packet.curxp.n;
		LoseCount = packet.level.n;
		StreakCount = packet.hp.n;
		IsVip = packet.isBattleInvite.b;
		League = packet.avatarIdx.n;
		Character = packet.dan.n;
		ProfileId = packet.win.n;
	}

	public void SetRank(int rank)
	{
		Rank = rank;
	}

	public void SetFriendRank(int rank)
	{
		FriendRank = rank;
	}
}
