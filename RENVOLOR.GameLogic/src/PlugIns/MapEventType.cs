namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Defines the event map kind notifications regarding invasion events.
/// </summary>
public enum MapEventType
{
    /// <summary>
    /// The notification of the Red Dragon invasion event.
    /// </summary>
    RedDragonInvasion,

    /// <summary>
    /// The notification of the Golden Dragon invasion event.
    /// </summary>
    GoldenDragonInvasion
}
