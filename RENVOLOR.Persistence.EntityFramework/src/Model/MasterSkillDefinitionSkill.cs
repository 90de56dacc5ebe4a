namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="MasterSkillDefinition"/> and <see cref="Skill"/>.
/// </summary>
[Table(nameof(MasterSkillDefinitionSkill), Schema = "config")]
internal partial class MasterSkillDefinitionSkill
{
    /// <summary>Gets or sets the key of <see cref="MasterSkillDefinition"/>.</summary>
    public Guid MasterSkillDefinitionId { get; set; }

    /// <summary>Gets or sets the owning MasterSkillDefinition.</summary>
    public MasterSkillDefinition MasterSkillDefinition { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="Skill"/>.</summary>
    public Guid SkillId { get; set; }

    /// <summary>Gets or sets the linked Skill.</summary>
    public Skill Skill { get; set; } = null!;
}
