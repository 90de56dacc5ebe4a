namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>One timestamped sample of the active player count.</summary>
/// <param name="Timestamp">When the sample was taken.</param>
/// <param name="PlayerCount">The number of active players at that moment.</param>
public sealed record PlayerCountSample(DateTime Timestamp, int PlayerCount);
