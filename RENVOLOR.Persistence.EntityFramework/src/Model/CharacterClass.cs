namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.CharacterClass"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(CharacterClass), Schema = "config")]
internal partial class CharacterClass : RENVOLOR.DataModel.Configuration.CharacterClass, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="AttributeCombinations"/>.</summary>
    public ICollection<AttributeRelationship> RawAttributeCombinations { get; } = new List<AttributeRelationship>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.AttributeSystem.AttributeRelationship> AttributeCombinations => base.AttributeCombinations ??= new CollectionAdapter<RENVOLOR.AttributeSystem.AttributeRelationship, AttributeRelationship>(this.RawAttributeCombinations);

    /// <summary>Gets the mapped collection behind <see cref="BaseAttributeValues"/>.</summary>
    public ICollection<ConstValueAttribute> RawBaseAttributeValues { get; } = new List<ConstValueAttribute>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.AttributeSystem.ConstValueAttribute> BaseAttributeValues => base.BaseAttributeValues ??= new CollectionAdapter<RENVOLOR.AttributeSystem.ConstValueAttribute, ConstValueAttribute>(this.RawBaseAttributeValues);

    /// <summary>Gets or sets the key of <see cref="ComboDefinition"/>.</summary>
    public Guid? ComboDefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ComboDefinition"/>.</summary>
    [ForeignKey(nameof(ComboDefinitionId))]
    public SkillComboDefinition? RawComboDefinition
    {
        get => base.ComboDefinition as SkillComboDefinition;
        set => base.ComboDefinition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.SkillComboDefinition? ComboDefinition
    {
        get => base.ComboDefinition;
        set
        {
            base.ComboDefinition = value;
            this.ComboDefinitionId = this.RawComboDefinition?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="HomeMap"/>.</summary>
    public Guid? HomeMapId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="HomeMap"/>.</summary>
    [ForeignKey(nameof(HomeMapId))]
    public GameMapDefinition? RawHomeMap
    {
        get => base.HomeMap as GameMapDefinition;
        set => base.HomeMap = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.GameMapDefinition? HomeMap
    {
        get => base.HomeMap;
        set
        {
            base.HomeMap = value;
            this.HomeMapId = this.RawHomeMap?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="NextGenerationClass"/>.</summary>
    public Guid? NextGenerationClassId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="NextGenerationClass"/>.</summary>
    [ForeignKey(nameof(NextGenerationClassId))]
    public CharacterClass? RawNextGenerationClass
    {
        get => base.NextGenerationClass as CharacterClass;
        set => base.NextGenerationClass = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.CharacterClass? NextGenerationClass
    {
        get => base.NextGenerationClass;
        set
        {
            base.NextGenerationClass = value;
            this.NextGenerationClassId = this.RawNextGenerationClass?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="StatAttributes"/>.</summary>
    public ICollection<StatAttributeDefinition> RawStatAttributes { get; } = new List<StatAttributeDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.StatAttributeDefinition> StatAttributes => base.StatAttributes ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.StatAttributeDefinition, StatAttributeDefinition>(this.RawStatAttributes);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
