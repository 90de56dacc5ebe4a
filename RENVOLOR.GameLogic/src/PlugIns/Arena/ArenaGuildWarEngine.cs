using System;
using System.Collections.Generic;
using System.Linq;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>
/// The pure rules of the guild battle. Persistence and the map are done elsewhere and
/// aren't needed here, so these pieces are testable on their own.
/// </summary>
public static class ArenaGuildWarEngine
{
	/// <summary>
	/// Index order follows DayOfWeek, so index 0 is Sunday.
	/// </summary>
	private static readonly string[] DayNames = ["sun", "mon", "tue", "wed", "thu", "fri", "sat"];

	/// <summary>
	/// Parses settings such as "fri,sat" or "5,6" into days of the week.
	/// </summary>
	public static bool TryParseDays(string? text, out List<DayOfWeek> days)
	{
		days = new List<DayOfWeek>();
		foreach (var part in (text ?? string.Empty).Split(
			[',', ';', ' '], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
		{
			var key = part.ToLowerInvariant();
			// Any word that begins with a day name matches, so "friday" counts as Friday.
			var day = Array.FindIndex(DayNames, d => key.StartsWith(d, StringComparison.Ordinal));
			// A bare number 0 to 6 is taken as the DayOfWeek value, 0 being Sunday.
			if (day < 0 && int.TryParse(key, System.Globalization.NumberStyles.Integer,
					System.Globalization.CultureInfo.InvariantCulture, out var number) && number is >= 0 and <= 6)
			{
				day = number;
			}

			// One unknown word rejects the whole list. Null or blank text gives true with no days.
			if (day < 0)
			{
				return false;
			}

			// A day named twice is kept once.
			if (!days.Contains((DayOfWeek)day))
			{
				days.Add((DayOfWeek)day);
			}
		}

		return true;
	}

	/// <summary>
	/// Parses a list of "x/y" flags such as "85/126;9/26" into the settable tiles.
	/// </summary>
	public static bool TryParseFlags(string? text, out List<(byte X, byte Y)> flags)
	{
		flags = new List<(byte X, byte Y)>();
		foreach (var part in (text ?? string.Empty).Split(
			[';', '|'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
		{
			// Each entry needs exactly two numbers, split by a comma or a space, and each must fit
			// in a byte (0 to 255).
			var coordinates = part.Split([',', ' '], StringSplitOptions.RemoveEmptyEntries);
			if (coordinates.Length != 2
				|| !byte.TryParse(coordinates[0], System.Globalization.NumberStyles.Integer,
					System.Globalization.CultureInfo.InvariantCulture, out var x)
				|| !byte.TryParse(coordinates[1], System.Globalization.NumberStyles.Integer,
					System.Globalization.CultureInfo.InvariantCulture, out var y))
			{
				return false;
			}

			flags.Add((x, y));
		}

		// At least one flag is required, so empty text fails.
		return flags.Count > 0;
	}

	/// <summary>
	/// The next time the war starts, strictly after <paramref name="afterUtc"/>.
	/// </summary>
	public static DateTime? NextStart(IReadOnlyList<DayOfWeek> days,
		IReadOnlyList<TimeOnly> times, TimeZoneInfo timeZone, DateTime afterUtc)
	{
		ArgumentNullException.ThrowIfNull(days);
		ArgumentNullException.ThrowIfNull(times);
		if (days.Count == 0 || times.Count == 0)
		{
			return null;
		}

		var local = DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(
			DateTime.SpecifyKind(afterUtc, DateTimeKind.Utc), timeZone));
		// The window runs from the day before the local date to eight days after it, so every
		// weekday is checked at least once.
		for (var date = local.AddDays(-1); date <= local.AddDays(8); date = date.AddDays(1))
		{
			if (!days.Contains(date.DayOfWeek))
			{
				continue;
			}

			var moment = times
				.Select(t => WorldBossSchedule.ToUtc(date, t, timeZone))
				.Where(t => t > afterUtc)
				.OrderBy(t => t)
				.FirstOrDefault();
			// A default value means no time on that date was left.
			if (moment != default)
			{
				return moment;
			}
		}

		return null;
	}

	/// <summary>
	/// The next guilds to play, by destiny: the best rated guild plays the second best rated one.
	/// An odd one out gets a bye and plays the day after.
	/// </summary>
	public static (IReadOnlyList<(string First, string Second)> Pairs, string? Bye) Pair(
		IEnumerable<(string Guild, int Rating, int Wins)> guilds)
	{
		ArgumentNullException.ThrowIfNull(guilds);
		// Highest rating comes first. Ties go to the guild with fewer wins, then to the ordinal
		// name, so the pairing is stable. Ratings 1200, 1100 and 1000 give the pair (1200, 1100),
		// and the 1000 guild gets the bye.
		var ordered = guilds.OrderByDescending(g => g.Rating).ThenBy(g => g.Wins)
			.ThenBy(g => g.Guild, StringComparer.Ordinal).Select(g => g.Guild).ToList();
		var pairs = new List<(string, string)>();
		for (var i = 0; i + 1 < ordered.Count; i += 2)
		{
			pairs.Add((ordered[i], ordered[i + 1]));
		}

		// With an odd count, the last and lowest ordered guild gets the bye.
		return (pairs, ordered.Count % 2 == 1 ? ordered[^1] : null);
	}

	/// <summary>
	/// One second of the control point: guild side 1 or 2 holds it when the other one doesn't.
	/// </summary>
	public static Flag Step(Flag flag, int sideA, int sideB, int captureSeconds)
	{
		ArgumentNullException.ThrowIfNull(flag);
		// The point counts for a side only when that side alone stands on it. An empty or
		// contested point gives 0, which resets any capture in progress.
		var side = sideA > 0 && sideB == 0 ? 1 : sideB > 0 && sideA == 0 ? 2 : 0;
		if (side == 0 || side == flag.Owner)
		{
			return flag with { Taking = 0, Seconds = 0 };
		}

		// With captureSeconds 3, side 2 takes the point on its third unbroken step. A switch of
		// sides restarts the count at 1.
		var seconds = flag.Taking == side ? flag.Seconds + 1 : 1;
		// A capture time of zero or less is treated as 1 second.
		return seconds >= Math.Max(1, captureSeconds)
			? flag with { Owner = side, Taking = 0, Seconds = 0 }
			: flag with { Taking = side, Seconds = seconds };
	}

	/// <summary>
	/// 1 when the first side won, -1 when the second did, 0 on a draw.
	/// </summary>
	public static int Winner(int scoreA, int scoreB)
	{
		return Math.Sign(scoreA - scoreB);
	}

	public sealed record Flag(byte X, byte Y, int Owner = 0, int Taking = 0, int Seconds = 0);
}
