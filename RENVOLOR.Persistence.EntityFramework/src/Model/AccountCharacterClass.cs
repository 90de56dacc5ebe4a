namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="Account"/> and <see cref="CharacterClass"/>.
/// </summary>
[Table(nameof(AccountCharacterClass), Schema = "data")]
internal partial class AccountCharacterClass
{
    /// <summary>Gets or sets the key of <see cref="Account"/>.</summary>
    public Guid AccountId { get; set; }

    /// <summary>Gets or sets the owning Account.</summary>
    public Account Account { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="CharacterClass"/>.</summary>
    public Guid CharacterClassId { get; set; }

    /// <summary>Gets or sets the linked CharacterClass.</summary>
    public CharacterClass CharacterClass { get; set; } = null!;
}
