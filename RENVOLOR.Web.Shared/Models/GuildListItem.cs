namespace RENVOLOR.Web.Shared.Models;

/// <summary>
/// A row of the guild list.
/// </summary>
public class GuildListItem
{
    /// <summary>Gets or sets the id of the guild.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the name of the guild.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Gets or sets the logo (guild mark) of the guild; 64 pixels of four bits.</summary>
    public byte[]? Logo { get; set; }

    /// <summary>Gets or sets the number of members.</summary>
    public int MemberCount { get; set; }

    /// <summary>Gets or sets the score.</summary>
    public int Score { get; set; }

    /// <summary>Gets or sets the id of the alliance's master guild, or <c>null</c> when the guild is in no alliance.</summary>
    public Guid? AllianceGuildId { get; set; }

    /// <summary>Gets or sets the name of the alliance's master guild.</summary>
    public string? AllianceName { get; set; }
}
