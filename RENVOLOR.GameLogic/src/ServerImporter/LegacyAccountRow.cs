/*
 * Holds an account's login name, email and ban flag; both strings default to empty rather than
 * null.
 */
namespace RENVOLOR.GameLogic.ServerImporter;

public sealed class LegacyAccountRow
{
    public string LoginName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public bool IsBanned { get; set; }
}
