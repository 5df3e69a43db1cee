/// <summary>
/// One competitive match result, from the player's side, with the opponent's profile at that time.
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
	/// Note the argument order: the account id comes before the user id, which is the reverse of
	/// the field order.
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
	/// Fills the fields from a server record packet, one packet field to each record field.
	/// </summary>
	public CPVPRecord(GameServer.CGamePacket.PackPVPRecord packet)
	{
		RecordId = packet.buj.n;
		IsWin = packet.ࠕ.b;
		IsAttack = packet.ࡢ.b;
		MyRating = packet.ࡅ.n;
		EnemyRating = packet.ࣄ.n;
		RatingChange = packet.buk.n;
		MyScore = packet.bul.n;
		EnemyScore = packet.ࢣ.n;
		PlayTime = packet.bum.n;
		EnemyAccountId = packet.ࢭ.str;
		EnemyUserId = packet.ࢬ.n;
		EnemyName = packet.bun.str;
		EnemyExp = packet.buo.n;
		EnemyGrade = packet.ࢁ.n;
		EnemyRank = packet.ࡪ.n;
		EnemyWinCount = packet.ࢰ.n;
		EnemyLoseCount = packet.bup.n;
		EnemyProfileId = packet.ࢫ.n;
		RecordTime = packet.buq.n;
	}
}
