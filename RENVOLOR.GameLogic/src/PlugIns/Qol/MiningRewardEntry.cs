namespace RENVOLOR.GameLogic.PlugIns.Qol;

/// <summary>Represents a weighted mining reward drop entry (Zen or item).</summary>
public sealed class MiningRewardEntry
{
    /// <summary>
    /// Relative chance. PickMiningReward counts values below 1 as 1, so no entry becomes
    /// unreachable.
    /// </summary>
    public int Weight { get; set; } = 100;
    public string NameEn { get; set; } = string.Empty;
    public string NameVi { get; set; } = string.Empty;
    
    // Reward parameters
    public int Zen { get; set; } = 0;
    public int ItemGroup { get; set; } = -1; // -1 means no item, currency only
    public short ItemNumber { get; set; } = 0;
}
