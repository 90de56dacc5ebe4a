namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.MasterSkillDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(MasterSkillDefinition), Schema = "config")]
internal partial class MasterSkillDefinition : RENVOLOR.DataModel.Configuration.MasterSkillDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="PassivePowerUps"/>.</summary>
    public ICollection<PowerUpDefinition> RawPassivePowerUps { get; } = new List<PowerUpDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Attributes.PowerUpDefinition> PassivePowerUps => base.PassivePowerUps ??= new CollectionAdapter<RENVOLOR.DataModel.Attributes.PowerUpDefinition, PowerUpDefinition>(this.RawPassivePowerUps);

    /// <summary>Gets or sets the key of <see cref="ReplacedSkill"/>.</summary>
    public Guid? ReplacedSkillId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ReplacedSkill"/>.</summary>
    [ForeignKey(nameof(ReplacedSkillId))]
    public Skill? RawReplacedSkill
    {
        get => base.ReplacedSkill as Skill;
        set => base.ReplacedSkill = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Skill? ReplacedSkill
    {
        get => base.ReplacedSkill;
        set
        {
            base.ReplacedSkill = value;
            this.ReplacedSkillId = this.RawReplacedSkill?.Id;
        }
    }

    /// <summary>Gets the join entries which hold <see cref="RequiredMasterSkills"/>.</summary>
    public ICollection<MasterSkillDefinitionSkill> JoinedRequiredMasterSkills { get; } = new List<MasterSkillDefinitionSkill>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Skill> RequiredMasterSkills => base.RequiredMasterSkills ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.Skill, MasterSkillDefinitionSkill>(this.JoinedRequiredMasterSkills, joinEntity => joinEntity.Skill, entity => new MasterSkillDefinitionSkill { MasterSkillDefinition = this, MasterSkillDefinitionId = this.Id, Skill = (Skill)entity, SkillId = ((Skill)entity).Id });

    /// <summary>Gets or sets the key of <see cref="Root"/>.</summary>
    public Guid? RootId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Root"/>.</summary>
    [ForeignKey(nameof(RootId))]
    public MasterSkillRoot? RawRoot
    {
        get => base.Root as MasterSkillRoot;
        set => base.Root = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.MasterSkillRoot? Root
    {
        get => base.Root;
        set
        {
            base.Root = value;
            this.RootId = this.RawRoot?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="TargetAttribute"/>.</summary>
    public Guid? TargetAttributeId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="TargetAttribute"/>.</summary>
    [ForeignKey(nameof(TargetAttributeId))]
    public AttributeDefinition? RawTargetAttribute
    {
        get => base.TargetAttribute as AttributeDefinition;
        set => base.TargetAttribute = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.AttributeSystem.AttributeDefinition? TargetAttribute
    {
        get => base.TargetAttribute;
        set
        {
            base.TargetAttribute = value;
            this.TargetAttributeId = this.RawTargetAttribute?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
