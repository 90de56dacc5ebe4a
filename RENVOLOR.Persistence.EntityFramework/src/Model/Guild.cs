namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.Guild"/> in the "guild" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(Guild), Schema = "guild")]
internal partial class Guild : RENVOLOR.DataModel.Entities.Guild, IIdentifiable
{
    /// <summary>Gets the mapped collection behind <see cref="Members"/>.</summary>
    public ICollection<GuildMember> RawMembers { get; } = new List<GuildMember>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Entities.GuildMember> Members => base.Members ??= new CollectionAdapter<RENVOLOR.DataModel.Entities.GuildMember, GuildMember>(this.RawMembers);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
