using System;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>
/// One character's record.
/// </summary>
public sealed class ArenaPlayerRecord
{
	public string Login { get; set; } = string.Empty;

	public string CharacterName { get; set; } = string.Empty;

	public string ClassName { get; set; } = string.Empty;

	/// <summary>
	/// A new record starts at a rating of 1000.
	/// </summary>
	public int Rating { get; set; } = 1000;

	public int Wins { get; set; }

	public int Losses { get; set; }

	/// <summary>
	/// Week results are kept apart from the lifetime Wins and Losses.
	/// </summary>
	public int WeekWins { get; set; }

	public int WeekLosses { get; set; }

	/// <summary>
	/// The ISO week number of the current session. A new week zeroes these results.
	/// </summary>
	public string WeekKey { get; set; } = string.Empty;

	public DateTime LastMatchUtc { get; set; }
}
