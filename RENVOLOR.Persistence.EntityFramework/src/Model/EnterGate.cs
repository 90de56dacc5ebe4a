namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.EnterGate"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(EnterGate), Schema = "config")]
internal partial class EnterGate : RENVOLOR.DataModel.Configuration.EnterGate, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="TargetGate"/>.</summary>
    public Guid? TargetGateId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="TargetGate"/>.</summary>
    [ForeignKey(nameof(TargetGateId))]
    public ExitGate? RawTargetGate
    {
        get => base.TargetGate as ExitGate;
        set => base.TargetGate = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.ExitGate? TargetGate
    {
        get => base.TargetGate;
        set
        {
            base.TargetGate = value;
            this.TargetGateId = this.RawTargetGate?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
