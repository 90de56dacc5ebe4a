namespace RENVOLOR.Interfaces;

/// <summary>
/// Gioi han tren hop le cua cac chuc vu bang guild, tinh lai tu tong level thanh vien.
/// </summary>
public static class GuildRoleLimits
{
	public const int LevelsPerBattleMaster = 200;
	public const int BaseBattleMasterCount = 1;

	/// <summary>
	/// So Battle Master hop le tang them mot theo moi <see cref="LevelsPerBattleMaster"/> level.
	/// </summary>
	public static int MaxBattleMasterCount(int masterTotalLevel)
	{
		// Integer division: totals 0-199 give 1, 200-399 give 2, and 450 gives 3.
		return masterTotalLevel / LevelsPerBattleMaster + BaseBattleMasterCount;
	}
}
