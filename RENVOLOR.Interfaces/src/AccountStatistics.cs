namespace RENVOLOR.Interfaces;

/// <summary>
/// Account totals for the dashboard.
/// </summary>
/// <param name="AccountCount">The number of player accounts.</param>
/// <param name="NewAccountCount">The number of those registered since the asked date.</param>
/// <param name="BannedAccountCount">The number of banned accounts.</param>
/// <param name="CharacterCount">The number of characters of those accounts.</param>
public sealed record AccountStatistics(int AccountCount, int NewAccountCount, int BannedAccountCount, int CharacterCount);
