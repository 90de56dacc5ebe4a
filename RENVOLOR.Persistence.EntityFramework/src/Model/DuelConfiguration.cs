namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.DuelConfiguration"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(DuelConfiguration), Schema = "config")]
internal partial class DuelConfiguration : RENVOLOR.DataModel.Configuration.DuelConfiguration, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="DuelAreas"/>.</summary>
    public ICollection<DuelArea> RawDuelAreas { get; } = new List<DuelArea>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.DuelArea> DuelAreas => base.DuelAreas ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.DuelArea, DuelArea>(this.RawDuelAreas);

    /// <summary>Gets or sets the key of <see cref="Exit"/>.</summary>
    public Guid? ExitId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Exit"/>.</summary>
    [ForeignKey(nameof(ExitId))]
    public ExitGate? RawExit
    {
        get => base.Exit as ExitGate;
        set => base.Exit = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.ExitGate? Exit
    {
        get => base.Exit;
        set
        {
            base.Exit = value;
            this.ExitId = this.RawExit?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
