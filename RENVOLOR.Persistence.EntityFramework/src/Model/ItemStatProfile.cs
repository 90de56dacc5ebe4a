namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemStatProfile"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemStatProfile), Schema = "config")]
internal partial class ItemStatProfile : RENVOLOR.DataModel.Configuration.Items.ItemStatProfile, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="RequirementFormulas"/>.</summary>
    public ICollection<ItemRequirementFormula> RawRequirementFormulas { get; } = new List<ItemRequirementFormula>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemRequirementFormula> RequirementFormulas => base.RequirementFormulas ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemRequirementFormula, ItemRequirementFormula>(this.RawRequirementFormulas);

    /// <summary>Gets the mapped collection behind <see cref="StatTerms"/>.</summary>
    public ICollection<ItemStatTerms> RawStatTerms { get; } = new List<ItemStatTerms>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemStatTerms> StatTerms => base.StatTerms ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemStatTerms, ItemStatTerms>(this.RawStatTerms);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
