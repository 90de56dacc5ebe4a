namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.WarpInfo"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(WarpInfo), Schema = "config")]
internal partial class WarpInfo : RENVOLOR.DataModel.Configuration.WarpInfo, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Gate"/>.</summary>
    public Guid? GateId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Gate"/>.</summary>
    [ForeignKey(nameof(GateId))]
    public ExitGate? RawGate
    {
        get => base.Gate as ExitGate;
        set => base.Gate = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.ExitGate? Gate
    {
        get => base.Gate;
        set
        {
            base.Gate = value;
            this.GateId = this.RawGate?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
