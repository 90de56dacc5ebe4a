/*
 * Describes an optional event attached to a guild state snapshot for the client.
 */
namespace RENVOLOR.GameLogic.PlugIns.Guilds;

public sealed record GuildStateEvent(
    string Type,
    string? Result = null,
    int Level = 0,
    int Rank = 0,
    int Coins = 0,
    string? Week = null,
    bool InGame = false);
