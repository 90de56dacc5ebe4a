namespace RENVOLOR.GameLogic.MuHelper;

/// <summary>
/// The configuration of the MU helper: from which character level it may run, and what it costs.
/// </summary>
public class MuHelperConfiguration
{
    /// <summary>
    /// Gets or sets the minimum character level from which the MU helper may run.
    /// </summary>
    public int MinLevel { get; set; } = 1;

    /// <summary>
    /// Gets or sets the minimum character level from which the MU helper may run for a VIP account.
    /// </summary>
    public int VipMinLevel { get; set; } = 1;

    /// <summary>
    /// Gets or sets the maximum character level up to which the MU helper may run.
    /// </summary>
    public int MaxLevel { get; set; } = 400;

    /// <summary>
    /// Gets or sets the interval after which the running MU helper is paid again.
    /// </summary>
    public TimeSpan PayInterval { get; set; } = TimeSpan.FromMinutes(5);

    /// <summary>
    /// Gets or sets the zen paid per interval, one entry per stage; the stage rises the longer the helper runs.
    /// </summary>
    public IList<int> CostPerStage { get; set; } = new List<int> { 100, 1000, 2000, 3000, 4000 };

    /// <summary>
    /// Gets the minimum character level from which the MU helper may run.
    /// </summary>
    /// <param name="isVip">If set to <c>true</c>, the level for a VIP account; it is never above <see cref="MinLevel"/>.</param>
    /// <returns>The minimum character level.</returns>
    public int GetMinimumLevel(bool isVip) => isVip ? Math.Min(this.VipMinLevel, this.MinLevel) : this.MinLevel;
}
