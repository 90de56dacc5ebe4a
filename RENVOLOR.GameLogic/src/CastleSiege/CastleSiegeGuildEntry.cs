using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// A guild which takes part in the running castle siege, with the side it fights on.
/// </summary>
public sealed class CastleSiegeGuildEntry
{
    /// <summary>
    /// Gets or sets the runtime id of the guild on the guild server.
    /// </summary>
    public uint GuildId { get; set; }

    /// <summary>
    /// Gets or sets the persistent id of the guild.
    /// </summary>
    public Guid PersistentGuildId { get; set; }

    /// <summary>
    /// Gets or sets the name of the guild.
    /// </summary>
    public string GuildName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the side on which the guild fights.
    /// </summary>
    public CastleSiegeJoinSide Side { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the guild is the master of its alliance.
    /// </summary>
    public bool IsAllianceMaster { get; set; }
}
