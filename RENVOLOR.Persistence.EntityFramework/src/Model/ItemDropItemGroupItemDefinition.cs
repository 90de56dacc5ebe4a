namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="ItemDropItemGroup"/> and <see cref="ItemDefinition"/>.
/// </summary>
[Table(nameof(ItemDropItemGroupItemDefinition), Schema = "config")]
internal partial class ItemDropItemGroupItemDefinition
{
    /// <summary>Gets or sets the key of <see cref="ItemDropItemGroup"/>.</summary>
    public Guid ItemDropItemGroupId { get; set; }

    /// <summary>Gets or sets the owning ItemDropItemGroup.</summary>
    public ItemDropItemGroup ItemDropItemGroup { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="ItemDefinition"/>.</summary>
    public Guid ItemDefinitionId { get; set; }

    /// <summary>Gets or sets the linked ItemDefinition.</summary>
    public ItemDefinition ItemDefinition { get; set; } = null!;
}
