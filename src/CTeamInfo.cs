/*
 * Keeps a team of PvP users keyed by user ID and recomputes integer averages of rating, level,
 * wins, losses and streak whenever a member is added or removed. Levels are derived from each
 * member's exp through the unit control, which is fetched from the client singleton on every
 * recalculation.
 */
using System.Collections.Generic;

public class CTeamInfo
{
	public int AverageRating;

	public int AverageLevel;

	public int AverageWinCount;

	public int AverageLoseCount;

	public int AverageStreakCount;

	public Dictionary<long, CPVPUser> Users = new Dictionary<long, CPVPUser>();

	/// <summary>
	/// A user already on the team is replaced rather than duplicated, so the team size only grows
	/// for new IDs.
	/// </summary>
	public void AddTeamUser(CPVPUser user)
	{
		if (!Users.ContainsKey(user.UserId))
		{
			Users.Add(user.UserId, user);
		}
		else
		{
			Users[user.UserId] = user;
		}
		CalcAverage();
	}

	public void RemoveTeamUser(long userId)
	{
		// Removing an ID that isn't present changes nothing, but the averages are still
		// recomputed.
		Users.Remove(userId);
		CalcAverage();
	}

	public void CalcAverage()
	{
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		foreach (long key in Users.Keys)
		{
			num += Users[key].Rating;
			num2 += cUnitControl.ExpToLevel(Users[key].Exp);
			num3 += Users[key].WinCount;
			num4 += Users[key].LoseCount;
			num5 += Users[key].StreakCount;
		}
		// An empty team divides by 1, so every average becomes 0 instead of throwing. Division is
		// integer: ratings 1500 and 1501 average to 3001 / 2 = 1500.
		int num6 = ((Users.Count != 0) ? Users.Count : 1);
		AverageRating = num / num6;
		AverageLevel = num2 / num6;
		AverageWinCount = num3 / num6;
		AverageLoseCount = num4 / num6;
		AverageStreakCount = num5 / num6;
	}

	public byte UserCount()
	{
		// The cast wraps past 255 members, so 256 users would report 0.
		return (byte)Users.Count;
	}

	public void Reset()
	{
		Users.Clear();
		AverageRating = 0;
		AverageLevel = 0;
		AverageWinCount = 0;
		AverageLoseCount = 0;
		AverageStreakCount = 0;
	}
}
