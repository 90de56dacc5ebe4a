namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// The arguments of a speed hack check: the plug-ins set the severity of a violation they found.
/// </summary>
public sealed class SpeedHackCheckEventArgs : EventArgs
{
    /// <summary>
    /// Gets or sets the severity of the violation; <see cref="SpeedHackViolationSeverity.None"/> if the check passed.
    /// </summary>
    public SpeedHackViolationSeverity Severity { get; set; }
}
