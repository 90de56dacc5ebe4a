using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>
/// The arena ladder — an Elo rating, with weekly leaderboards keyed by the ISO week
/// on Sydney time.
/// </summary>
public static class ArenaRanking
{
    /// <summary>Everyone starts here; a leaderboard only counts ranked matches played.</summary>
    public const int StartRating = 1000;

    /// <summary>Elo K-factor — the swing a decisive win is worth.</summary>
    public const int K = 32;

    /// <summary>The ladder runs on Sydney time: the week, and the Sunday reset.</summary>
    public static TimeZoneInfo SydneyTime => Sydney;

    private static readonly TimeZoneInfo Sydney = ResolveSydney();

    /// <summary>
    /// Elo post-match ratings: (newWinner, newLoser). The gain is K·(1 − expected),
    /// floored at 1; the loser's rating never drops below 0.
    /// </summary>
    public static (int Winner, int Loser) Rate(int winner, int loser)
    {
        double expected = 1.0 / (1.0 + Math.Pow(10, (loser - winner) / 400.0));
        // The gain floors at 1, so even a heavy favourite gains something. With equal ratings,
        // expected is 0.5 and the change is 16 (1000/1000 becomes 1016/984). With 1800 beating
        // 1000, expected is about 0.990, 32·0.0099 rounds to 0, and the floor lifts it to 1.
        int change = Math.Max(1, (int)Math.Round(K * (1.0 - expected), MidpointRounding.AwayFromZero));
        // The loser is clamped at 0, so the total rating across players is not conserved near the
        // bottom.
        return (winner + change, Math.Max(0, loser - change));
    }

    /// <summary>The ISO week key of a UTC instant, on Sydney time.</summary>
    public static string WeekKey(DateTime utc)
    {
        // SpecifyKind relabels without shifting the clock, so any input is read as UTC. Unlike a
        // Local kind, it also stops ConvertTimeFromUtc from throwing.
        var local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), Sydney);
        // Uses the ISO year, not the calendar year, so late-December days can key as the next
        // year's W01. Weeks are zero-padded, as in 2025-W03.
        return $"{ISOWeek.GetYear(local)}-W{ISOWeek.GetWeekOfYear(local):00}";
    }

    /// <summary>The Sydney-local calendar day (yyyy-MM-dd) of a UTC instant.</summary>
    public static string SydneyDay(DateTime utc)
    {
        var sydneyDate = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), Sydney);
        return sydneyDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// How far apart two fighters may be rated after waiting:
    /// the window opens wider the longer they've been standing by (100, plus 50 for
    /// every full 10 s, capped at 1000).
    /// </summary>
    public static int MatchGap(TimeSpan waited) =>
        (int)Math.Min(1000.0, 100 + 50 * Math.Floor(Math.Max(0, waited.TotalSeconds) / 10.0));

    /// <summary>
    /// Records a match result in the ladder: the Elo update, the lifetime and weekly
    /// counters, and each fighter's current name, class and last match time.
    /// Returns the two updated records.
    /// </summary>
    public static (ArenaPlayerRecord Winner, ArenaPlayerRecord Loser) Record(
        ArenaStoreData data, (string Login, string CharacterName, string ClassName) winner,
        (string Login, string CharacterName, string ClassName) loser, DateTime utcNow)
    {
        ArgumentNullException.ThrowIfNull(data);
        string week = WeekKey(utcNow);
        var w = Get(data, winner.Login, week);
        var l = Get(data, loser.Login, week);
        var (wr, lr) = Rate(w.Rating, l.Rating);
        w.Rating = wr;
        l.Rating = lr;
        w.Wins++;
        w.WeekWins++;
        l.Losses++;
        l.WeekLosses++;
        w.CharacterName = winner.CharacterName;
        w.ClassName = winner.ClassName;
        w.LastMatchUtc = utcNow;
        l.CharacterName = loser.CharacterName;
        l.ClassName = loser.ClassName;
        l.LastMatchUtc = utcNow;
        return (w, l);
    }

    /// <summary>A player's record with the weekly counters opened fresh if it's a new week.</summary>
    public static ArenaPlayerRecord Of(ArenaStoreData data, string login, DateTime utcNow)
    {
        ArgumentNullException.ThrowIfNull(data);
        if (!data.Players.TryGetValue(login.ToLowerInvariant(), out var r))
            return new ArenaPlayerRecord { Login = login, WeekKey = WeekKey(utcNow) };
        var week = WeekKey(utcNow);
        // A stale week yields a detached copy with zeroed weekly counts, and the store is left
        // unchanged.
        return r.WeekKey == week
            ? r
            : new ArenaPlayerRecord
            {
                Login = r.Login, CharacterName = r.CharacterName, ClassName = r.ClassName,
                Rating = r.Rating, Wins = r.Wins, Losses = r.Losses,
                WeekKey = week, LastMatchUtc = r.LastMatchUtc,
            };
    }

    /// <summary>
    /// Ladder and weekly boards — each only players with at least one ranked match.
    /// Rating board: rating, then wins, then name; weekly board: this week's wins,
    /// then rating, then name (rows from an earlier week are left out).
    /// </summary>
    public static (IReadOnlyList<ArenaPlayerRecord> Rating, IReadOnlyList<ArenaPlayerRecord> Weekly) Leaderboards(
        ArenaStoreData data, DateTime utcNow, int count = 20)
    {
        ArgumentNullException.ThrowIfNull(data);
        var played = data.Players.Values.Where(p => p.Wins + p.Losses > 0).ToList();
        var rating = played
            .OrderByDescending(p => p.Rating)
            .ThenByDescending(p => p.Wins)
            .ThenBy(p => p.CharacterName, StringComparer.Ordinal)
            .Take(count)
            .ToList();
        var week = WeekKey(utcNow);
        var weekly = played
            .Where(p => p.WeekKey == week && p.WeekWins + p.WeekLosses > 0)
            .OrderByDescending(p => p.WeekWins)
            .ThenByDescending(p => p.Rating)
            .ThenBy(p => p.CharacterName, StringComparer.Ordinal)
            .Take(count)
            .ToList();
        return (rating, weekly);
    }

    private static ArenaPlayerRecord Get(ArenaStoreData data, string login, string week)
    {
        // Keys are lower-cased, so logins match case-insensitively, and Login keeps the casing
        // seen at creation.
        var key = login.ToLowerInvariant();
        if (!data.Players.TryGetValue(key, out var r))
        {
            r = new ArenaPlayerRecord { Login = login, WeekKey = week };
            data.Players[key] = r;
        }
        // Weekly counters reset lazily, only when a player's next match lands in a new week.
        if (r.WeekKey != week)
        {
            r.WeekKey = week;
            r.WeekWins = 0;
            r.WeekLosses = 0;
        }
        return r;
    }

    private static TimeZoneInfo ResolveSydney()
    {
        // Tries the IANA id first, then the Windows id. If neither is found, the type initializer
        // throws.
        try { return TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney"); }
        catch (TimeZoneNotFoundException) { return TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time"); }
    }
}
