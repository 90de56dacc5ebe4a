namespace RENVOLOR.Persistence.Worlds;

/// <summary>
/// The request to create a world from the settings of another world.
/// </summary>
public sealed class WorldTemplateCreateRequest
{
    /// <summary>Gets or sets the id of the world whose settings are taken over.</summary>
    public string SourceWorldId { get; set; } = string.Empty;

    /// <summary>Gets or sets the id of the new world.</summary>
    public string NewWorldId { get; set; } = string.Empty;

    public string NameEn { get; set; } = string.Empty;

    public string NameVi { get; set; } = string.Empty;

    /// <summary>Gets or sets the name of the database of the new world.</summary>
    public string DatabaseName { get; set; } = string.Empty;

    /// <summary>Gets or sets whether the new world starts empty or with the characters of the source world.</summary>
    public WorldTemplateMode Mode { get; set; }

    /// <summary>Gets or sets the opening date in Sydney time, see <see cref="WorldDefinition.ParseSydneyToUtc"/>.</summary>
    public string? OpeningSydneyText { get; set; }

    public bool TransferEnabled { get; set; }

    /// <summary>Gets or sets the ids of the game servers of the new world.</summary>
    public List<int> ServerIds { get; set; } = [];

    public WorldSeason Season { get; set; }
}
