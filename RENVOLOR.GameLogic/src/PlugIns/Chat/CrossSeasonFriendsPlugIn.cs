using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Messenger;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.Chat;

/// <summary>
/// Friends across seasons.
/// </summary>
/// <remarks>
/// Each season publishes who plays on it through the shared arena store. Whispers to a character
/// of another season are queued there and delivered by one game server of the receiving season.
/// </remarks>
[PlugIn]
[Display(ResourceType = typeof(PlugInResources),
    Name = nameof(PlugInResources.CrossSeasonFriendsPlugIn_Name),
    Description = nameof(PlugInResources.CrossSeasonFriendsPlugIn_Description))]
[Guid("E7B42C19-8D53-4A6F-9C21-3F5A8D0B6E72")]
public sealed class CrossSeasonFriendsPlugIn : IPeriodicTaskPlugIn
{
    /// <summary>
    /// The server id under which a friend playing in another season is shown in the friend list.
    /// </summary>
    public const byte SeasonSixServer = 224;

    /// <inheritdoc cref="SeasonSixServer"/>
    public const byte SeasonNineServer = 225;

    /// <inheritdoc cref="SeasonSixServer"/>
    public const byte ArenaServer = 226;

    private static readonly ConcurrentDictionary<byte, IGameContext> Contexts = new();
    /// <summary>
    /// This holds the server id last sent to this player for each friend. byte.MaxValue means shown
    /// as offline. Entries go away with their Player.
    /// </summary>
    private static readonly ConditionalWeakTable<Player, Dictionary<string, byte>> Shown = new();
    private static readonly ConcurrentDictionary<string, (string? Login, DateTime ReadUtc)> Logins =
        new(StringComparer.OrdinalIgnoreCase);
    private static readonly object CacheGate = new();
    private static IReadOnlyList<OnlinePresence> _elsewhere = Array.Empty<OnlinePresence>();
    private static DateTime _elsewhereReadUtc = DateTime.MinValue;

    private readonly ConcurrentDictionary<byte, DateTime> _nextPublishUtc = new();
    private readonly ConcurrentDictionary<byte, DateTime> _nextFriendsUtc = new();
    private DateTime _nextWhispersUtc;
    private int _whispering;

    /// <summary>
    /// The server id shown for a friend playing in the given season.
    /// </summary>
    public static byte ServerOf(string season) => season switch
    {
        "s9" => SeasonNineServer,
        "arena" => ArenaServer,
        _ => SeasonSixServer,
    };

    /// <summary>
    /// The name of a season, to tell whose whisper it is.
    /// </summary>
    public static string NameOf(string season) => season switch
    {
        "s9" => "Season 9",
        "arena" => "Arena",
        _ => "Season 6.3",
    };

    /// <summary>Who plays in the other seasons right now.</summary>
    public static IReadOnlyList<OnlinePresence> Elsewhere()
    {
        lock (CacheGate)
        {
            // Results are cached for 10 seconds and shared by all game servers in this process.
            // Failed reads are cached too, because the read time is set before the call.
            if (DateTime.UtcNow - _elsewhereReadUtc < TimeSpan.FromSeconds(10))
                return _elsewhere;

            // This is stamped before the store is asked. A throwing or slow store is then queried
            // at most once per 10 seconds, not on every caller.
            _elsewhereReadUtc = DateTime.UtcNow;
            try
            {
                _elsewhere = ArenaShared.Current?.OnlineElsewhere(RenvolorSeasonInstance.Current)
                    ?? Array.Empty<OnlinePresence>();
            }
            catch (Exception)
            {
                _elsewhere = Array.Empty<OnlinePresence>();
            }

            return _elsewhere;
        }
    }

    /// <summary>
    /// Clearing the read time makes the next Elsewhere() query the store, whatever its age.
    /// </summary>
    internal static void ForgetElsewhere()
    {
        lock (CacheGate)
            _elsewhereReadUtc = DateTime.MinValue;
    }

    /// <summary>
    /// Sends a whisper across the seasons. <c>false</c> if the character is not anywhere — then
    /// the server falls back to the messenger of its own season.
    /// </summary>
    public static async ValueTask<bool> TrySendAsync(Player sender, string name, string message)
    {
        var shared = ArenaShared.Current;
        if (shared is null || sender.SelectedCharacter?.Name is not { } from)
            return false;

        var elsewhere = Elsewhere();
        var target = elsewhere.FirstOrDefault(
            p => string.Equals(p.Character, name, StringComparison.OrdinalIgnoreCase));

        // Not online by that name: maybe another character of the same account is.
        if (target is null)
        {
            // If no one is online under that name, the login of the account behind it is looked
            // up. The whisper then goes to whichever character of that account plays elsewhere,
            // and the confirmation names that character.
            var login = await LoginOfAsync(sender.GameContext, name).ConfigureAwait(false);
            if (login is not null)
                target = elsewhere.FirstOrDefault(
                    p => string.Equals(p.Login, login, StringComparison.OrdinalIgnoreCase));
        }

        if (target is null)
            return false;

        try
        {
            // Sending happens before the confirmation. If it fails, false is returned so the
            // caller falls back to this season's messenger.
            shared.SendCrossWhisper(from, RenvolorSeasonInstance.Current, target.Season,
                target.Character, message);
        }
        catch (Exception ex)
        {
            sender.Logger.LogWarning(ex, "Friends across seasons: a whisper couldn't be sent.");
            return false;
        }

        // Players whose culture language is Vietnamese get a Vietnamese confirmation; all others
        // get English.
        var vi = string.Equals(sender.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
        await sender.ShowBlueMessageAsync(vi
                ? $"Đã gửi thì thầm tới {target.Character} ({NameOf(target.Season)})."
                : $"Whisper sent to {target.Character} ({NameOf(target.Season)}).")
            .ConfigureAwait(false);
        return true;
    }

    /// <inheritdoc/>
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var shared = ArenaShared.Current;
        if (shared is null)
            return;

        var now = DateTime.UtcNow;
        // Contexts that are not game servers are registered under id 0.
        var serverId = gameContext is IGameServerContext gameServerContext ? gameServerContext.Id : (byte)0;
        // Each server registers its context here. Delivery can then find receivers on any server,
        // and the lowest id picks the one server that delivers.
        Contexts[serverId] = gameContext;

        // Disconnected players and those without a character or account are dropped here, so later
        // code can use the ! on both.
        var players = (await gameContext.GetPlayersAsync().ConfigureAwait(false))
            .Where(p => p.PlayerState.CurrentState != PlayerState.Disconnected
                && p.SelectedCharacter is not null
                && p.Account is not null)
            .ToList();

        var logger = gameContext.LoggerFactory.CreateLogger<CrossSeasonFriendsPlugIn>();

        // Who plays here.
        if (now >= _nextPublishUtc.GetValueOrDefault(serverId))
        {
            // The next slot is set before publishing, so a failing store is retried after 15
            // seconds rather than on every run.
            _nextPublishUtc[serverId] = now.AddSeconds(15);
            try
            {
                shared.PublishOnline(RenvolorSeasonInstance.Current, serverId,
                    players.Select(p => (p.Account!.LoginName, p.SelectedCharacter!.Name)).ToList());
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, "Friends across seasons: who plays here couldn't be published.");
            }
        }

        // The list of friends of each online character — only those not on this server, and
        // only when the state changes.
        if (now >= _nextFriendsUtc.GetValueOrDefault(serverId))
        {
            // As with publishing, a slow or failing update waits 20 seconds before the next try.
            _nextFriendsUtc[serverId] = now.AddSeconds(20);
            await UpdateFriendListsAsync(gameContext, players, logger).ConfigureAwait(false);
        }

        // One game server takes the whispers from the other seasons.
        if (serverId == Contexts.Keys.Min() && now >= _nextWhispersUtc
            && Interlocked.Exchange(ref _whispering, 1) == 0)
        {
            try
            {
                // The next pass is scheduled at the start, so passes begin at least 2 seconds
                // apart however long delivery takes.
                _nextWhispersUtc = now.AddSeconds(2);
                await DeliverWhispersAsync(shared, logger).ConfigureAwait(false);
            }
            finally
            {
                // This is released in finally, so an exception during delivery can't block later
                // passes. The exchange on _whispering keeps two runs from delivering at once.
                Interlocked.Exchange(ref _whispering, 0);
            }
        }
    }

    /// <summary>Resets the schedule, so that presence and friend lists are updated on the next run.</summary>
    public void ForceStart()
    {
        _nextPublishUtc.Clear();
        _nextFriendsUtc.Clear();
    }

    /// <summary>The login of a character, from the database, cached.</summary>
    private static async ValueTask<string?> LoginOfAsync(IGameContext gameContext, string characterName)
    {
        if (Logins.TryGetValue(characterName, out var cached)
            && DateTime.UtcNow - cached.ReadUtc < TimeSpan.FromMinutes(10))
        {
            return cached.Login;
        }

        using var context = gameContext.PersistenceContextProvider.CreateNewPlayerContext(gameContext.Configuration);
        var login = (await context.GetAccountByCharacterNameAsync(characterName).ConfigureAwait(false))?.LoginName;
        // A null login is cached as well, so a name that is not found stays unmatched for up to 10
        // minutes.
        Logins[characterName] = (login, DateTime.UtcNow);
        return login;
    }

    /// <summary>Delivers the pending whispers to the characters of this season.</summary>
    private static async ValueTask DeliverWhispersAsync(IArenaShared shared, ILogger logger)
    {
        IReadOnlyList<CrossWhisper> whispers;
        try
        {
            whispers = shared.TakeCrossWhispers(RenvolorSeasonInstance.Current);
        }
        catch (Exception ex)
        {
            logger.LogWarning(ex, "Friends across seasons: the whispers couldn't be read.");
            return;
        }

        foreach (var whisper in whispers)
        {
            // The global OnlineCharacters lookup is tried first, then every registered context. A
            // receiver found in neither is skipped.
            var player = OnlineCharacters.Get(whisper.ToCharacter)
                ?? Contexts.Values.Select(c => c.GetPlayerByCharacterName(whisper.ToCharacter)).FirstOrDefault(p => p is not null);
            if (player is null)
                continue;

            // The text is prefixed with the sender's season so the receiver can tell it is
            // cross-season.
            await player.InvokeViewPlugInAsync<IChatViewPlugIn>(
                    p => p.ChatMessageAsync("(" + NameOf(whisper.FromSeason) + ") " + whisper.Text,
                        whisper.From, ChatMessageType.Whisper))
                .ConfigureAwait(false);
        }
    }

    /// <summary>Who of my friends plays in another season, to show them as connected.</summary>
    private async ValueTask UpdateFriendListsAsync(
        IGameContext gameContext,
        List<Player> players,
        ILogger logger)
    {
        var elsewhere = Elsewhere();
        foreach (var player in players)
        {
            try
            {
                using var friendContext = gameContext.PersistenceContextProvider.CreateNewFriendServerContext();
                var friends = (await friendContext.GetFriendNamesAsync(player.SelectedCharacter!.GetId()).ConfigureAwait(false))
                    .ToList();

                // Friends online in this season are already reported by the regular friend list.
                var notHere = friends
                    .Where(f => gameContext.GetPlayerByCharacterName(f) is null
                        && OnlineCharacters.Get(f) is null)
                    .ToList();
                var shown = Shown.GetOrCreateValue(player);
                foreach (var friend in friends.Except(notHere))
                    shown.Remove(friend);

                foreach (var friend in notHere)
                {
                    var login = await LoginOfAsync(gameContext, friend).ConfigureAwait(false);
                    var presence = login is null
                        ? null
                        : elsewhere.FirstOrDefault(
                            p => string.Equals(p.Login, login, StringComparison.OrdinalIgnoreCase));
                    // byte.MaxValue marks a friend not found in any other season. Because a friend
                    // never seen also defaults to byte.MaxValue, nothing is sent for them until
                    // they appear elsewhere.
                    var server = presence is null ? byte.MaxValue : ServerOf(presence.Season);

                    if (!shown.TryGetValue(friend, out var known))
                        known = byte.MaxValue;
                    // Only changes are sent, so each friend gets one update per move, not one
                    // every 20 seconds.
                    if (server == known)
                        continue;

                    shown[friend] = server;
                    await player.InvokeViewPlugInAsync<IFriendStateUpdatePlugIn>(
                            p => p.FriendStateUpdateAsync(friend, server))
                        .ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // A failure for one player is logged at debug level, and the other players are
                // still updated.
                logger.LogDebug(ex, "Friends across seasons: the friend list of {Player} couldn't be updated.", player);
            }
        }
    }
}
