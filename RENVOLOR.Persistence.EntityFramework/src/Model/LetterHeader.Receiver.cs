namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// The receiving character of a letter, which holds it in its letters.
/// </summary>
internal partial class LetterHeader
{
    /// <summary>Gets or sets the key of <see cref="Receiver"/>.</summary>
    public Guid ReceiverId { get; set; }

    /// <summary>Gets or sets the character which received the letter.</summary>
    [ForeignKey(nameof(ReceiverId))]
    [InverseProperty(nameof(Model.Character.RawLetters))]
    public Character Receiver { get; set; } = null!;
}
