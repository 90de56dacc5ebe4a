namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="ItemDefinition"/> and <see cref="ItemOptionDefinition"/>.
/// </summary>
[Table(nameof(ItemDefinitionItemOptionDefinition), Schema = "config")]
internal partial class ItemDefinitionItemOptionDefinition
{
    /// <summary>Gets or sets the key of <see cref="ItemDefinition"/>.</summary>
    public Guid ItemDefinitionId { get; set; }

    /// <summary>Gets or sets the owning ItemDefinition.</summary>
    public ItemDefinition ItemDefinition { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="ItemOptionDefinition"/>.</summary>
    public Guid ItemOptionDefinitionId { get; set; }

    /// <summary>Gets or sets the linked ItemOptionDefinition.</summary>
    public ItemOptionDefinition ItemOptionDefinition { get; set; } = null!;
}
