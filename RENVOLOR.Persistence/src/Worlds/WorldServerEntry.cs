namespace RENVOLOR.Persistence.Worlds;

/// <summary>
/// A game server of a world, as shown in the public world list.
/// </summary>
public sealed class WorldServerEntry
{
    /// <summary>Gets or sets the id of the game server.</summary>
    public int Id { get; set; }

    /// <summary>Gets or sets the description of the game server.</summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>Gets or sets the number of connected players.</summary>
    public int CurrentConnections { get; set; }

    /// <summary>Gets or sets the maximum number of connected players.</summary>
    public int MaximumConnections { get; set; }
}
