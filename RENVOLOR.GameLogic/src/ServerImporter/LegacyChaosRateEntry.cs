/*
 * Holds one chaos rate keyed by a string, with a craft name pattern and success and luck-bonus
 * percentages.
 */
namespace RENVOLOR.GameLogic.ServerImporter;

public sealed class LegacyChaosRateEntry
{
    public string Key { get; set; } = string.Empty;
    public string CraftNamePattern { get; set; } = string.Empty;
    public int SuccessPercent { get; set; }
    public int LuckBonusPercent { get; set; }
    /// <summary>
    /// Nullable, so null means no value was given.
    /// </summary>
    public byte? MaximumOfCrafting { get; set; }
}
