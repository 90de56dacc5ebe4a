namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.AttributeSystem.StatAttribute"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(StatAttribute), Schema = "data")]
internal partial class StatAttribute : RENVOLOR.AttributeSystem.StatAttribute, IIdentifiable
{
    /// <summary>Initializes a new instance of the <see cref="StatAttribute"/> class.</summary>
    public StatAttribute()
    {
    }

    /// <summary>Initializes a new instance of the <see cref="StatAttribute"/> class, as the context creates it for a definition and base value.</summary>
    /// <param name="definition">The definition.</param>
    /// <param name="baseValue">The base value.</param>
    public StatAttribute(RENVOLOR.AttributeSystem.AttributeDefinition definition, float baseValue)
        : base(definition, baseValue)
    {
    }

    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Definition"/>.</summary>
    public Guid? DefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Definition"/>.</summary>
    [ForeignKey(nameof(DefinitionId))]
    public AttributeDefinition? RawDefinition
    {
        get => base.Definition as AttributeDefinition;
        set => base.Definition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.AttributeSystem.AttributeDefinition? Definition
    {
        get => base.Definition;
        protected set
        {
            base.Definition = value;
            this.DefinitionId = this.RawDefinition?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
