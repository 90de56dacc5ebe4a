namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="GameServerConfiguration"/> and <see cref="GameMapDefinition"/>.
/// </summary>
[Table(nameof(GameServerConfigurationGameMapDefinition), Schema = "config")]
internal partial class GameServerConfigurationGameMapDefinition
{
    /// <summary>Gets or sets the key of <see cref="GameServerConfiguration"/>.</summary>
    public Guid GameServerConfigurationId { get; set; }

    /// <summary>Gets or sets the owning GameServerConfiguration.</summary>
    public GameServerConfiguration GameServerConfiguration { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="GameMapDefinition"/>.</summary>
    public Guid GameMapDefinitionId { get; set; }

    /// <summary>Gets or sets the linked GameMapDefinition.</summary>
    public GameMapDefinition GameMapDefinition { get; set; } = null!;
}
