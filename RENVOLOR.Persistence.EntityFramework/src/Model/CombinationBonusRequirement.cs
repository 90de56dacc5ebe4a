namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(CombinationBonusRequirement), Schema = "config")]
internal partial class CombinationBonusRequirement : RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="OptionType"/>.</summary>
    public Guid? OptionTypeId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="OptionType"/>.</summary>
    [ForeignKey(nameof(OptionTypeId))]
    public ItemOptionType? RawOptionType
    {
        get => base.OptionType as ItemOptionType;
        set => base.OptionType = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemOptionType? OptionType
    {
        get => base.OptionType;
        set
        {
            base.OptionType = value;
            this.OptionTypeId = this.RawOptionType?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
