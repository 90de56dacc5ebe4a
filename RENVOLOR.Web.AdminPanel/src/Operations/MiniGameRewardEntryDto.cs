/*
 * Holds one mini game reward row as a mutable object, keyed by definition and reward ids,
 * defaulting to an event message reward that requires success.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.Operations;

public sealed class MiniGameRewardEntryDto
{
    public Guid MiniGameDefinitionId { get; set; }

    public MiniGameType Type { get; set; }

    public byte GameLevel { get; set; }

    public Guid RewardId { get; set; }

    public string EventName { get; set; } = string.Empty;

    public MiniGameRewardType RewardType { get; set; } = MiniGameRewardType.EventMessage;

    public MiniGameSuccessFlags RequiredSuccess { get; set; } = MiniGameSuccessFlags.Success;

    public int? Rank { get; set; }

    public int RewardAmount { get; set; }

    /// <summary>
    /// Nullable, so a row can carry no item reward group.
    /// </summary>
    public Guid? ItemRewardGroupId { get; set; }

    /// <summary>
    /// Starts empty rather than null, like EventName.
    /// </summary>
    public string ItemRewardDescription { get; set; } = string.Empty;
}
