namespace RENVOLOR.GameLogic.ServerImporter;

/// <summary>An account's vault in the older server's database: its Zen and its items as stored.</summary>
public sealed class LegacyVaultRow
{
    public string AccountId { get; set; } = string.Empty;
    public int Money { get; set; }
    public byte[] ItemsBlob { get; set; } = [];
}
