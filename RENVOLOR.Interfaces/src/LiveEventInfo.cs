namespace RENVOLOR.Interfaces;

/// <summary>
/// A realtime game world event.
/// </summary>
/// <param name="Type">Event kind identifier.</param>
/// <param name="Name">Display name of the instance.</param>
/// <param name="Enabled">Whether the event is switched on.</param>
/// <param name="Active">Whether it is currently active.</param>
/// <param name="StartsIn">Time until the next start (null if unknown).</param>
/// <param name="Participants">Current number of participants.</param>
public sealed record LiveEventInfo(
    string Type,
    string Name,
    bool Enabled,
    bool Active,
    TimeSpan? StartsIn,
    int Participants = 0);
