namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// A guild member is the character of the same id in the guild of <see cref="GuildId"/>.
/// </summary>
internal partial class GuildMember
{
    /// <summary>Gets or sets the key of the guild which holds this member in its members.</summary>
    public Guid? GuildId { get; set; }

    /// <summary>Gets or sets the character of the member; it has the id of the member.</summary>
    [ForeignKey(nameof(Id))]
    public Character? Character { get; set; }
}
