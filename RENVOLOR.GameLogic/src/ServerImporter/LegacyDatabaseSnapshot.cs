namespace RENVOLOR.GameLogic.ServerImporter;

/// <summary>
/// Groups accounts, characters, vaults, guilds and guild members into lists that each start empty,
/// so rows can be added without null checks.
/// </summary>
public sealed class LegacyDatabaseSnapshot
{
    public List<LegacyAccountRow> Accounts { get; set; } = [];
    public List<LegacyCharacterRow> Characters { get; set; } = [];
    public List<LegacyVaultRow> Vaults { get; set; } = [];
    public List<LegacyGuildRow> Guilds { get; set; } = [];
    public List<LegacyGuildMemberRow> GuildMembers { get; set; } = [];
}
