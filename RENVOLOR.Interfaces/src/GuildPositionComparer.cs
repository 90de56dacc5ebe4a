/*
 * Orders guild positions by rank, with the master first and unknown values last. Sorts guild list
 * entries by position, then by player name ignoring case. The private constructor limits use to
 * the single shared Instance.
 */
namespace RENVOLOR.Interfaces;

/// <summary>
/// Sap thu tu hien thi cua thanh vien bang guild.
/// </summary>
public sealed class GuildPositionComparer : IComparer<GuildPosition>, IComparer<GuildListEntry>
{
	public static GuildPositionComparer Instance { get; } = new();

	private GuildPositionComparer()
	{
	}

	public int Compare(GuildPosition x, GuildPosition y)
	{
		return GetRank(x).CompareTo(GetRank(y));
	}

	public int Compare(GuildListEntry? x, GuildListEntry? y)
	{
		if (ReferenceEquals(x, y)) return 0;
		// Null entries sort before any non-null entry, and two nulls compare equal through the
		// reference check.
		if (x == null) return -1;
		if (y == null) return 1;

		var byPosition = Compare(x.PlayerPosition, y.PlayerPosition);
		if (byPosition != 0) return byPosition;

		return StringComparer.OrdinalIgnoreCase.Compare(x.PlayerName, y.PlayerName);
	}

	private static int GetRank(GuildPosition position)
	{
		return position switch
		{
			GuildPosition.GuildMaster => 0,
			GuildPosition.AssistantMaster => 1,
			GuildPosition.BattleMaster => 2,
			GuildPosition.NormalMember => 3,
			_ => 4
		};
	}
}
