namespace RENVOLOR.GameLogic.MiniGames.Kanturu;

/// <summary>
/// A health phase of the Nightmare: once its health falls to <see cref="HealthPercent"/>, it is
/// teleported, may summon a wave, and a message is shown.
/// </summary>
public class KanturuNightmareHpPhase
{
    /// <summary>
    /// Gets or sets the health in percent of the maximum at or below which the phase is reached.
    /// </summary>
    public float HealthPercent { get; set; }

    /// <summary>
    /// Gets or sets the x coordinate the Nightmare is teleported to.
    /// </summary>
    public byte TeleportTargetX { get; set; }

    /// <summary>
    /// Gets or sets the y coordinate the Nightmare is teleported to.
    /// </summary>
    public byte TeleportTargetY { get; set; }

    /// <summary>
    /// Gets or sets the number of the wave which is summoned; <c>null</c> for none.
    /// </summary>
    public byte? SummonWaveNumber { get; set; }

    /// <summary>
    /// Gets or sets the key of the message which is shown to the players.
    /// </summary>
    public string MessageKey { get; set; } = string.Empty;
}
