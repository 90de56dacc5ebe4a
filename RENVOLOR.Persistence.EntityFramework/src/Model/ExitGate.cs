namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.ExitGate"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ExitGate), Schema = "config")]
internal partial class ExitGate : RENVOLOR.DataModel.Configuration.ExitGate, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Map"/>.</summary>
    public Guid? MapId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Map"/>.</summary>
    [ForeignKey(nameof(MapId))]
    public GameMapDefinition? RawMap
    {
        get => base.Map as GameMapDefinition;
        set => base.Map = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.GameMapDefinition? Map
    {
        get => base.Map;
        set
        {
            base.Map = value;
            this.MapId = this.RawMap?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
