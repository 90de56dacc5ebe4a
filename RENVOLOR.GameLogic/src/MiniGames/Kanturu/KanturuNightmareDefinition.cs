namespace RENVOLOR.GameLogic.MiniGames.Kanturu;

/// <summary>
/// The Nightmare of a Kanturu battle phase: how long its spawn is awaited, its health phases and
/// its special attack.
/// </summary>
public class KanturuNightmareDefinition
{
    /// <summary>
    /// Gets or sets how long the spawn of the Nightmare is awaited.
    /// </summary>
    public TimeSpan SpawnTimeout { get; set; } = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Gets or sets the detail state which is shown during the battle.
    /// </summary>
    public byte BattleDetailState { get; set; }

    /// <summary>
    /// Gets or sets the health phases, ordered by falling <see cref="KanturuNightmareHpPhase.HealthPercent"/>.
    /// </summary>
    public IList<KanturuNightmareHpPhase> HpPhases { get; set; } = new List<KanturuNightmareHpPhase>();

    /// <summary>
    /// Gets or sets the interval in which the health of the Nightmare is checked.
    /// </summary>
    public TimeSpan HealthCheckInterval { get; set; } = TimeSpan.FromSeconds(1);

    /// <summary>
    /// Gets or sets the interval of the special attack; zero or less turns it off.
    /// </summary>
    public TimeSpan SpecialAttackInterval { get; set; }

    /// <summary>
    /// Gets or sets the number of the skill which is shown as special attack.
    /// </summary>
    public short SpecialAttackSkillNumber { get; set; }

    /// <summary>
    /// Gets or sets the delay before the Nightmare is teleported in a health phase.
    /// </summary>
    public TimeSpan TeleportDelay { get; set; }
}
