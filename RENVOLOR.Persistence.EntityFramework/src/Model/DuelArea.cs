namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.DuelArea"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(DuelArea), Schema = "config")]
internal partial class DuelArea : RENVOLOR.DataModel.Configuration.DuelArea, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="FirstPlayerGate"/>.</summary>
    public Guid? FirstPlayerGateId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="FirstPlayerGate"/>.</summary>
    [ForeignKey(nameof(FirstPlayerGateId))]
    public ExitGate? RawFirstPlayerGate
    {
        get => base.FirstPlayerGate as ExitGate;
        set => base.FirstPlayerGate = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.ExitGate? FirstPlayerGate
    {
        get => base.FirstPlayerGate;
        set
        {
            base.FirstPlayerGate = value;
            this.FirstPlayerGateId = this.RawFirstPlayerGate?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="SecondPlayerGate"/>.</summary>
    public Guid? SecondPlayerGateId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="SecondPlayerGate"/>.</summary>
    [ForeignKey(nameof(SecondPlayerGateId))]
    public ExitGate? RawSecondPlayerGate
    {
        get => base.SecondPlayerGate as ExitGate;
        set => base.SecondPlayerGate = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.ExitGate? SecondPlayerGate
    {
        get => base.SecondPlayerGate;
        set
        {
            base.SecondPlayerGate = value;
            this.SecondPlayerGateId = this.RawSecondPlayerGate?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="SpectatorsGate"/>.</summary>
    public Guid? SpectatorsGateId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="SpectatorsGate"/>.</summary>
    [ForeignKey(nameof(SpectatorsGateId))]
    public ExitGate? RawSpectatorsGate
    {
        get => base.SpectatorsGate as ExitGate;
        set => base.SpectatorsGate = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.ExitGate? SpectatorsGate
    {
        get => base.SpectatorsGate;
        set
        {
            base.SpectatorsGate = value;
            this.SpectatorsGateId = this.RawSpectatorsGate?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
