/*
 * Plain data records. S6EventsLmsWinEntry stores a completed win with its timestamps, login and
 * character names, participant and kill counts, and a reward summary. S6EventsOwedReward describes
 * zen and items owed to a character, which TryDeliverGoodsAsync pays out.
 */
namespace RENVOLOR.GameLogic.PlugIns.S6Events;

public sealed class S6EventsLmsWinEntry
{
    public string CompletedAtSydney { get; set; } = string.Empty;

    public System.DateTime CompletedAtUtc { get; set; }

    public string LoginName { get; set; } = string.Empty;

    public string CharacterName { get; set; } = string.Empty;

    public int Participants { get; set; }

    public int Kills { get; set; }

    public string RewardSummary { get; set; } = string.Empty;
}

public sealed class S6EventsOwedReward
{
    /// <summary>
    /// Each new instance gets a fresh GUID written as 32 hex digits.
    /// </summary>
    public string RewardId { get; set; } = System.Guid.NewGuid().ToString("N");

    public string LoginName { get; set; } = string.Empty;

    public string CharacterName { get; set; } = string.Empty;

    public uint Zen { get; set; }

    /// <summary>
    /// The default of -1 makes the reward zen-only, because TryDeliverGoodsAsync skips the item
    /// part when the group is negative.
    /// </summary>
    public int ItemGroup { get; set; } = -1;

    public int ItemCount { get; set; } = 1;

    public short ItemNumber { get; set; }

    public byte ItemLevel { get; set; }

    public string ReasonEn { get; set; } = string.Empty;

    public string ReasonVi { get; set; } = string.Empty;

    public System.DateTime CreatedAtUtc { get; set; } = System.DateTime.UtcNow;
}
