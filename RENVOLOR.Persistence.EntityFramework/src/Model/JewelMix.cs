namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.JewelMix"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(JewelMix), Schema = "config")]
internal partial class JewelMix : RENVOLOR.DataModel.Configuration.JewelMix, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="MixedJewel"/>.</summary>
    public Guid? MixedJewelId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="MixedJewel"/>.</summary>
    [ForeignKey(nameof(MixedJewelId))]
    public ItemDefinition? RawMixedJewel
    {
        get => base.MixedJewel as ItemDefinition;
        set => base.MixedJewel = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemDefinition? MixedJewel
    {
        get => base.MixedJewel;
        set
        {
            base.MixedJewel = value;
            this.MixedJewelId = this.RawMixedJewel?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="SingleJewel"/>.</summary>
    public Guid? SingleJewelId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="SingleJewel"/>.</summary>
    [ForeignKey(nameof(SingleJewelId))]
    public ItemDefinition? RawSingleJewel
    {
        get => base.SingleJewel as ItemDefinition;
        set => base.SingleJewel = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemDefinition? SingleJewel
    {
        get => base.SingleJewel;
        set
        {
            base.SingleJewel = value;
            this.SingleJewelId = this.RawSingleJewel?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
