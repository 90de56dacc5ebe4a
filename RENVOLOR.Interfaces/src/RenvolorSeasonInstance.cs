namespace RENVOLOR.Interfaces;

/// <summary>
/// Instance service co the khoi dong song song tren cung source va save.
/// Gia tri doc tu bien moi truong; thieu hoac khong hop le thi ve S6.
/// </summary>
public static class RenvolorSeasonInstance
{
	public const string EnvironmentVariableName = "RENVOLOR_SEASON";
	public const string SeasonSix = "s6";
	public const string SeasonNine = "s9";
	/// <summary>Arena (Chien truong) - instance thu ba, doc lap voi S6/S9.</summary>
	public const string Arena = "arena";
	public const int SeasonNinePortOffset = 100;
	public const int ArenaPortOffset = 200;

	/// <summary>
	/// Read once when the type loads, so a later change to the variable has no effect in this
	/// process.
	/// </summary>
	public static string Current { get; } = Parse(Environment.GetEnvironmentVariable(EnvironmentVariableName));

	public static bool IsSeasonNine => Current == SeasonNine;
	public static bool IsArena => Current == Arena;
	public static bool IsSecondary => Current != SeasonSix;

	/// <summary>
	/// Case and surrounding spaces are ignored; null, blank or unknown values become s6.
	/// </summary>
	public static string Parse(string value)
		=> value?.Trim().ToLowerInvariant() switch
		{
			SeasonNine => SeasonNine,
			Arena => Arena,
			_ => SeasonSix
		};

	public static string DatabaseNameFor(string season, string databaseName)
	{
		// s6 keeps the shared database name. Blank names are returned unchanged.
		if (season is not (SeasonNine or Arena) ||
			string.IsNullOrWhiteSpace(databaseName))
			return databaseName;
		// Calling this twice gives the same result: "renvolor" becomes "renvolor_s9", and
		// "renvolor_s9" stays as it is.
		return databaseName.EndsWith("_" + season, StringComparison.OrdinalIgnoreCase)
			? databaseName
			: databaseName + "_" + season;
	}

	/// <summary>
	/// Bo suffix season de ra ten database dung chung.
	/// </summary>
	public static string SharedDatabaseName(string databaseName)
	{
		foreach (var season in new[] { SeasonNine, Arena })
		{
			var marker = "_" + season;
			// Only one suffix is removed: "db_arena" becomes "db", and "db" is returned unchanged.
			if (databaseName.EndsWith(marker, StringComparison.OrdinalIgnoreCase))
				return databaseName[..^marker.Length];
		}
		return databaseName;
	}

	/// <summary>
	/// s6 and unknown seasons get offset 0.
	/// </summary>
	public static int PortOffsetFor(string season)
		=> season switch
		{
			SeasonNine => SeasonNinePortOffset,
			Arena => ArenaPortOffset,
			_ => 0
		};

	public static string SaveFileFor(string season, string filePath)
	{
		if (season is not (SeasonNine or Arena) || string.IsNullOrWhiteSpace(filePath))
			return filePath;
		var directory = Path.GetDirectoryName(filePath);
		// If the file is already inside the season folder, it is not nested a second time:
		// "save/s9/x.db" stays as it is.
		if (string.Equals(Path.GetFileName(directory), season, StringComparison.OrdinalIgnoreCase))
			return filePath;
		// A bare file name has an empty directory, so "x.db" becomes "s9/x.db".
		return Path.Combine(directory ?? string.Empty, season, Path.GetFileName(filePath));
	}
}
