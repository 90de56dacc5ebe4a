namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>
/// Names the phase a community event is in.
/// </summary>
public enum CommunityEventPhase
{
    /// <summary>
    /// The phases are declared in time order, so Upcoming &lt; Open &lt; Ended as numbers.
    /// </summary>
    Upcoming,
    Open,
    Ended
}
