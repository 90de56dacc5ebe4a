namespace RENVOLOR.Interfaces;

/// <summary>
/// A snapshot of a character that is in the game.
/// </summary>
/// <param name="CharacterId">The id of the character.</param>
/// <param name="Account">The login name of its account.</param>
/// <param name="Character">The name of the character.</param>
/// <param name="Map">The number of the map it is on.</param>
/// <param name="X">The x coordinate.</param>
/// <param name="Y">The y coordinate.</param>
/// <param name="Level">The level.</param>
/// <param name="MasterLevel">The master level.</param>
/// <param name="GuildId">The runtime id of its guild.</param>
/// <param name="Privileged">Whether the administration tools must leave this player alone.</param>
public sealed record LivePlayerInfo(
    Guid CharacterId,
    string Account,
    string Character,
    ushort? Map,
    byte X,
    byte Y,
    int Level,
    int MasterLevel,
    uint? GuildId,
    bool Privileged);

/// <summary>
/// One page of <see cref="LivePlayerInfo"/>s.
/// </summary>
/// <param name="Players">The players of the page.</param>
/// <param name="Total">The number of all matching players, before paging.</param>
public sealed record LivePlayerPage(IReadOnlyList<LivePlayerInfo> Players, int Total);
