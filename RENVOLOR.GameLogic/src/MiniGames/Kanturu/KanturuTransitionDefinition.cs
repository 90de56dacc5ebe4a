namespace RENVOLOR.GameLogic.MiniGames.Kanturu;

/// <summary>
/// The cinematic and teleport of a transition phase.
/// </summary>
public class KanturuTransitionDefinition
{
    /// <summary>
    /// Gets or sets the x coordinate of the point the players are moved to.
    /// </summary>
    public byte EntryPointX { get; set; }

    /// <summary>
    /// Gets or sets the y coordinate of the point the players are moved to.
    /// </summary>
    public byte EntryPointY { get; set; }

    /// <summary>
    /// Gets or sets how long the cinematic plays before the players are moved.
    /// </summary>
    public TimeSpan CinematicDuration { get; set; }

    /// <summary>
    /// Gets or sets how long the warp animation takes after the players were moved.
    /// </summary>
    public TimeSpan WarpAnimationDelay { get; set; }
}
