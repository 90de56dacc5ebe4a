using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.PlugIns.Community;
using RENVOLOR.GameLogic.PlugIns.Guilds;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

/// <summary>
/// Top races: ladders of one win condition each — resets or levels gained, the level
/// reached, boss-hunt points, guild points, player kills, event wins, monster kills and
/// online minutes — ranked per character class.
///
/// The plug-in feeds the engine, announces the start and the end of a race, pays the
/// prizes of ended races and hands the goods that wait on a character to its owner.
/// </summary>
[PlugIn]
[Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.TopRacesPlugIn_Name), Description = nameof(PlugInResources.TopRacesPlugIn_Description))]
[System.Runtime.InteropServices.Guid("3E7A1C52-9B84-4D06-A2F3-58C1E9D04B7A")]
public class TopRacesPlugIn : IPeriodicTaskPlugIn, IAttackableGotKilledPlugIn, ICharacterLevelUpPlugIn,
    IMiniGameEndedPlugIn, IPlayerStateChangedPlugIn, ISupportCustomConfiguration<TopRacesConfiguration>,
    ISupportDefaultCustomConfiguration
{
    /// <summary>The name under which a race prize's coin is granted.</summary>
    public const string GrantedBy = "RENVOLOR top races";

    /// <summary>How often the tick runs — each tick counts one online minute.</summary>
    private static readonly TimeSpan TickInterval = TimeSpan.FromMinutes(1);

    /// <summary>How long a guild's persistent id and its name are cached.</summary>
    private static readonly TimeSpan GuildKeyLifetime = TimeSpan.FromMinutes(10);

    /// <summary>
    /// Shared by every instance and keyed by server id. This is how players on all servers are
    /// reached.
    /// </summary>
    private static readonly ConcurrentDictionary<byte, IGameContext> Contexts = new();
    /// <summary>
    /// Keyed by the in-game guild id. Nothing here removes entries; an entry older than
    /// GuildKeyLifetime is fetched again.
    /// </summary>
    private static readonly ConcurrentDictionary<uint, (Guid Guild, string Name, DateTime Seen)> GuildKeys = new();

    /// <inheritdoc />
    public TopRacesConfiguration Configuration { get; set; }

    private int _running;
    /// <summary>
    /// The first tick comes about 15 seconds after the plug-in is created.
    /// </summary>
    private DateTime _nextTickUtc = DateTime.UtcNow + TimeSpan.FromSeconds(15);
    /// <summary>
    /// The engine is kept together with the configuration it was built from. That is how GetEngine
    /// notices a changed configuration.
    /// </summary>
    private (TopRacesConfiguration Configuration, TopRaceEngine Engine)? _engine;

    /// <summary>
    /// The server's active instance of this plug-in.
    /// </summary>
    public static TopRacesPlugIn? Get(IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<TopRacesPlugIn>().FirstOrDefault();

    /// <summary>
    /// A character has been seen, e.g. at the account's sign-in, before there is a
    /// player record — its level and resets are recorded.
    /// </summary>
    public static void ObserveCharacter(IGameContext? gameContext, string characterId, string name,
        string login, int classNumber, int level, int resets)
    {
        TopRacesPlugIn? plugIn = gameContext is not null ? Get(gameContext) : null;
        // Without a context, the active plug-in of any server seen so far is used. Before the
        // first tick there is none, and the call does nothing.
        plugIn ??= Contexts.Values.Distinct().Select(Get).FirstOrDefault(p => p != null);

        if (plugIn is null || string.IsNullOrEmpty(characterId) || string.IsNullOrEmpty(login)) return;

        plugIn.GetEngine().Observe(new TopRaceParticipant(characterId, name, login, TopRaceEngine.ClassOf(classNumber)),
            level, resets, DateTime.UtcNow);
        plugIn.Save();
    }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new TopRacesConfiguration();

    /// <summary>The engine and its store; reloaded when the configuration changes.</summary>
    public TopRaceEngine GetEngine()
    {
        TopRacesConfiguration configuration = Configuration ??= new TopRacesConfiguration();
        (TopRacesConfiguration Configuration, TopRaceEngine Engine) cached = _engine.GetValueOrDefault();

        // When _engine is still null, cached.Configuration is null and can't equal the
        // configuration, so the first call always builds the engine. Setting a different
        // Configuration builds a new engine and reopens the store from its FileName.
        if (cached.Configuration == configuration) return cached.Engine;

        TopRaceEngine engine = new(configuration, TopRaceStore.Open(configuration.FileName));
        _engine = (configuration, engine);
        return engine;
    }

    /// <summary>Shows the ladders and the character's own standing in them.</summary>
    public async ValueTask SendStateAsync(Player player, bool requested, TopRaceStateEvent? stateEvent = null)
    {
        TopRaceParticipant? participant = ParticipantOf(player);
        if (participant is null) return;

        (Guid guild, string guildName)? own = await GuildOfAsync(player).ConfigureAwait(false);
        TopRaceEngine engine = GetEngine();
        string key = participant.Key;
        int classNumber = participant.Class;
        string? guildKey = own is { } g ? TopRaceEngine.GuildKey(g.guild) : null;

        string json = TopRaceStateWriter.WriteState(engine, key, classNumber, guildKey, DateTime.UtcNow, stateEvent);

        await player.InvokeViewPlugInAsync<IRenvolorTopRacesViewPlugIn>(p => p.ShowTopRacesAsync(json, requested)).ConfigureAwait(false);
    }

    /// <summary>The player takes the prizes that wait for them.</summary>
    public async ValueTask ClaimAsync(Player player)
    {
        (int given, int waiting) = await DeliverAsync(player).ConfigureAwait(false);
        Save();

        // BagFull wins when anything still waits, even if some prizes were given.
        await SendStateAsync(player, true,
            new TopRaceStateEvent("claim", waiting > 0 ? "BagFull" : given > 0 ? "Ok" : "Nothing")).ConfigureAwait(false);
    }

    /// <summary>A world boss has been killed; its hunters' points add to the ladder.</summary>
    public async ValueTask WorldBossKilledAsync(IGameContext gameContext, WorldBossKillRecord record)
    {
        // Nothing is counted unless the boss died and a boss-hunt race exists.
        if (!record.Killed || !GetEngine().Races.Any(r => r.Kind == TopRaceKind.BossHuntPoints)) return;

        TopRaceEngine engine = GetEngine();

        // Each hunter is counted on their own, so one unresolved name doesn't lose the others'
        // points.
        foreach (WorldBossKillLine line in record.Lines.Where(l => l.Points > 0))
        {
            try
            {
                TopRaceParticipant? who = await ResolveAsync(gameContext, line.Name).ConfigureAwait(false);
                if (who != null)
                    engine.Add(who, TopRaceKind.BossHuntPoints, line.Points, DateTime.UtcNow);
            }
            catch (Exception ex)
            {
                gameContext.LoggerFactory.CreateLogger<TopRacesPlugIn>().LogWarning(ex, "Top races: the boss-hunt points of {Name} weren't counted.", line.Name);
            }
        }

        Save();
    }

    /// <summary>A guild earned points; they add to its ladder.</summary>
    public void GuildPointsEarned(Guid guildId, string guildName, int amount)
    {
        // Zero and negative amounts are ignored. A guild enters the ladder with class -1 and no
        // login, and is written at the next Save.
        if (amount <= 0) return;

        GetEngine().Add(new TopRaceParticipant(TopRaceEngine.GuildKey(guildId), guildName ?? string.Empty, string.Empty, -1),
            TopRaceKind.GuildPoints, amount, DateTime.UtcNow);
    }

    /// <inheritdoc />
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        DateTime now = DateTime.UtcNow;
        byte serverId = ServerIdOf(gameContext);
        // The context is registered before the time check, so every server that calls in is known
        // even between ticks. It also means Contexts is never empty when Contexts.Keys.Min() picks
        // the server that announces and pays.
        Contexts[serverId] = gameContext;

        if (now < _nextTickUtc) return;                                     // not yet time
        // Only one tick runs at a time; an overlapping call returns instead of waiting.
        if (Interlocked.Exchange(ref _running, 1) == 1) return;

        try
        {
            // The next tick is set before the work, so a tick that fails or runs long still waits
            // a full interval.
            _nextTickUtc = now + TickInterval;
            TopRaceEngine engine = GetEngine();
            engine.Roll(now);

            // Online time and the level progress, from the players on this server.
            foreach (Player player in await gameContext.GetPlayersAsync().ConfigureAwait(false))
            {
                // A failing player is logged and skipped; the rest are still ticked.
                try { await TickPlayerAsync(player, engine, now).ConfigureAwait(false); }
                catch (Exception ex) { player.Logger.LogDebug(ex, "Top races: the tick of {Player} failed.", player); }
            }

            // The announcements and the paying are done once for all servers —
            // by the server with the lowest id.
            if (serverId == Contexts.Keys.Min())
            {
                // The announcements come before the paying, so an end is told before its prizes
                // arrive.
                await AnnounceAsync(gameContext, now).ConfigureAwait(false);
                await PayAsync(gameContext, now).ConfigureAwait(false);
            }

            Save();                                                          // the standing and the deliveries
        }
        catch (Exception ex)
        {
            gameContext.LoggerFactory.CreateLogger<TopRacesPlugIn>().LogError(ex, "Top races: the tick failed.");
        }
        finally
        {
            // This is reset in finally, so a failed tick can't block the following ones.
            Interlocked.Exchange(ref _running, 0);
        }
    }

    /// <summary>
    /// Contexts that aren't game servers all share id 0.
    /// </summary>
    private static byte ServerIdOf(IGameContext context) => context is IGameServerContext server ? server.Id : (byte)0;

    /// <inheritdoc />
    public void ForceStart() => _nextTickUtc = DateTime.UtcNow;

    /// <summary>Something was killed — the killer's monster kills or player kills count.</summary>
    public ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker killer)
    {
        // The kill counts for a player, for a surrogate's owner, or for the player who summoned
        // the killing monster.
        Player? who = killer as Player ?? (killer as IPlayerSurrogate)?.Owner ?? (killer as Monster)?.SummonedBy;
        TopRaceParticipant? participant = who is not null ? ParticipantOf(who) : null;
        if (participant is null) return ValueTask.CompletedTask;

        // A monster which is not summoned.
        if (killed is Monster monster && monster.SummonedBy is null && monster.Definition.ObjectKind == NpcObjectKind.Monster)
            GetEngine().Add(participant, TopRaceKind.MonsterKills, 1, DateTime.UtcNow);
        // Another player outside of a duel and a mini game, and not of the killer's own account.
        else if (killed is Player victim && victim != who && victim.SelectedCharacter is not null
                 && victim.DuelRoom is null && victim.CurrentMiniGame is null
                 && !string.Equals(victim.Account?.LoginName, who!.Account?.LoginName, StringComparison.OrdinalIgnoreCase))
            GetEngine().Add(participant, TopRaceKind.PkKills, 1, DateTime.UtcNow);

        return ValueTask.CompletedTask;
    }

    /// <summary>A character has gained a level — its level and resets are recorded.</summary>
    public void CharacterLeveledUp(Player player) => Observe(player, DateTime.UtcNow);

    /// <summary>A mini game has ended — its winner's event wins count.</summary>
    ///
    /// <remarks>Only Blood Castle, Devil Square and Chaos Castle are counted.</remarks>
    public ValueTask MiniGameEndedAsync(MiniGameContext miniGame, Player? winner, IReadOnlyCollection<Player> finishers)
    {
        // Any stands for a mini game that isn't counted.
        TopRaceEvent race = miniGame.Definition.Type switch
        {
            MiniGameType.BloodCastle => TopRaceEvent.BloodCastle,
            MiniGameType.DevilSquare => TopRaceEvent.DevilSquare,
            MiniGameType.ChaosCastle => TopRaceEvent.ChaosCastle,
            _ => TopRaceEvent.Any
        };

        if (race != TopRaceEvent.Any && winner is not null && ParticipantOf(winner) is { } participant)
        {
            GetEngine().Add(participant, TopRaceKind.EventWins, 1, DateTime.UtcNow, race);
            Save();
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>A character entered the world — its waiting prizes are delivered.</summary>
    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only the step from character selection into the world delivers prizes, so that happens
        // once per entry.
        if (currentState != PlayerState.EnteredWorld || previousState != PlayerState.CharacterSelection) return ValueTask.CompletedTask;
        if (ParticipantOf(player) is null) return ValueTask.CompletedTask;

        // Off the world's thread — delivering goods is work, and can fail.
        _ = Task.Run(async () =>
        {
            try
            {
                // The level is recorded before the delivery, and the store is saved after it so
                // taken and returned rewards are written.
                Observe(player, DateTime.UtcNow);
                await DeliverAndTellAsync(player).ConfigureAwait(false);
                Save();
            }
            catch (Exception ex)
            {
                // Every exception is caught inside the task, because nothing awaits it.
                player.Logger.LogWarning(ex, "Top races: the waiting prizes of {Player} weren't given.", player);
            }
        });

        return ValueTask.CompletedTask;
    }

    /// <summary>A time as the race clock's local time, in the given culture.</summary>
    internal static string FormatTime(TopRaceEngine engine, DateTime utc, System.Globalization.CultureInfo culture) =>
        TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), engine.Clock.TimeZone)
            .ToString("ddd d MMM HH:mm", culture);

    #region Internals

    /// <summary>
    /// Only a character who counts feeds the ladder — a played character on a
    /// player account, not an offline player, a template player or a bot.
    /// </summary>
    private static bool IsCounted(Player player) =>
        player is not OfflinePlayer
        && player.Account is { IsBot: false }
        && !player.IsTemplatePlayer
        && player.SelectedCharacter is { } character && character.Id != Guid.Empty;

    /// <summary>A player account's played character as a ladder participant.</summary>
    private static TopRaceParticipant? ParticipantOf(Player player) =>
        IsCounted(player) && player.Account?.LoginName is { Length: > 0 } login
            ? new TopRaceParticipant(player.SelectedCharacter!.Id.ToString(), player.SelectedCharacter.Name, login,
                TopRaceEngine.ClassOf(player.SelectedCharacter.CharacterClass?.Number ?? 0))
            : null;

    /// <summary>
    /// Any language other than Vietnamese gets the English texts.
    /// </summary>
    private static bool IsVietnamese(Player player) => player.Culture.TwoLetterISOLanguageName == "vi";

    /// <summary>A character's current guild, by its persistent id and name.</summary>
    private static async ValueTask<(Guid Guild, string Name)?> GuildOfAsync(Player player)
    {
        // A guild id of 0 means no guild. Outside a game server context there's no guild server to
        // ask.
        if (player.GuildStatus is not { GuildId: > 0 } status || player.GameContext is not IGameServerContext serverContext)
            return null;

        if (GuildKeys.TryGetValue(status.GuildId, out (Guid Guild, string Name, DateTime Seen) seen)
            && DateTime.UtcNow - seen.Seen < GuildKeyLifetime)
            return (seen.Guild, seen.Name);

        Guid? guildId = await serverContext.GuildServer.GetPersistentGuildIdAsync(status.GuildId).ConfigureAwait(false);
        // A missing persistent id isn't cached, so it is asked for again next time.
        if (guildId is null) return null;

        string name = await serverContext.GuildServer.GetPersistentGuildNameAsync(guildId.Value).ConfigureAwait(false) ?? string.Empty;
        GuildKeys[status.GuildId] = (guildId.Value, name, DateTime.UtcNow);
        return (guildId.Value, name);
    }

    private static async ValueTask<Player?> FindPlayerAsync(string characterId)
    {
        foreach (IGameContext gameContext in Contexts.Values.Distinct())
        {
            // The id is compared as text in the same form as TopRaceParticipant keys.
            Player? player = (await gameContext.GetPlayersAsync().ConfigureAwait(false)).FirstOrDefault(p => p.SelectedCharacter?.Id.ToString() == characterId && IsCounted(p));
            if (player is not null) return player;
        }
        return null;
    }

    /// <summary>Runs <paramref name="action"/> on every player of every server.</summary>
    private static async ValueTask ForEachPlayerAsync(Func<Player, Task> action)
    {
        foreach (IGameContext gameContext in Contexts.Values.Distinct())
            await gameContext.ForEachPlayerAsync(action).ConfigureAwait(false);
    }

    /// <summary>A character name turned into a ladder participant.</summary>
    private async ValueTask<TopRaceParticipant?> ResolveAsync(IGameContext gameContext, string name)
    {
        // Online on any server, first.
        foreach (IGameContext context in Contexts.Values.Append(gameContext).Distinct())
        {
            // Names are compared case-sensitively. An online match that doesn't count ends the
            // search with null; the database isn't asked.
            if ((await context.GetPlayersAsync().ConfigureAwait(false)).FirstOrDefault(p => p.SelectedCharacter?.Name == name) is { } here)
                return ParticipantOf(here);
        }

        // Otherwise from the player database.
        using IPlayerContext players = gameContext.PersistenceContextProvider.CreateNewPlayerContext(gameContext.Configuration);
        Account? account = await players.GetAccountByCharacterNameAsync(name).ConfigureAwait(false);
        // Bot accounts never join a ladder.
        if (account is null || account.IsBot) return null;

        Character? character = account.Characters.FirstOrDefault(c => c.Name == name);

        return character is not null
            ? new TopRaceParticipant(character.Id.ToString(), character.Name, account.LoginName, TopRaceEngine.ClassOf(character.CharacterClass?.Number ?? 0))
            : null;
    }

    /// <summary>Records a player's current level and resets.</summary>
    private void Observe(Player player, DateTime now)
    {
        if (ParticipantOf(player) is not { } who || player.Attributes is not { } attributes)
            return;

        GetEngine().Observe(who, player.Level, (int)attributes[Stats.Resets], now);
    }

    /// <summary>Counts a player's online minute, records the level progress and delivers waiting prizes.</summary>
    private async ValueTask TickPlayerAsync(Player player, TopRaceEngine engine, DateTime now)
    {
        // Only players in the world count; each tick adds one minute per such player.
        if (ParticipantOf(player) is not { } who || player.PlayerState.CurrentState != PlayerState.EnteredWorld)
            return;

        engine.Add(who, TopRaceKind.OnlineMinutes, 1, now);
        Observe(player, now);

        // Delivery is tried only when something is owed, so most ticks send nothing.
        if (engine.Owed(who.Key).Count > 0)
            await DeliverAndTellAsync(player).ConfigureAwait(false);
    }

    /// <summary>A winning entry as short text — minutes, levels, resets, points.</summary>
    private string ValueText(TopRaceKind kind, long value, bool vietnamese)
    {
        // Invariant grouping for both languages, e.g. 12345 becomes "12,345".
        string number = value.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);

        return kind switch
        {
            TopRaceKind.ResetsGained => vietnamese ? $"{number} lần reset" : $"{number} resets",
            TopRaceKind.LevelsGained => vietnamese ? $"{number} cấp" : $"{number} levels",
            TopRaceKind.LevelReached => vietnamese ? $"cấp {number}" : $"level {number}",
            TopRaceKind.BossHuntPoints or TopRaceKind.GuildPoints => vietnamese ? $"{number} điểm" : $"{number} points",
            TopRaceKind.PkKills => vietnamese ? $"{number} lần hạ người chơi" : $"{number} player kills",
            TopRaceKind.EventWins => vietnamese ? $"{number} lần thắng" : $"{number} wins",
            TopRaceKind.MonsterKills => vietnamese ? $"{number} quái" : $"{number} monsters",
            _ => vietnamese ? $"{number} phút" : $"{number} minutes",
        };
    }

    /// <summary>Announces the races that have started and the ones that have ended.</summary>
    private async ValueTask AnnounceAsync(IGameContext gameContext, DateTime now)
    {
        TopRaceEngine engine = GetEngine();
        TopRacesConfiguration configuration = engine.Configuration;

        (List<(TopRaceDefinition Race, TopRaceRun Run)> started, List<TopRaceResult> ended) = engine.TakeAnnouncements(now);
        // These cultures name the days and months in the announced end times.
        System.Globalization.CultureInfo english = System.Globalization.CultureInfo.GetCultureInfo("en-AU");
        System.Globalization.CultureInfo vietnamese = System.Globalization.CultureInfo.GetCultureInfo("vi");

        CommunityPlugIn community = CommunityPlugIn.Get(gameContext);

        foreach ((TopRaceDefinition race, TopRaceRun run) in started)
        {
            // A start more than an hour ago isn't announced late.
            if (now - run.StartUtc > TimeSpan.FromHours(1)) continue;

            string textEn = TopRaceEngine.Fill(configuration.StartTextEn, new Dictionary<string, string>
                { ["race"] = race.TitleEn, ["end"] = FormatTime(engine, run.EndUtc, english) });
            // An empty Vietnamese template falls back to the English one.
            string textVi = TopRaceEngine.Fill(
                string.IsNullOrWhiteSpace(configuration.StartTextVi) ? configuration.StartTextEn : configuration.StartTextVi,
                new Dictionary<string, string> { ["race"] = race.TitleViOrEn, ["end"] = FormatTime(engine, run.EndUtc, vietnamese) });

            // The in-game flag travels with the event; the panel state is sent either way.
            await TellEveryoneAsync(new TopRaceStateEvent("start", null, race.Id, textEn, textVi, 0, 0, configuration.AnnounceInGame)).ConfigureAwait(false);

            if (configuration.AnnounceOnCommunity && community is not null)
                await community.TopRaceStartedAsync(gameContext, race.TitleEn, race.TitleViOrEn,
                    FormatTime(engine, run.EndUtc, english), FormatTime(engine, run.EndUtc, vietnamese)).ConfigureAwait(false);
        }

        foreach (TopRaceResult result in ended)
        {
            // A result which ended more than a day ago isn't announced late.
            if (now - result.EndUtc > TimeSpan.FromDays(1)) continue;

            // One winner per class — so a named line per class, with its own value.
            List<TopRaceLine> lines = result.Tables.Select(t => t.Lines.FirstOrDefault()).Where(l => l is not null)
                .Select(l => l!).ToList();
            // One name per class that has a winner, joined with commas; "-" when no class has one.
            string names = lines.Count == 0 ? "-" : string.Join(", ", lines.Select(w => w.Name));
            // The value shown is the highest of the class winners. For example, class winners on
            // 12 and 30 resets give "30 resets", while the names list both winners.
            TopRaceLine? winner = lines.OrderByDescending(w => w.Value).FirstOrDefault();

            string textEn = TopRaceEngine.Fill(configuration.EndTextEn, new Dictionary<string, string>
                { ["race"] = result.TitleEn, ["winner"] = names, ["value"] = winner is null ? "-" : ValueText(result.Kind, winner.Value, false) });
            string textVi = TopRaceEngine.Fill(
                string.IsNullOrWhiteSpace(configuration.EndTextVi) ? configuration.EndTextEn : configuration.EndTextVi,
                new Dictionary<string, string> { ["race"] = result.TitleVi, ["winner"] = names, ["value"] = winner is null ? "-" : ValueText(result.Kind, winner.Value, true) });

            await TellEveryoneAsync(new TopRaceStateEvent("end", null, result.RaceId, textEn, textVi, 0, 0, configuration.AnnounceInGame)).ConfigureAwait(false);

            // Only the first TopRaceRanksPosted lines of each class are posted to the community.
            if (configuration.AnnounceOnCommunity && community is not null)
                foreach (TopRaceTable table in result.Tables)
                    foreach (TopRaceLine line in table.Lines.Take(community.GetEngine().Configuration.TopRaceRanksPosted))
                        await community.TopRaceWinnerAsync(gameContext, result.TitleEn, result.TitleVi,
                            line.Name, line.Rank, ValueText(result.Kind, line.Value, false), ValueText(result.Kind, line.Value, true)).ConfigureAwait(false);
        }
    }

    /// <summary>A notice to every player across the servers, in the player's language.</summary>
    private async ValueTask TellEveryoneAsync(TopRaceStateEvent stateEvent)
    {
        await ForEachPlayerAsync(async player =>
        {
            try
            {
                // The golden message needs a selected character and the InGame flag.
                if (stateEvent.InGame && player.SelectedCharacter is not null)
                {
                    string text = IsVietnamese(player) ? stateEvent.TextVi : stateEvent.TextEn;
                    if (!string.IsNullOrEmpty(text))
                        await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(text, MessageType.GoldenCenter)).ConfigureAwait(false);
                }

                // SendStateAsync itself returns for players who don't count.
                await SendStateAsync(player, false, stateEvent).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                player.Logger.LogDebug(ex, "Top races: the notice wasn't shown.");
            }
        }).ConfigureAwait(false);
    }

    /// <summary>Pays out the races which have ended and are not paid yet.</summary>
    private async ValueTask PayAsync(IGameContext gameContext, DateTime now)
    {
        TopRaceEngine engine = GetEngine();
        ILogger<TopRacesPlugIn> logger = gameContext.LoggerFactory.CreateLogger<TopRacesPlugIn>();

        foreach (TopRaceResult result in engine.TakeUnpaid(now))
        {
            try
            {
                foreach (TopRaceTable table in result.Tables)
                foreach (TopRaceLine line in table.Lines.Where(l => l.Prized))
                {
                    if (TopRaceEngine.GuildIdOf(line.Key) is { } guildId)
                    {
                        // A guild prize is paid to each of the guild's members.
                        await PayGuildAsync(gameContext, engine, result, table, line, guildId).ConfigureAwait(false);
                    }
                    else
                    {
                        await PayCharacterAsync(gameContext, engine, result, table, line, line.Key, line.Login, null, null).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, "Top races: the prizes of {Race} ({Period}) weren't paid yet.", result.RaceId, result.PeriodKey);
                continue;                                                    // retried on the next tick
            }

            // A race is marked paid only after every prized line went through. Any exception
            // leaves it unpaid for the next tick, and lines already paid are skipped there by
            // their noted references.
            engine.MarkPaid(result);
            logger.LogInformation("Top races: the prizes of {Race} ({Period}) were paid.", result.RaceId, result.PeriodKey);
        }
    }

    /// <summary>Pays a guild's prize to each of its members.</summary>
    private async ValueTask PayGuildAsync(IGameContext gameContext, TopRaceEngine engine, TopRaceResult result,
        TopRaceTable table, TopRaceLine line, Guid guildId)
    {
        // The guild's members, by character id.
        IReadOnlyDictionary<Guid, string> members;
        // The guild context is disposed before any member is looked up or paid.
        using (IGuildServerContext guilds = gameContext.PersistenceContextProvider.CreateNewGuildContext())
            members = await guilds.GetMemberNamesAsync(guildId).ConfigureAwait(false);

        // Each member, where their account is found — find first, then pay, so the
        // persistence context is not held open across the prize's own write.
        foreach ((Guid memberId, string name) in members)
        {
            // This checks early so that members who are already paid cost no account lookup on a
            // retry. It uses the same reference that PayCharacterAsync notes.
            if (result.PaidReferences.Contains(TopRaceEngine.PrizeReference(result, table.Class, line.Key, memberId)))
                continue;

            string? login;
            using (IPlayerContext findLogin = gameContext.PersistenceContextProvider.CreateNewPlayerContext(gameContext.Configuration))
                login = (await findLogin.GetAccountByCharacterNameAsync(name).ConfigureAwait(false))?.LoginName;

            // A member whose account isn't found by name is skipped.
            if (login is null) continue;

            await PayCharacterAsync(gameContext, engine, result, table, line, memberId.ToString(), login, memberId, name).ConfigureAwait(false);
        }
    }

    /// <summary>Pays one character of one account a ladder's prize for a place.</summary>
    private async ValueTask PayCharacterAsync(IGameContext gameContext, TopRaceEngine engine, TopRaceResult result,
        TopRaceTable table, TopRaceLine line, string characterId, string login, Guid? memberId, string? memberName)
    {
        // One reference per result, class, ladder line and member. memberId is null for a
        // character's own prize.
        string reference = TopRaceEngine.PrizeReference(result, table.Class, line.Key, memberId);
        if (result.PaidReferences.Contains(reference)) return;                  // already paid this period

        CoinGrant? grant = TopRaceEngine.PrizeGrant(result, table.Class, line, login, memberId, memberName);
        // A null grant means this place has no coin. Zen and items may still follow.
        if (grant is not null)
            await MissionCoinGranter.GrantRewardAsync(gameContext, grant, GrantedBy).ConfigureAwait(false);

        // Zen and items wait on the character until they are delivered.
        if (line.Zen > 0 || line.Items.Any(i => i.Count > 0))
            engine.AddOwed(characterId, new TopRaceOwedReward
            {
                Reference = reference + ":goods",
                RaceId = result.RaceId, TitleEn = result.TitleEn, TitleVi = result.TitleVi, PeriodKey = result.PeriodKey,
                Rank = line.Rank,
                Reward = new MissionReward { Zen = line.Zen, Items = line.Items.Where(i => i.Count > 0).ToList() },
            });

        // The reference is noted and saved straight after the coin grant and the owed goods,
        // before the player is told. A later failure in the notice or the delivery makes PayAsync
        // retry the race, and the reference then stops this place from being paid twice.
        engine.NotePaid(result, reference);
        Save();

        if (await FindPlayerAsync(characterId).ConfigureAwait(false) is { } online)
        {
            await SendStateAsync(online, false,
                new TopRaceStateEvent("prize", "Ok", result.RaceId, result.TitleEn, result.TitleVi, line.Rank, grant?.Amount ?? 0)).ConfigureAwait(false);
            await DeliverAndTellAsync(online).ConfigureAwait(false);
        }
    }

    /// <summary>Gives what's owed to the player and says how much came and how much still waits.</summary>
    private async ValueTask<(int Given, int Waiting)> DeliverAsync(Player player)
    {
        if (ParticipantOf(player) is not { } participant) return (0, 0);

        TopRaceEngine engine = GetEngine();
        List<TopRaceOwedReward> keep = [];
        int given = 0;

        // TakeOwed takes every waiting reward at once. Whatever wasn't given is handed back by
        // ReturnOwed below, so a reward is only dropped after GiveGoodsAsync has returned true for
        // it.
        foreach (TopRaceOwedReward reward in engine.TakeOwed(participant.Key))
        {
            try
            {
                if (await GuildsPlugIn.GiveGoodsAsync(player, reward.Reward).ConfigureAwait(false))
                {
                    given++;
                    player.Logger.LogInformation("Top races: {Player} got the prize {Reference}.", player, reward.Reference);
                }
                else
                {
                    keep.Add(reward);
                }
            }
            catch (Exception ex)
            {
                player.Logger.LogWarning(ex, "Top races: the prize {Reference} of {Player} wasn't given; it waits.", reward.Reference, player);
                keep.Add(reward);
            }
        }

        engine.ReturnOwed(participant.Key, keep);
        return (given, keep.Count);
    }

    /// <summary>Gives what's owed and, when something arrived or is waiting, tells the owner.</summary>
    private async ValueTask DeliverAndTellAsync(Player player)
    {
        (int given, int waiting) = await DeliverAsync(player).ConfigureAwait(false);
        // Nothing is said when nothing was owed.
        if (given == 0 && waiting == 0) return;

        await SendStateAsync(player, false,
            new TopRaceStateEvent("goods", waiting > 0 ? "BagFull" : "Ok", null, null, null, 0, given)).ConfigureAwait(false);
    }

    /// <summary>Writes the standing and the deliveries to disk, unless nothing has changed.</summary>
    private void Save()
    {
        TopRaceStore store = GetEngine().Store;
        // Saves come from the tick, the entry task and the event handlers; the store's lock keeps
        // them from overlapping.
        lock (store.Lock)
            store.SaveIfChanged();
    }

    #endregion
}
