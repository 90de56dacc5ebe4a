/*
 * Turns the catchup-cap engine's state at a given instant into one compact JSON line: a single
 * snapshot and the engine's configuration are merged into a versioned payload with level and reset
 * sections, times become Unix milliseconds, and every character above 0x7F is then rewritten as an
 * escape so the text is pure ASCII.
 */
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.CatchupCap;

public static class CatchupCapStateWriter
{
	private static readonly JsonSerializerOptions JsonOptions = new()
	{
		Encoder = JavaScriptEncoder.Default,
		WriteIndented = false
	};

	public static string WritePublic(CatchupCapEngine engine, System.DateTime utcNow)
	{
		CatchupCapSnapshot snapshot = engine.GetSnapshot(utcNow);
		CatchupCapConfiguration configuration = engine.Configuration;

		// Today's limits and trigger flags come from the snapshot, while the reset section's
		// initial, per-day and maximum values come straight from the configuration.
		var payload = new
		{
			version = 1,
			enabled = engine.Enabled,
			updatedAtMs = ToMs(utcNow),
			nextDayStartsAtMs = ToMs(snapshot.NextDayStartsAtUtc),
			level = new
			{
				enabled = snapshot.LevelCapEnabled,
				todayLimit = snapshot.TodayLevelCap,
				initialLimit = snapshot.InitialLevelCap,
				hardMax = snapshot.HardMaxLevelCap,
				increasePerDay = configuration.LevelsPerDay,
				triggered = snapshot.LevelTriggered,
				firstPlayer = snapshot.LevelFirstPlayer
			},
			resets = new
			{
				enabled = snapshot.ResetCapEnabled,
				todayLimit = snapshot.TodayDailyResetCap,
				initialLimit = configuration.InitialDailyResets,
				increasePerDay = configuration.DailyResetsPerDay,
				hardMax = configuration.HardMaxDailyResets,
				triggerOnEqual = configuration.TriggerResets,
				triggered = snapshot.ResetTriggered,
				firstPlayer = snapshot.ResetFirstPlayer
			}
		};

		return EscapeNonAscii(JsonSerializer.Serialize(payload, JsonOptions));
	}

	private static long ToMs(System.DateTime utc)
	{
		// SpecifyKind only relabels the value as UTC without shifting it, so callers must pass a
		// time that is already UTC.
		return new System.DateTimeOffset(System.DateTime.SpecifyKind(utc, System.DateTimeKind.Utc)).ToUnixTimeMilliseconds();
	}

	private static string EscapeNonAscii(string json)
	{
		var builder = new StringBuilder(json.Length);
		foreach (char character in json)
		{
			if (character <= 0x7F)
			{
				builder.Append(character);
				continue;
			}

			builder.Append("\\u");
			builder.Append(((int)character).ToString("x4"));
		}

		return builder.ToString();
	}
}
