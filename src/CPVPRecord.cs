/// <summary>
/// Holds one PvP match result: whether it was won, whether the player attacked, both ratings and
/// the rating change, both scores, play time, the opponent's identity, exp, grade, rank and
/// win/loss counts, and when it was recorded. It is built either from explicit values or from a
/// server PackPVPRecord packet, and it has no behavior beyond its two constructors.
/// </summary>
public class CPVPRecord
{
	public int RecordId;

	public bool IsWin;

	public bool IsAttack;

	public int MyRating;

	public int EnemyRating;

	public int RatingChange;

	public int MyScore;

	public int EnemyScore;

	public int PlayTime;

	public long EnemyUserId;

	public string EnemyAccountId;

	public string EnemyName;

	public int EnemyExp;

	public int EnemyGrade;

	public int EnemyRank;

	public int EnemyWinCount;

	public int EnemyLoseCount;

	public int EnemyProfileId;

	public long RecordTime;

	/// <summary>
	/// The parameters follow field order except that enemyAccountId comes before enemyUserId, the
	/// reverse of the field declarations, so positional callers pass the string before the long.
	/// </summary>
	public CPVPRecord(int recordId, bool isWin, bool isAttack, int myRating, int enemyRating, int ratingChange, int myScore, int enemyScore, int playTime, string enemyAccountId, long enemyUserId, string enemyName, int enemyExp, int enemyGrade, int enemyRank, int enemyWinCount, int enemyLoseCount, int enemyProfileId, long recordTime)
	{
		RecordId = recordId;
		IsWin = isWin;
		IsAttack = isAttack;
		MyRating = myRating;
		EnemyRating = enemyRating;
		RatingChange = ratingChange;
		MyScore = myScore;
		EnemyScore = enemyScore;
		PlayTime = playTime;
		EnemyAccountId = enemyAccountId;
		EnemyUserId = enemyUserId;
		EnemyName = enemyName;
		EnemyExp = enemyExp;
		EnemyGrade = enemyGrade;
		EnemyRank = enemyRank;
		EnemyWinCount = enemyWinCount;
		EnemyLoseCount = enemyLoseCount;
		EnemyProfileId = enemyProfileId;
		RecordTime = recordTime;
	}

	/// <summary>
	/// The packet's slot names don't describe the values they carry (MyRating comes from killCount,
	/// RecordTime from score). The assignments below are the only mapping from slots to meanings,
	/// so read them rather than the slot names when changing either side.
	/// </summary>
	public CPVPRecord(GameServer.CGamePacket.PackPVPRecord packet)
	{
		RecordId = packet.index.n;
		IsWin = packet.win.b;
		IsAttack = packet.rainbow.b;
		MyRating = packet.killCount.n;
		EnemyRating = packet.killCountBoss.n;
		RatingChange = packet.attackCount.n;
		MyScore = packet.attackCountBoss.n;
		EnemyScore = packet.hp.n;
		PlayTime = packet.hprecover.n;
		EnemyAccountId = packet.name.str;
		EnemyUserId = packet.uidx.n;
		EnemyName = packet.pattern.str;
		EnemyExp = packet.winpp.n;
		EnemyGrade = packet.dan.n;
		EnemyRank = packet.rank.n;
		EnemyWinCount = packet.time.n;
		EnemyLoseCount = packet.hitRainbow.n;
		EnemyProfileId = packet.record.n;
		RecordTime = packet.score.n;
	}
}
