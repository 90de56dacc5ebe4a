namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Skill"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(Skill), Schema = "config")]
internal partial class Skill : RENVOLOR.DataModel.Configuration.Skill, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="AreaSkillSettings"/>.</summary>
    public Guid? AreaSkillSettingsId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="AreaSkillSettings"/>.</summary>
    [ForeignKey(nameof(AreaSkillSettingsId))]
    public AreaSkillSettings? RawAreaSkillSettings
    {
        get => base.AreaSkillSettings as AreaSkillSettings;
        set => base.AreaSkillSettings = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.AreaSkillSettings? AreaSkillSettings
    {
        get => base.AreaSkillSettings;
        set
        {
            base.AreaSkillSettings = value;
            this.AreaSkillSettingsId = this.RawAreaSkillSettings?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="AttributeRelationships"/>.</summary>
    public ICollection<AttributeRelationship> RawAttributeRelationships { get; } = new List<AttributeRelationship>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.AttributeSystem.AttributeRelationship> AttributeRelationships => base.AttributeRelationships ??= new CollectionAdapter<RENVOLOR.AttributeSystem.AttributeRelationship, AttributeRelationship>(this.RawAttributeRelationships);

    /// <summary>Gets the mapped collection behind <see cref="ConsumeRequirements"/>.</summary>
    public ICollection<AttributeRequirement> RawConsumeRequirements { get; } = new List<AttributeRequirement>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> ConsumeRequirements => base.ConsumeRequirements ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement, AttributeRequirement>(this.RawConsumeRequirements);

    /// <summary>Gets or sets the key of <see cref="ElementalModifierTarget"/>.</summary>
    public Guid? ElementalModifierTargetId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ElementalModifierTarget"/>.</summary>
    [ForeignKey(nameof(ElementalModifierTargetId))]
    public AttributeDefinition? RawElementalModifierTarget
    {
        get => base.ElementalModifierTarget as AttributeDefinition;
        set => base.ElementalModifierTarget = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.AttributeSystem.AttributeDefinition? ElementalModifierTarget
    {
        get => base.ElementalModifierTarget;
        set
        {
            base.ElementalModifierTarget = value;
            this.ElementalModifierTargetId = this.RawElementalModifierTarget?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="MagicEffectDef"/>.</summary>
    public Guid? MagicEffectDefId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="MagicEffectDef"/>.</summary>
    [ForeignKey(nameof(MagicEffectDefId))]
    public MagicEffectDefinition? RawMagicEffectDef
    {
        get => base.MagicEffectDef as MagicEffectDefinition;
        set => base.MagicEffectDef = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.MagicEffectDefinition? MagicEffectDef
    {
        get => base.MagicEffectDef;
        set
        {
            base.MagicEffectDef = value;
            this.MagicEffectDefId = this.RawMagicEffectDef?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="MasterDefinition"/>.</summary>
    public Guid? MasterDefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="MasterDefinition"/>.</summary>
    [ForeignKey(nameof(MasterDefinitionId))]
    public MasterSkillDefinition? RawMasterDefinition
    {
        get => base.MasterDefinition as MasterSkillDefinition;
        set => base.MasterDefinition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.MasterSkillDefinition? MasterDefinition
    {
        get => base.MasterDefinition;
        set
        {
            base.MasterDefinition = value;
            this.MasterDefinitionId = this.RawMasterDefinition?.Id;
        }
    }

    /// <summary>Gets the join entries which hold <see cref="QualifiedCharacters"/>.</summary>
    public ICollection<SkillCharacterClass> JoinedQualifiedCharacters { get; } = new List<SkillCharacterClass>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.CharacterClass> QualifiedCharacters => base.QualifiedCharacters ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.CharacterClass, SkillCharacterClass>(this.JoinedQualifiedCharacters, joinEntity => joinEntity.CharacterClass, entity => new SkillCharacterClass { Skill = this, SkillId = this.Id, CharacterClass = (CharacterClass)entity, CharacterClassId = ((CharacterClass)entity).Id });

    /// <summary>Gets the mapped collection behind <see cref="Requirements"/>.</summary>
    public ICollection<AttributeRequirement> RawRequirements { get; } = new List<AttributeRequirement>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> Requirements => base.Requirements ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement, AttributeRequirement>(this.RawRequirements);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
