namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="ItemDefinition"/> and <see cref="ItemSetGroup"/>.
/// </summary>
[Table(nameof(ItemDefinitionItemSetGroup), Schema = "config")]
internal partial class ItemDefinitionItemSetGroup
{
    /// <summary>Gets or sets the key of <see cref="ItemDefinition"/>.</summary>
    public Guid ItemDefinitionId { get; set; }

    /// <summary>Gets or sets the owning ItemDefinition.</summary>
    public ItemDefinition ItemDefinition { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="ItemSetGroup"/>.</summary>
    public Guid ItemSetGroupId { get; set; }

    /// <summary>Gets or sets the linked ItemSetGroup.</summary>
    public ItemSetGroup ItemSetGroup { get; set; } = null!;
}
