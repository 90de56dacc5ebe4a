namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="Skill"/> and <see cref="CharacterClass"/>.
/// </summary>
[Table(nameof(SkillCharacterClass), Schema = "config")]
internal partial class SkillCharacterClass
{
    /// <summary>Gets or sets the key of <see cref="Skill"/>.</summary>
    public Guid SkillId { get; set; }

    /// <summary>Gets or sets the owning Skill.</summary>
    public Skill Skill { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="CharacterClass"/>.</summary>
    public Guid CharacterClassId { get; set; }

    /// <summary>Gets or sets the linked CharacterClass.</summary>
    public CharacterClass CharacterClass { get; set; } = null!;
}
