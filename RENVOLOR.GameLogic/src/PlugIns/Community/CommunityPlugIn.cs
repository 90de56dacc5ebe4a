/*
 * Runs the community rewards and the community posts on top of a CommunityEngine and the
 * file-backed store that engine opens. Player actions (linking Discord, joining the Zalo group,
 * entering an event code, claiming owed goods) go through the engine, which decides the result.
 * The plug-in then saves the store, pays coins through MissionCoinGranter, delivers owed goods and
 * pushes a JSON state to the client. Game events (world boss kills, rare drops, castle siege
 * winners, guild and race results) become posts that can also go out as Discord highlight events.
 * A periodic task records each game context in a static map keyed by server id: only the lowest id
 * pays grants and records winners, while each context delivers to its own players.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.AccountLinking;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.GameLogic.Discord;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.Guilds;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;


namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>
/// Every community prize lives here.
/// 
/// The saved list is shared by every game process that uses this plug-in's file;
/// the periodic paying runs on the process with the lowest server id.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.CommunityPlugIn_Name),
    Description = nameof(PlugInResources.CommunityPlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("8C2F4A71-6D3E-4B95-A1C8-5E7D2F9B0A36")]
public class CommunityPlugIn : IPeriodicTaskPlugIn, IMonsterItemDroppedPlugIn, ICastleSiegeStateChangedPlugIn,
                               IPlayerStateChangedPlugIn, ISupportCustomConfiguration<CommunityConfiguration>,
                               ISupportDefaultCustomConfiguration
{
    /// <summary>Where the coins are recorded as given.</summary>
    public const string GrantedBy = "RENVOLOR community";

    /// <summary>
    /// Smallest spacing between two ticks that do work. ExecuteTaskAsync may be called more often,
    /// and a call made before _nextTickUtc returns at once.
    /// </summary>
    private static readonly TimeSpan TickInterval = TimeSpan.FromMinutes(1);

    /// <summary>The game contexts seen, by server id.</summary>
    private static readonly ConcurrentDictionary<byte, IGameContext> Contexts = new();

    /// <summary>
    /// 1 while a tick is working, 0 otherwise. Interlocked.Exchange lets one tick through at a
    /// time; a tick that overlaps reads 1 and returns.
    /// </summary>
    private int _running;

    /// <summary>
    /// The first working tick comes at least 15 seconds after the plug-in is constructed.
    /// ForceStart sets this to now.
    /// </summary>
    private DateTime _nextTickUtc = DateTime.UtcNow + TimeSpan.FromSeconds(15);

    /// <summary>The engine of the current configuration.</summary>
    private (CommunityConfiguration Config, CommunityEngine Engine)? _engine;

    /// <summary>The list and its settings.</summary>
    public CommunityConfiguration Configuration { get; set; }

    /// <summary>
    /// The community plug-in that serves the player's game.
    /// </summary>
    public static CommunityPlugIn? Get(IGameContext gameContext) =>
        gameContext
            .PlugInManager
            .GetActivePlugInsOf<IPlayerStateChangedPlugIn>()
            .OfType<CommunityPlugIn>()
            .FirstOrDefault();

    /// <summary>
    /// Whether a rare drop gets posted, by the same setting the drop itself uses.
    /// </summary>
    public static bool PostsDropsToDiscord(IGameContext gameContext) =>
        Get(gameContext)?.GetEngine().Configuration.RareDrop is { Enabled: true, ToDiscord: true };

    /// <summary>
    /// A new configuration holding its property defaults.
    /// </summary>
    public object? CreateDefaultConfig() => new CommunityConfiguration();

    /// <summary>The engine of the configuration, rebuilt after it changes.</summary>
    public CommunityEngine GetEngine()
    {
        // A default configuration is filled in when none was set, so no engine is ever built on
        // null.
        CommunityConfiguration configuration = Configuration ??= new CommunityConfiguration();

        // The cache is checked by reference, not by content. Changing fields on the same
        // configuration object keeps the cached engine. Assigning a new object to Configuration
        // builds a new engine and opens the store again.
        if (_engine is { } cached && ReferenceEquals(cached.Config, configuration))
        {
            return cached.Engine;
        }

        // The store is opened from the configuration's FileName on every rebuild.
        CommunityEngine engine = new(configuration, CommunityStore.Open(configuration.FileName));
        // Keeps the pair, so later calls made while the same configuration is set reuse this
        // engine and its store.
        _engine = (configuration, engine);

        return engine;
    }

    /// <summary>Tells the player's client about his status.</summary>
    public async ValueTask SendStateAsync(Player player, bool requested,
                                          CommunityStateEvent? stateEvent = null)
    {
        // Offline, bot and template players, and anyone without a login name or a selected
        // character, get no state at all.
        if (!TryGetKeys(player, out string login, out string character))
        {
            return;
        }

        // Only whether a Discord link exists is sent. A failed lookup counts as not linked,
        // because DiscordUserOfAsync returns null in that case.
        bool discord = await DiscordUserOfAsync(player).ConfigureAwait(false) is not null;
        // The third fact is whether Discord integration is configured for this game, separate from
        // whether this player has linked an account.
        CommunityPlayerFacts facts = new(login,
                                         character,
                                         DiscordIntegrationFeaturePlugIn.GetConfiguration(player.GameContext) is not null,
                                         discord);
        // The state is written as JSON with the current UTC time, the optional event and an
        // item-name lookup, so the writer can name items by group and number.
        string json = CommunityStateWriter.WriteState(GetEngine(),
                                                      facts,
                                                      DateTime.UtcNow,
                                                      stateEvent,
                                                      ItemNames(player.GameContext));

        // The JSON and the requested flag are handed to the client view unchanged.
        await player.InvokeViewPlugInAsync<IRenvolorCommunityViewPlugIn>(plugIn => plugIn.ShowCommunityAsync(json, requested))
                    .ConfigureAwait(false);
    }

    /// <summary>Claims the coins for his linked Discord.</summary>
    public async ValueTask ClaimDiscordAsync(Player player, bool tell = true)
    {
        // Same guard as in SendStateAsync; only the login name is needed here.
        if (!TryGetKeys(player, out string login, out _))
        {
            return;
        }

        // Null when there is no account, no link, or the lookup failed. The engine decides the
        // result for a null Discord id.
        string? discord = await DiscordUserOfAsync(player).ConfigureAwait(false);
        (CommunityClaimResult result, CoinGrant? grant) = GetEngine().ClaimDiscord(login, discord, DateTime.UtcNow);

        // Coins are granted, logged and saved only when the engine handed back a grant.
        if (grant is not null)
        {
            await MissionCoinGranter.GrantRewardAsync(player.GameContext, grant, GrantedBy).ConfigureAwait(false);
            player.Logger.LogInformation("Community: {Player} got {Coins} coins for linking Discord.", player, grant.Amount);
            Save();
        }

        // With tell false, as when entering the world, the client hears only when a grant was
        // made. The same flag becomes the requested flag of the state.
        if (tell || grant is not null)
        {
            // The event carries the kind "discord", the name of the claim result and the amount,
            // or 0 when nothing was granted.
            await SendStateAsync(player, tell, new CommunityStateEvent("discord", result.ToString(), grant?.Amount ?? 0))
                .ConfigureAwait(false);
        }
    }

    /// <summary>Enters the name he wrote in the Zalo group.</summary>
    public async ValueTask RequestZaloAsync(Player player, string zaloName)
    {
        if (!TryGetKeys(player, out string login, out string character))
        {
            return;
        }

        (CommunityClaimResult result, string code) = GetEngine().RequestZalo(login, character, zaloName, DateTime.UtcNow);
        // Saved before the result is looked at, so whatever the engine recorded for this request
        // is written whichever result came back.
        Save();

        // The code the engine generated is logged only on success.
        if (result == CommunityClaimResult.Ok)
        {
            player.Logger.LogInformation("Community: {Player} claims the Zalo coins with the code {Code}.", player, code);
        }

        // The client always hears the Zalo result, marked as requested.
        await SendStateAsync(player, true, new CommunityStateEvent("zalo", result.ToString())).ConfigureAwait(false);
    }

    /// <summary>Enters a code.</summary>
    public async ValueTask EnterCodeAsync(Player player, string code)
    {
        if (!TryGetKeys(player, out string login, out string character))
        {
            return;
        }

        (CommunityCodeResult result, CommunityEventDefinition? definition) = GetEngine().EnterCode(login, character, code, DateTime.UtcNow);
        // Saved right after the engine's check, before any coins move.
        Save();

        int coins = 0;
        // Coins stays 0 for any result other than Ok.
        if (result == CommunityCodeResult.Ok)
        {
            player.Logger.LogInformation("Community: {Player} entered the code of the event {Event}.", player, definition?.Id);

            // This pays every outstanding coin grant the engine lists, not just this event's. The
            // player is shown the event's reward only when at least one grant went through.
            // Example: with a 50-coin reward, a failed payout gives paid 0 and the player sees 0;
            // one successful grant gives 50.
            int paid = await PayCoinsAsync(player.GameContext).ConfigureAwait(false);
            coins = paid > 0 ? definition?.Reward.Coins ?? 0 : 0;

            // Owed goods for the character are delivered next, and the second Save writes what the
            // payouts and the delivery changed.
            await DeliverAsync(player).ConfigureAwait(false);
            Save();
        }

        // The code result and the event id go to the client, with coins as worked out above.
        await SendStateAsync(player, true, new CommunityStateEvent("code", result.ToString(), coins, definition?.Id)).ConfigureAwait(false);
    }

    /// <summary>Takes what is still owed instead of waiting for the next minute.</summary>
    public async ValueTask ClaimAsync(Player player)
    {
        (int given, int kept) = await DeliverAsync(player).ConfigureAwait(false);
        // Saved after the delivery, because the engine's owed list was taken and handed back.
        Save();

        // BagFull wins whenever anything is still owed; otherwise Ok if anything was given, else
        // Nothing. Example: given 2, kept 1 gives BagFull; given 0, kept 0 gives Nothing.
        await SendStateAsync(player, true, new CommunityStateEvent("claim", kept > 0 ? "BagFull" : given > 0 ? "Ok" : "Nothing"))
            .ConfigureAwait(false);
    }

    /// <summary>Publishes a post: the feed on the website, the page, and Discord.</summary>
    public async ValueTask PostAsync(IGameContext gameContext, CommunityPostKind kind,
                                     IReadOnlyDictionary<string, string> valuesEn,
                                     IReadOnlyDictionary<string, string>? valuesVi = null)
    {
        // English values are required; Vietnamese values may be null, as for guild level-ups and
        // ladder winners.
        CommunityEngine engine = GetEngine();
        CommunityHighlight? highlight = engine.Post(kind, valuesEn, valuesVi, DateTime.UtcNow);

        // A null highlight means the engine made no post, so nothing is saved or published.
        if (highlight is null)
        {
            return;
        }

        // Saved before publishing, so the stored post does not depend on the publish succeeding.
        Save();

        // Publishing needs three things: the kind's ToDiscord setting, a server context that
        // supplies the id and the event publisher, and non-empty English text.
        if (!engine.Configuration.Post(kind).ToDiscord || gameContext is not IGameServerContext serverContext ||
            highlight.TextEn.Length == 0)
        {
            return;
        }

        // A failed publish is only logged as a warning; the post stays in the store and the caller
        // sees no exception.
        try
        {
            await serverContext.EventPublisher.GameEventAsync(new CommunityHighlightEvent(serverContext.Id,
                                                                                          highlight.AtUtc,
                                                                                          kind.ToString(),
                                                                                          highlight.TextEn,
                                                                                          highlight.TextVi))
                               .ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            gameContext.LoggerFactory.CreateLogger<CommunityPlugIn>().LogWarning(exception,
                                                                                 "Community: the post {Kind} wasn't published.",
                                                                                 kind);
        }
    }

    /// <summary>Posts a world boss kill.</summary>
    /// <remarks>
    /// Only a kill gets a line: a boss that timed out is not something for the site to announce.
    /// </remarks>
    public ValueTask WorldBossKilledAsync(IGameContext gameContext, WorldBossKillRecord record)
    {
        // A boss that was not killed returns a completed task and adds nothing.
        if (!record.Killed)
        {
            return ValueTask.CompletedTask;
        }

        // The killer is the name of the first entry in record.Lines, else LastHit, else "-".
        string killer = record.Lines.FirstOrDefault()?.Name ?? record.LastHit ?? "-";
        (string mapEn, string mapVi) = MapName(gameContext, record.MapNumber);

        // The Vietnamese boss name falls back to the English one when blank, and MapName supplies
        // map names that fall back the same way.
        return PostAsync(gameContext,
                         CommunityPostKind.WorldBossKill,
                         new Dictionary<string, string>
                         {
                             ["boss"] = record.NameEn,
                             ["player"] = killer,
                             ["map"] = mapEn,
                         },
                         new Dictionary<string, string>
                         {
                             ["boss"] = string.IsNullOrWhiteSpace(record.NameVi) ? record.NameEn : record.NameVi,
                             ["player"] = killer,
                             ["map"] = mapVi,
                         });
    }

    /// <summary>A guild reaching a new level.</summary>
    public ValueTask GuildLevelUpAsync(IGameContext gameContext, string guildName, int level)
    {
        // Only English values are passed; the Vietnamese values stay null.
        return PostAsync(gameContext,
                         CommunityPostKind.GuildLevelUp,
                         new Dictionary<string, string>
                         {
                             ["guild"] = guildName,
                             ["level"] = level.ToString(CultureInfo.InvariantCulture),
                         });
    }

    /// <summary>A top races period starting: the board and the titles follow it.</summary>
    public ValueTask TopRaceStartedAsync(IGameContext gameContext, string titleEn, string titleVi,
                                         string endEn, string endVi)
    {
        // Titles and end texts come already written in both languages from the caller.
        return PostAsync(gameContext,
                         CommunityPostKind.TopRaceStarted,
                         new Dictionary<string, string>
                         {
                             ["race"] = titleEn,
                             ["end"] = endEn,
                         },
                         new Dictionary<string, string>
                         {
                             ["race"] = titleVi,
                             ["end"] = endVi,
                         });
    }

    /// <summary>A top races period won.</summary>
    public ValueTask TopRaceWinnerAsync(IGameContext gameContext, string titleEn, string titleVi,
                                        string name, int rank, string valueEn, string valueVi)
    {
        // The rank is written in the invariant culture and used unchanged in both languages.
        string position = rank.ToString(CultureInfo.InvariantCulture);

        return PostAsync(gameContext,
                         CommunityPostKind.TopRaceWinner,
                         new Dictionary<string, string>
                         {
                             ["race"] = titleEn,
                             ["player"] = name,
                             ["rank"] = position,
                             ["value"] = valueEn,
                         },
                         new Dictionary<string, string>
                         {
                             ["race"] = titleVi,
                             ["player"] = name,
                             ["rank"] = position,
                             ["value"] = valueVi,
                         });
    }

    /// <summary>A guild topping the guild war ladder for the week.</summary>
    public ValueTask GuildLadderWinnerAsync(IGameContext gameContext, string guildName, int rank, long points)
    {
        // Ranks past LadderRanksPosted post nothing. With 3, ranks 1 to 3 post and rank 4 returns
        // at once.
        if (rank > GetEngine().Configuration.LadderRanksPosted)
        {
            return ValueTask.CompletedTask;
        }

        // Points use the invariant N0 format, so 12345 becomes "12,345". Only English values are
        // passed.
        return PostAsync(gameContext,
                         CommunityPostKind.GuildLadderWinner,
                         new Dictionary<string, string>
                         {
                             ["guild"] = guildName,
                             ["rank"] = rank.ToString(CultureInfo.InvariantCulture),
                             ["points"] = points.ToString("N0", CultureInfo.InvariantCulture),
                         });
    }

    /// <summary>The once-a-minute task: pays the Zalo rewards and delivers what is owed.</summary>
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        // One timestamp serves the due-time check, the next due time, and the Zalo payouts and
        // winners of this tick.
        DateTime now = DateTime.UtcNow;
        // Contexts that are not server contexts share id 0 and overwrite each other's entry.
        byte serverId = ServerIdOf(gameContext);
        // Each call registers its context before any early return. This lets the lowest-id check
        // and the player lookups see every context that has ticked. Contexts is static, so it is
        // shared by all instances in the process.
        Contexts[serverId] = gameContext;

        // Short-circuit: before the due time the Exchange never runs and _running is left alone.
        // Otherwise the Exchange claims the flag, and a 1 means another tick holds it.
        if (now < _nextTickUtc || Interlocked.Exchange(ref _running, 1) == 1)
        {
            return;
        }

        try
        {
            // The next due time is set at the start, so a slow or failing tick still waits one
            // interval from its start.
            _nextTickUtc = now + TickInterval;

            // The periodic work - paying, recording who won - is one for the whole
            // group: every process would otherwise pay the same list.
            if (serverId == Contexts.Keys.Min())
            {
                // Order within a tick: Zalo grants are paid first, then winners are recorded, then
                // event coins are paid.
                await PayZaloAsync(gameContext, now).ConfigureAwait(false);
                await RecordWinnersAsync(gameContext, now).ConfigureAwait(false);
                await PayCoinsAsync(gameContext).ConfigureAwait(false);
            }

            // What is owed goes to the characters playing on this process.
            IReadOnlyList<Player> players = await gameContext.GetPlayersAsync().ConfigureAwait(false);
            foreach (Player player in players)
            {
                // IsCounted runs first and ensures SelectedCharacter is not null before its name
                // is read. Only characters with something owed are delivered.
                if (IsCounted(player) && GetEngine().Owed(player.SelectedCharacter.Name).Count > 0)
                {
                    await DeliverAndTellAsync(player).ConfigureAwait(false);
                }
            }

            // One save for the whole tick, after all payouts and deliveries.
            Save();
        }
        catch (Exception exception)
        {
            // Any exception ends the tick with an error log and is not rethrown.
            gameContext.LoggerFactory.CreateLogger<CommunityPlugIn>().LogError(exception, "Community: the tick failed.");
        }
        finally
        {
            // Always cleared, so the next due tick can run even after a failure.
            Interlocked.Exchange(ref _running, 0);
        }
    }

    /// <summary>Lets the next task period start now.</summary>
    public void ForceStart() => _nextTickUtc = DateTime.UtcNow;

    /// <summary>Posts a rare drop.</summary>
    public async ValueTask MonsterItemDroppedAsync(AttackableNpcBase monster, Player killer, DroppedItem droppedItem)
    {
        // Each drop rebuilds nothing unless the configuration object changed.
        CommunityEngine engine = GetEngine();

        // Ignored when rare drops are disabled, when the killer is not counted, or when the item
        // has no definition.
        if (!engine.Configuration.RareDrop.Enabled || !IsCounted(killer) ||
            droppedItem.Item.Definition is not { } definition)
        {
            return;
        }

        Item item = droppedItem.Item;
        // Map of the monster's current map, used both for the rare rule and for the post.
        GameMapDefinition mapDefinition = monster.CurrentMap.Definition;

        // Two gates. First, the engine's rare rule on group, number, level, excellent, ancient and
        // map. Second, a drop slot per killer name at the current time. The slot is asked for only
        // when the drop is rare, so common drops never use one.
        if (!engine.IsRareDrop(definition.Group,
                               definition.Number,
                               item.Level,
                               item.IsExcellent(),
                               item.IsAncient(),
                               mapDefinition.Number) ||
            !engine.TryTakeDropSlot(killer.Name, DateTime.UtcNow))
        {
            return;
        }

        string itemEn = definition.Name.ValueInNeutralLanguage;
        // The Vietnamese culture used for the translated monster and map names.
        CultureInfo vi = CultureInfo.GetCultureInfo("vi");
        // English name: prefixes, then the neutral name, then a level suffix. Vietnamese name:
        // neutral name, level, then suffixes. Example: "Blade" that is excellent at level 9 gives
        // "Excellent Blade +9" and "Blade +9 (hoàn hảo)". Level 0 adds no suffix.
        string itemNameEn = $"{(item.IsExcellent() ? "Excellent " : string.Empty)}{(item.IsAncient() ? "Ancient " : string.Empty)}{itemEn}{(item.Level > 0 ? $" +{item.Level}" : string.Empty)}";
        string itemNameVi = $"{itemEn}{(item.Level > 0 ? $" +{item.Level}" : string.Empty)}{(item.IsExcellent() ? " (hoàn hảo)" : string.Empty)}{(item.IsAncient() ? " (thần)" : string.Empty)}";
        // The post goes through the killer's game context.
        IGameContext gameContext = killer.GameContext;

        await PostAsync(gameContext,
                        CommunityPostKind.RareDrop,
                        new Dictionary<string, string>
                        {
                            ["player"] = killer.Name,
                            ["item"] = itemNameEn,
                            ["monster"] = monster.Definition.Designation.ValueInNeutralLanguage,
                            ["map"] = mapDefinition.Name.ValueInNeutralLanguage,
                        },
                        new Dictionary<string, string>
                        {
                            ["player"] = killer.Name,
                            ["item"] = itemNameVi,
                            ["monster"] = monster.Definition.Designation.GetTranslation(vi, true) ?? monster.Definition.Designation.ValueInNeutralLanguage,
                            ["map"] = mapDefinition.Name.GetTranslation(vi, true) ?? mapDefinition.Name.ValueInNeutralLanguage,
                        }).ConfigureAwait(false);
    }

    /// <summary>Posts a castle siege owner the moment ownership is decided.</summary>
    public async ValueTask CastleSiegeStateChangedAsync(IGameContext gameContext,
                                                        CastleSiegeContext castleSiege,
                                                        CastleSiegeState previousState)
    {
        // Posts only when leaving the Ended state and the siege data names an owner guild id. Any
        // other transition returns without a post.
        if (previousState != CastleSiegeState.Ended || castleSiege.SiegeData?.OwnerGuildId is not { } guildId)
        {
            return;
        }

        // Stays null if the lookup throws or the id is not among the returned names.
        string? guildName = null;

        // A failed read is logged as a warning and leads to no post rather than an exception.
        try
        {
            using IGuildServerContext guildContext = gameContext.PersistenceContextProvider.CreateNewGuildContext();
            (await guildContext.GetPersistentGuildNamesAsync([guildId]).ConfigureAwait(false)).TryGetValue(guildId, out guildName);
        }
        catch (Exception exception)
        {
            gameContext.LoggerFactory.CreateLogger<CommunityPlugIn>().LogWarning(exception,
                "Community: the name of the castle siege winner wasn't read.");
        }

        // A missing or empty guild name posts nothing.
        if (!string.IsNullOrEmpty(guildName))
        {
            await PostAsync(gameContext,
                            CommunityPostKind.CastleSiegeWinner,
                            new Dictionary<string, string> { ["guild"] = guildName }).ConfigureAwait(false);
        }
    }

    /// <summary>Claims the linked Discord the moment a player comes online.</summary>
    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Reacts only to the step from character selection into the world, and only for counted
        // players.
        if (currentState != PlayerState.EnteredWorld || previousState != PlayerState.CharacterSelection ||
            !IsCounted(player))
        {
            return ValueTask.CompletedTask;
        }

        // Runs in the background so the state change returns at once. Nothing awaits the task, so
        // every exception is caught inside and logged at debug level.
        _ = Task.Run(async () =>
        {
            try
            {
                // tell is false, so the client is told only when Discord coins were actually
                // granted.
                await ClaimDiscordAsync(player, tell: false).ConfigureAwait(false);

                // What is still owed to him.
                await DeliverAndTellAsync(player).ConfigureAwait(false);
                // Saves what the Discord claim and the delivery changed.
                Save();
            }
            catch (Exception exception)
            {
                player.Logger.LogDebug(exception, "Community: entering the world of {Player} wasn't handled.", player);
            }
        });

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Any context that is not a server context gets id 0, which is then the lowest.
    /// </summary>
    private static byte ServerIdOf(IGameContext context) => context is IGameServerContext { Id: var id } ? id : (byte)0;

    /// <summary>Players the claims can reward: a real, non-bot player with a selected character.</summary>
    private static bool IsCounted(Player player) => player is not OfflinePlayer && player.Account is { IsBot: false } &&
                                                    !player.IsTemplatePlayer && player.SelectedCharacter is not null;

    /// <summary>
    /// Both outputs are always set, to an empty string when missing. True only for a counted player
    /// with both a login name and a character name.
    /// </summary>
    private static bool TryGetKeys(Player player, out string login, out string character)
    {
        login = player.Account?.LoginName ?? string.Empty;
        character = player.SelectedCharacter?.Name ?? string.Empty;

        return IsCounted(player) && login.Length > 0 && character.Length > 0;
    }

    /// <summary>The name of a map in both languages.</summary>
    private static (string En, string Vi) MapName(IGameContext gameContext, short number)
    {
        // Looks the map up by number. An unknown map uses the number as its English name (map 7
        // gives "7"), and the Vietnamese name falls back to the English one.
        GameMapDefinition? map = gameContext.Configuration.Maps.FirstOrDefault(m => m.Number == number);
        string english = map?.Name.ValueInNeutralLanguage ?? number.ToString(CultureInfo.InvariantCulture);
        string vietnamese = map?.Name.GetTranslation(CultureInfo.GetCultureInfo("vi"), true) ?? english;

        return (english, vietnamese);
    }

    /// <summary>The server's item catalogue, by group and number.</summary>
    private static Func<short, short, string?> ItemNames(IGameContext gameContext) => (group, number) =>
            gameContext.Configuration.Items.FirstOrDefault(i => i.Group == group && i.Number == number)?.Name.ValueInNeutralLanguage;

    /// <summary>
    /// Reads the account's "discord" link. Returns its ExternalUserId, or null when there is no
    /// account, no link, or an exception, which is logged at debug level.
    /// </summary>
    private static async ValueTask<string?> DiscordUserOfAsync(Player player)
    {
        if (player.Account is not { } account)
        {
            return null;
        }

        try
        {
            // A new AccountLinkService for each call, given a factory that opens a fresh player
            // context.
            AccountLinkService links = new(() => player.GameContext.PersistenceContextProvider.CreateNewPlayerContext(player.GameContext.Configuration), null);

            return (await links.GetLinkAsync(account.GetId(), "discord").ConfigureAwait(false))?.ExternalUserId;
        }
        catch (Exception exception)
        {
            player.Logger.LogDebug(exception, "Community: the Discord link of {Player} wasn't read.", player);

            return null;
        }
    }

    /// <summary>The player serving a character, found through the other games' processes.</summary>
    private static async ValueTask<Player?> FindPlayerAsync(string character)
    {
        // Searches the registered contexts in the dictionary's order and returns the first counted
        // player whose character name matches, ignoring case.
        foreach (IGameContext context in Contexts.Values.Distinct())
        {
            IReadOnlyList<Player> players = await context.GetPlayersAsync().ConfigureAwait(false);
            Player? player = players.FirstOrDefault(p => IsCounted(p) &&
                                                         string.Equals(p.SelectedCharacter.Name, character, StringComparison.OrdinalIgnoreCase));

            if (player is not null)
            {
                return player;
            }
        }

        return null;
    }

    /// <summary>
    /// Pays each Zalo grant the engine lists. A grant is marked paid with the tick's time only
    /// after its payout succeeded, and the player is then told if online.
    /// </summary>
    private async ValueTask PayZaloAsync(IGameContext gameContext, DateTime now)
    {
        CommunityEngine engine = GetEngine();

        foreach (CoinGrant grant in engine.ZaloToPay())
        {
            // A false result skips the grant without marking it paid.
            if (!await MissionCoinGranter.GrantRewardAsync(gameContext, grant, GrantedBy).ConfigureAwait(false))
            {
                // The grant stays unpaid, so a later tick tries it again.
                continue;
            }

            engine.MarkZaloPaid(grant.LoginName, now);
            gameContext.LoggerFactory.CreateLogger<CommunityPlugIn>()
                       .LogInformation("Community: {Login} got {Coins} coins for joining the Zalo group.", grant.LoginName, grant.Amount);

            // The login match, like the character match, ignores case, and the state goes out as
            // not requested.
            Player? player = await FindByLoginAsync(grant.LoginName).ConfigureAwait(false);
            if (player is not null)
            {
                await SendStateAsync(player, false, new CommunityStateEvent("zalo", "Paid", grant.Amount)).ConfigureAwait(false);
            }
        }
    }

    /// <summary>Puts the owners of the events whose closing has passed on record.</summary>
    private async ValueTask RecordWinnersAsync(IGameContext gameContext, DateTime now)
    {
        // For each pending event winner, finds the owning account by character name in a fresh
        // player context, then records the winner with that login.
        CommunityEngine engine = GetEngine();
        ILogger<CommunityPlugIn> logger = gameContext.LoggerFactory.CreateLogger<CommunityPlugIn>();

        foreach ((CommunityEventDefinition definition, string character) in engine.WinnersToRecord(now))
        {
            string? login = null;
            // Keeps the stored name as given unless the account lists the character.
            string name = character;

            try
            {
                using IPlayerContext playerContext = gameContext.PersistenceContextProvider.CreateNewPlayerContext(gameContext.Configuration);
                // A null account leaves login null, and nothing is recorded for this character.
                Account? account = await playerContext.GetAccountByCharacterNameAsync(character).ConfigureAwait(false);

                if (account is not null)
                {
                    login = account.LoginName;
                    // Takes the character's name as stored on the account, for its exact casing.
                    name = account.Characters.FirstOrDefault(c => string.Equals(c.Name, character, StringComparison.OrdinalIgnoreCase))?.Name ?? character;
                }
            }
            catch (Exception exception)
            {
                logger.LogWarning(exception, "Community: the account of the winner {Character} wasn't read.", character);
                // A failed read skips only this winner; the others are still tried.
                continue;
            }

            if (login is not null)
            {
                // Logs only when RecordWinner reports that it recorded the winner.
                if (engine.RecordWinner(definition, name, login, now))
                {
                    logger.LogInformation("Community: {Character} is a winner of the event {Event}.", name, definition.Id);
                }
            }
        }
    }

    /// <summary>
    /// Pays the coins the events owe and tells a winner who is online.
    /// </summary>
    /// <returns>How many grants went through.</returns>
    private async ValueTask<int> PayCoinsAsync(IGameContext gameContext)
    {
        CommunityEngine engine = GetEngine();
        int paid = 0;

        // Each listed entry gets its grant paid; a grant whose payout fails is skipped and the
        // entry is not marked paid.
        foreach ((CommunityEventEntry entry, CoinGrant grant) in engine.CoinsToPay())
        {
            bool moneyWent = await MissionCoinGranter.GrantRewardAsync(gameContext, grant, GrantedBy).ConfigureAwait(false);
            if (!moneyWent)
            {
                // The entry stays unpaid, so a later tick tries the grant again.
                continue;
            }

            paid++;
            // Marked paid only after the grant went through, and counted in the return value.
            engine.MarkCoinsPaid(entry);

            // Only winner entries notify, with the event id and the amount, and only if the
            // character is online in a registered context.
            if (entry.Winner && await FindPlayerAsync(entry.Character).ConfigureAwait(false) is { } player)
            {
                await SendStateAsync(player, false, new CommunityStateEvent("winner", "Ok", grant.Amount, entry.EventId)).ConfigureAwait(false);
            }
        }

        return paid;
    }

    /// <summary>The player serving an account, found through the other games' processes.</summary>
    private async ValueTask<Player?> FindByLoginAsync(string login)
    {
        // IsCounted runs first and needs a non-null Account, which the null-forgiving operator on
        // LoginName relies on.
        foreach (IGameContext context in Contexts.Values.Distinct())
        {
            IReadOnlyList<Player> players = await context.GetPlayersAsync().ConfigureAwait(false);
            Player? player = players.FirstOrDefault(p => IsCounted(p) &&
                                                         string.Equals(p.Account!.LoginName, login, StringComparison.OrdinalIgnoreCase));

            if (player is not null)
            {
                return player;
            }
        }

        return null;
    }

    /// <summary>Gives away what is owed to the player's character.</summary>
    /// <param name="player">The player whose character the rewards are owed to.</param>
    /// <returns>What was given and what is still owed.</returns>
    private async ValueTask<(int Given, int Kept)> DeliverAsync(Player player)
    {
        // Returns (0, 0) when the player has no usable login or character.
        if (!TryGetKeys(player, out string login, out string character))
        {
            return (0, 0);
        }

        CommunityEngine engine = GetEngine();
        // Rewards that could not be given are collected here and handed back to the engine
        // together.
        List<CommunityOwedReward> keep = [];
        int given = 0;

        // Rewards taken out with TakeOwed and not delivered go back through ReturnOwed below.
        foreach (CommunityOwedReward reward in engine.TakeOwed(character))
        {
            try
            {
                // A true result counts as given. A false result keeps the reward, which callers
                // report as BagFull.
                if (await GuildsPlugIn.GiveGoodsAsync(player, reward.Reward).ConfigureAwait(false))
                {
                    given++;
                    player.Logger.LogInformation("Community: {Player} got the reward {Reference}.", player, reward.Reference);
                }
                else
                {
                    keep.Add(reward);
                }
            }
            catch (Exception exception)
            {
                // Kept for a later try.
                player.Logger.LogWarning(exception, "Community: the reward {Reference} of {Player} wasn't given; it waits.", reward.Reference, player);
                // An exception keeps the reward as well, so it is tried again on a later delivery.
                keep.Add(reward);
            }
        }

        // Called even with an empty list. Example: 3 owed, 2 given, 1 kept calls ReturnOwed with 1
        // reward and returns (2, 1).
        engine.ReturnOwed(character, keep);
        return (given, keep.Count);
    }

    /// <summary>Gives away what is owed and tells the client what happened.</summary>
    private async ValueTask DeliverAndTellAsync(Player player)
    {
        (int given, int kept) = await DeliverAsync(player).ConfigureAwait(false);

        // When nothing was given and nothing was kept, the client is not told.
        if (given > 0 || kept > 0)
        {
            // The event is "goods" with BagFull or Ok; the number is the count of rewards given,
            // not coins.
            await SendStateAsync(player, false, new CommunityStateEvent("goods", kept > 0 ? "BagFull" : "Ok", given)).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Writes the store through SaveIfChanged while holding the store's Lock, so saves from ticks,
    /// player actions and background tasks do not overlap.
    /// </summary>
    private void Save()
    {
        // Uses the current engine, so a replaced configuration saves its own newly opened store.
        CommunityEngine engine = GetEngine();

        lock (engine.Store.Lock)
        {
            engine.Store.SaveIfChanged();
        }
    }
}
