namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="DropItemGroup"/> and <see cref="ItemDefinition"/>.
/// </summary>
[Table(nameof(DropItemGroupItemDefinition), Schema = "config")]
internal partial class DropItemGroupItemDefinition
{
    /// <summary>Gets or sets the key of <see cref="DropItemGroup"/>.</summary>
    public Guid DropItemGroupId { get; set; }

    /// <summary>Gets or sets the owning DropItemGroup.</summary>
    public DropItemGroup DropItemGroup { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="ItemDefinition"/>.</summary>
    public Guid ItemDefinitionId { get; set; }

    /// <summary>Gets or sets the linked ItemDefinition.</summary>
    public ItemDefinition ItemDefinition { get; set; } = null!;
}
