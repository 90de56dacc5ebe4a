namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="Character"/> and <see cref="DropItemGroup"/>.
/// </summary>
[Table(nameof(CharacterDropItemGroup), Schema = "data")]
internal partial class CharacterDropItemGroup
{
    /// <summary>Gets or sets the key of <see cref="Character"/>.</summary>
    public Guid CharacterId { get; set; }

    /// <summary>Gets or sets the owning Character.</summary>
    public Character Character { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="DropItemGroup"/>.</summary>
    public Guid DropItemGroupId { get; set; }

    /// <summary>Gets or sets the linked DropItemGroup.</summary>
    public DropItemGroup DropItemGroup { get; set; } = null!;
}
