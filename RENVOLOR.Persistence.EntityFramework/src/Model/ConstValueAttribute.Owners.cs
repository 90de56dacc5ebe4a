namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// The owners of a constant attribute value: the character class whose base values it belongs to,
/// or the game configuration whose global base values it belongs to.
/// </summary>
internal partial class ConstValueAttribute
{
    /// <summary>Gets or sets the key of <see cref="CharacterClass"/>.</summary>
    public Guid? CharacterClassId { get; set; }

    /// <summary>Gets or sets the character class which holds this value in its base attribute values.</summary>
    [ForeignKey(nameof(CharacterClassId))]
    [InverseProperty(nameof(Model.CharacterClass.RawBaseAttributeValues))]
    public CharacterClass? CharacterClass { get; set; }

    /// <summary>Gets or sets the key of <see cref="GameConfiguration"/>.</summary>
    public Guid? GameConfigurationId { get; set; }

    /// <summary>Gets or sets the game configuration which holds this value in its global base attribute values.</summary>
    [ForeignKey(nameof(GameConfigurationId))]
    [InverseProperty(nameof(Model.GameConfiguration.RawGlobalBaseAttributeValues))]
    public GameConfiguration? GameConfiguration { get; set; }
}
