namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// The arguments of a speed hack check: the plug-ins raise <see cref="Severity"/> when they detect a violation.
/// </summary>
public class SpeedHackCheckEventArgs : EventArgs
{
    /// <summary>
    /// Gets or sets the severity of the detected violation.
    /// </summary>
    public SpeedHackViolationSeverity Severity { get; set; }
}
