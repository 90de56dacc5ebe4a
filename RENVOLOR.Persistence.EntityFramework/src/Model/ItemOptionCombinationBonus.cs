namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemOptionCombinationBonus), Schema = "config")]
internal partial class ItemOptionCombinationBonus : RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Bonus"/>.</summary>
    public Guid? BonusId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Bonus"/>.</summary>
    [ForeignKey(nameof(BonusId))]
    public PowerUpDefinition? RawBonus
    {
        get => base.Bonus as PowerUpDefinition;
        set => base.Bonus = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Attributes.PowerUpDefinition? Bonus
    {
        get => base.Bonus;
        set
        {
            base.Bonus = value;
            this.BonusId = this.RawBonus?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="Requirements"/>.</summary>
    public ICollection<CombinationBonusRequirement> RawRequirements { get; } = new List<CombinationBonusRequirement>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement> Requirements => base.Requirements ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement, CombinationBonusRequirement>(this.RawRequirements);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
