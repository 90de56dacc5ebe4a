namespace RENVOLOR.Persistence.Worlds;

/// <summary>
/// A character which was copied from one world to another.
/// </summary>
public sealed class WorldTransferRecord
{
    public Guid TransferId { get; set; }

    public string SourceWorldId { get; set; } = string.Empty;

    public string TargetWorldId { get; set; } = string.Empty;

    public string AccountLogin { get; set; } = string.Empty;

    public string CharacterName { get; set; } = string.Empty;

    /// <summary>Gets or sets who started the transfer.</summary>
    public string Actor { get; set; } = string.Empty;

    public DateTimeOffset TransferredAtUtc { get; set; }
}
