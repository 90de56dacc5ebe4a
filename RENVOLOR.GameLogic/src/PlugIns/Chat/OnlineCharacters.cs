/*
 * Keeps a process-wide, case-insensitive map from character name to its online Player, shared
 * through static state by all callers.
 */
using System.Collections.Concurrent;

namespace RENVOLOR.GameLogic.PlugIns.Chat;

public static class OnlineCharacters
{
    private static readonly ConcurrentDictionary<string, Player> Players = new(StringComparer.OrdinalIgnoreCase);

    public static Player? Get(string characterName)
    {
        return Players.TryGetValue(characterName, out var player) ? player : null;
    }

    internal static void Add(string characterName, Player player)
    {
        Players[characterName] = player;
    }

    internal static void Remove(string characterName, Player player)
    {
        // An entry is removed only while it still maps to this player, so removing an old session
        // cannot evict a newer Add under the same name.
        Players.TryRemove(new KeyValuePair<string, Player>(characterName, player));
    }
}
