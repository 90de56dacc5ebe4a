using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>A granted reward the site has not yet turned into a blog entry — the side table that lets a missed post be made up for.</summary>
public sealed class CommunityOwedReward
{
    /// <summary>Stable, and shaped like a Ko-fi reference so a post of gold owed and gold bought meet on one footing. <c>community:&lt;event&gt;:&lt;login&gt;</c> for events, <c>level:&lt;level&gt;:&lt;login&gt;</c> for levels.</summary>
    public string Reference { get; set; } = string.Empty;

    /// <summary>The source tag the blog row lines up under — <c>community</c> or <c>level</c> — so the player's outcome already points at it.</summary>
    public string EventId { get; set; } = string.Empty;
    public string TitleEn { get; set; } = string.Empty;
    public string TitleVi { get; set; } = string.Empty;
    /// <summary>
    /// This starts empty, unlike the event definition's 20-coin default, so an owed entry pays only
    /// what its creator sets. The reward is carried here, so a late post needs no lookup.
    /// </summary>
    public MissionReward Reward { get; set; } = new();
}
