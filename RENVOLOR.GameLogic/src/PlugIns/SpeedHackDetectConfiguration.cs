namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Settings of the speed hack checks: attack and magic speed (a token bucket over the expected
/// interval), walk speed, the client's ping clock and attack speed, and the sanctions.
/// </summary>
public class SpeedHackDetectConfiguration
{
    /// <summary>Whether violations are only logged, never blocked or sanctioned.</summary>
    public bool ObserveOnly { get; set; } = true;

    /// <summary>How many attacks may come faster than the expected interval in a burst.</summary>
    public double MaxAttackTokens { get; set; } = 3;

    public double AttackSpeedBaseDelayMs { get; set; } = 450;
    public double AttackSpeedScalingFactor { get; set; } = 1.2;
    public double AttackSpeedMinIntervalMs { get; set; } = 60;
    public double MagicSpeedBaseDelayMs { get; set; } = 450;
    public double MagicSpeedScalingFactor { get; set; } = 1.2;
    public double MagicSpeedMinIntervalMs { get; set; } = 60;

    /// <summary>Skill-specific intervals that replace the defaults above.</summary>
    public List<AttackSpeedProfile> AttackSpeedProfiles { get; set; } = [];

    /// <summary>Whether walks faster than the step budget are rejected.</summary>
    public bool EnforceWalkSpeed { get; set; } = true;

    /// <summary>The window of the walk speed budget; zero or less uses the default.</summary>
    public int WalkSpeedWindowSeconds { get; set; } = WalkSpeedValidator.DefaultWindowSeconds;

    /// <summary>The slack per normal step, in milliseconds.</summary>
    public double WalkSpeedToleranceMs { get; set; } = 30;

    /// <summary>How far, in tiles, a walk may start from the tracked position.</summary>
    public double MaxAllowedWalkStartOffset { get; set; } = 3;

    /// <summary>The violation score at which walks are rejected; zero or less uses the default.</summary>
    public double ViolationScoreRejectThreshold { get; set; } = ViolationPolicy.DefaultRejectThreshold;

    /// <summary>The half life of the violation score; zero or less uses the default.</summary>
    public double ViolationScoreHalfLifeMinutes { get; set; } = ViolationPolicy.DefaultHalfLifeMinutes;

    /// <summary>How far the client's ping clock may drift from the server's, in milliseconds.</summary>
    public double PingClockToleranceMs { get; set; } = 1000;

    /// <summary>How far the client's reported attack speed may be from the server's.</summary>
    public double PingAttackSpeedTolerance { get; set; } = 10;

    /// <summary>Alerts of one player closer together than this are dropped.</summary>
    public int AlertDebounceSeconds { get; set; } = 5;

    /// <summary>How long a warning counts towards <see cref="MaxWarnings"/>.</summary>
    public int WarningHistoryHours { get; set; } = 24;

    /// <summary>Offenses up to this many only warn.</summary>
    public int MaxWarnings { get; set; } = 3;

    /// <summary>Whether a player past the warnings is disconnected.</summary>
    public bool DisconnectOnViolation { get; set; }

    /// <summary>Whether the account of a player past the warnings is banned.</summary>
    public bool AutoBan { get; set; }
}
