namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="GameMapDefinition"/> and <see cref="DropItemGroup"/>.
/// </summary>
[Table(nameof(GameMapDefinitionDropItemGroup), Schema = "config")]
internal partial class GameMapDefinitionDropItemGroup
{
    /// <summary>Gets or sets the key of <see cref="GameMapDefinition"/>.</summary>
    public Guid GameMapDefinitionId { get; set; }

    /// <summary>Gets or sets the owning GameMapDefinition.</summary>
    public GameMapDefinition GameMapDefinition { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="DropItemGroup"/>.</summary>
    public Guid DropItemGroupId { get; set; }

    /// <summary>Gets or sets the linked DropItemGroup.</summary>
    public DropItemGroup DropItemGroup { get; set; } = null!;
}
