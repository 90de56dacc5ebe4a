namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="MonsterDefinition"/> and <see cref="DropItemGroup"/>.
/// </summary>
[Table(nameof(MonsterDefinitionDropItemGroup), Schema = "config")]
internal partial class MonsterDefinitionDropItemGroup
{
    /// <summary>Gets or sets the key of <see cref="MonsterDefinition"/>.</summary>
    public Guid MonsterDefinitionId { get; set; }

    /// <summary>Gets or sets the owning MonsterDefinition.</summary>
    public MonsterDefinition MonsterDefinition { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="DropItemGroup"/>.</summary>
    public Guid DropItemGroupId { get; set; }

    /// <summary>Gets or sets the linked DropItemGroup.</summary>
    public DropItemGroup DropItemGroup { get; set; } = null!;
}
