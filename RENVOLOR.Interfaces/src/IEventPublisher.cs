using System;
using System.Threading.Tasks;

namespace RENVOLOR.Interfaces;

#if !GAMEDATA_CODEGEN
public interface IEventPublisher
{
    ValueTask PlayerEnteredGameAsync(byte serverId, Guid characterId, string characterName);

    ValueTask PlayerLeftGameAsync(byte serverId, Guid characterId, string characterName, uint guildId = 0);

    /// <param name="sender">
    /// The character's name. We don't look up the exact capitalization.
    /// </param>
    ValueTask GuildMessageAsync(uint guildId, string sender, string message);

    /// <param name="sender">
    /// The character's name. We don't look up the exact capitalization.
    /// </param>
    ValueTask AllianceMessageAsync(uint guildId, string sender, string message);

    /// <param name="sender">
    /// The character's name. We don't look up the exact capitalization.
    /// </param>
    ValueTask WorldChatMessageAsync(string sender, string message);

    ValueTask PlayerAlreadyLoggedInAsync(byte serverId, string loginName);

    /// <summary>
    /// A raw <see cref="GameEvent" /> from the game, complementing the events above.
    /// </summary>
    ValueTask GameEventAsync(GameEvent gameEvent);

    /// <summary>
    /// Asks to end the offline session of the given login. True when one was ended;
    /// the default ends none and returns false.
    /// </summary>
    ValueTask<bool> StopOfflineSessionAsync(byte serverId, string loginName)
        => ValueTask.FromResult(false);
}
#endif
