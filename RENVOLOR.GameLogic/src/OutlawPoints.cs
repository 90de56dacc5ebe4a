/*
 * Converts between outlaw points and a HeroState under two rule sets, picked by a flag that the
 * shorter overloads read from RenvolorSeasonInstance.IsSeasonNine. GetState sorts points into
 * bands. GetMinimumPoints and GetMaximumPoints give each band's bounds. GetPointsAfterKill raises
 * a total after a kill. ConvertFormerRemainingTime clamps a value into the band for its state.
 */
using System;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic
{
	public static class OutlawPoints
	{
		public const int WarningPoints = 21600;
		public const int PlayerKiller1stStagePoints = 43200;
		public const int PlayerKiller2ndStagePoints = 86400;
		public const int SeasonNineFirstStageEntryPoints = 64800;
		public const int FurtherKillPoints = 3600;
		public const int MonsterLevelDivisor = 2;
		public const int FormerStageSeconds = 10800;

		public static HeroState GetState(int points)
		{
			return GetState(points, RenvolorSeasonInstance.IsSeasonNine);
		}

		/// <summary>
		/// Season nine bands: 0 or less is BlueName, 1 to 43199 YellowName, 43200 to 86399
		/// RedName1, and more is RedName2. Otherwise the upper bounds are inclusive: 1 to 10800
		/// YellowName, 10801 to 21600 RedName1, and above that RedName2.
		/// </summary>
		public static HeroState GetState(int points, bool isSeasonNine)
		{
			if (isSeasonNine)
			{
				return points < PlayerKiller1stStagePoints
					? points > 0
						? HeroState.YellowName
						: HeroState.BlueName
					: points < PlayerKiller2ndStagePoints
						? HeroState.RedName1
						: HeroState.RedName2;
			}

			return points <= FormerStageSeconds
				? points > 0
					? HeroState.YellowName
					: HeroState.BlueName
				: points <= WarningPoints
					? HeroState.RedName1
					: HeroState.RedName2;
		}

		public static int GetMinimumPoints(HeroState state)
		{
			return GetMinimumPoints(state, RenvolorSeasonInstance.IsSeasonNine);
		}

		public static int GetMinimumPoints(HeroState state, bool isSeasonNine)
		{
			if (isSeasonNine)
			{
				return state switch
				{
					HeroState.YellowName => 1,
					HeroState.RedName1 => PlayerKiller1stStagePoints,
					HeroState.RedName2 => PlayerKiller2ndStagePoints,
					_ => 0,
				};
			}

			return state switch
			{
				HeroState.YellowName => 1,
				HeroState.RedName1 => WarningPoints - FormerStageSeconds + 1,
				HeroState.RedName2 => WarningPoints + 1,
				_ => 0,
			};
		}

		/// <summary>
		/// The RedName2 ceiling grows with killCount. For season nine, 5 kills gives 86400 + 3600 *
		/// 3 = 97200, and any count up to 3 gives 90000. Otherwise, 4 kills gives 21600 + 10800 +
		/// 10800 = 43200.
		/// </summary>
		public static int GetMaximumPoints(HeroState state, int killCount, bool isSeasonNine)
		{
			if (isSeasonNine)
			{
				return state switch
				{
					HeroState.RedName2 => PlayerKiller2ndStagePoints + FurtherKillPoints * Math.Max(killCount - 2, 1),
					HeroState.RedName1 => PlayerKiller2ndStagePoints - 1,
					HeroState.YellowName => PlayerKiller1stStagePoints - 1,
					_ => 0,
				};
			}

			return state switch
			{
				HeroState.RedName2 => WarningPoints + FormerStageSeconds + FormerStageSeconds * Math.Max(killCount - 3, 0),
				HeroState.RedName1 => WarningPoints,
				HeroState.YellowName => WarningPoints - FormerStageSeconds,
				_ => 0,
			};
		}

		public static int GetPointsAfterKill(HeroState state, int points)
		{
			return GetPointsAfterKill(state, points, RenvolorSeasonInstance.IsSeasonNine);
		}

		public static int GetPointsAfterKill(HeroState state, int points, bool isSeasonNine)
		{
			// Existing points carry over only for states ordered above BlueName. Negative totals
			// are floored at 0.
			var value = state > HeroState.BlueName ? Math.Max(points, 0) : 0;

			if (!isSeasonNine)
			{
				// YellowName with 5000 points rises to 21600, which GetState reads as RedName1.
				// Any state not listed, such as BlueName, starts at 10800.
				return state switch
				{
					HeroState.RedName2 => value + FormerStageSeconds,
					HeroState.RedName1 => Math.Max(value, WarningPoints + FormerStageSeconds),
					HeroState.YellowName => Math.Max(value, WarningPoints),
					_ => FormerStageSeconds,
				};
			}

			// YellowName with 1000 points becomes max(22600, 64800) = 64800, which is inside
			// RedName1. Any state not listed starts at 21600.
			return state switch
			{
				HeroState.RedName2 => value + FurtherKillPoints,
				HeroState.RedName1 => Math.Max(value, PlayerKiller2ndStagePoints) + FurtherKillPoints,
				HeroState.YellowName => Math.Max(value + WarningPoints, SeasonNineFirstStageEntryPoints),
				_ => WarningPoints,
			};
		}

		public static int GetMonsterKillPoints(int monsterLevel)
		{
			// Negative levels count as 0, and integer division rounds down, so level 7 gives 3.
			return Math.Max(monsterLevel, 0) / MonsterLevelDivisor;
		}

		public static int ConvertFormerRemainingTime(HeroState state, int remaining, int killCount = 0)
		{
			return ConvertFormerRemainingTime(state, remaining, killCount, RenvolorSeasonInstance.IsSeasonNine);
		}

		public static int ConvertFormerRemainingTime(HeroState state, int remaining, int killCount, bool isSeasonNine)
		{
			// States at or below BlueName pass through unchanged, negatives included. Other states
			// with no time left map to 0.
			if (state <= HeroState.BlueName)
				return remaining;

			if (remaining <= 0)
				return 0;

			var minimumPoints = GetMinimumPoints(state, isSeasonNine);
			var maximumPoints = GetMaximumPoints(state, killCount, isSeasonNine);
			if (!isSeasonNine)
			{
				if (remaining < minimumPoints)
				{
					// Adds 10800 for each enum step the state sits above YellowName before
					// clamping.
					var offset = (int)state - (int)HeroState.YellowName;
					return Math.Clamp(remaining + offset * FormerStageSeconds, minimumPoints, maximumPoints);
				}

				return Math.Clamp(remaining, minimumPoints, maximumPoints);
			}

			if (remaining < minimumPoints)
			{
				// A value below the band is read as an offset into it, so RedName1 with 500
				// becomes 43700.
				return Math.Clamp(minimumPoints + remaining, minimumPoints, maximumPoints);
			}

			return Math.Clamp(remaining, minimumPoints, maximumPoints);
		}
	}
}
