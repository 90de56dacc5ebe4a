using System.Collections.Concurrent;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Creates the parties and brings members who disconnected back into their party when they reconnect.
/// </summary>
public class PartyManager
{
    private readonly IGameContext gameContext;

    private readonly ConcurrentDictionary<string, Party> partiesOfDisconnected = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Initializes a new instance of the <see cref="PartyManager"/> class.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    public PartyManager(IGameContext gameContext)
    {
        this.gameContext = gameContext;
    }

    /// <summary>
    /// Creates a new, empty party with the configured maximum size.
    /// </summary>
    /// <returns>The party.</returns>
    public Party CreateParty() => new(this.gameContext.Configuration.MaximumPartySize, this);

    /// <summary>
    /// Puts a reconnected player back into the party the character left by disconnecting, if it still exists.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The task.</returns>
    public async ValueTask OnMemberReconnectedAsync(Player player)
    {
        if (player.Party is not null
            || player.SelectedCharacter is not { } character
            || !this.partiesOfDisconnected.TryRemove(character.Name, out var party)
            || party.PartyList.Count == 0)
        {
            return;
        }

        await party.AddAsync(player).ConfigureAwait(false);
    }

    /// <summary>
    /// Remembers the party of a character which left it by disconnecting.
    /// </summary>
    /// <param name="characterName">The name of the character.</param>
    /// <param name="party">The party.</param>
    internal void RememberDisconnected(string characterName, Party party) => this.partiesOfDisconnected[characterName] = party;
}
