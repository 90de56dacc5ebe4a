namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="ItemDefinition"/> and <see cref="CharacterClass"/>.
/// </summary>
[Table(nameof(ItemDefinitionCharacterClass), Schema = "config")]
internal partial class ItemDefinitionCharacterClass
{
    /// <summary>Gets or sets the key of <see cref="ItemDefinition"/>.</summary>
    public Guid ItemDefinitionId { get; set; }

    /// <summary>Gets or sets the owning ItemDefinition.</summary>
    public ItemDefinition ItemDefinition { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="CharacterClass"/>.</summary>
    public Guid CharacterClassId { get; set; }

    /// <summary>Gets or sets the linked CharacterClass.</summary>
    public CharacterClass CharacterClass { get; set; } = null!;
}
