using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Views.CastleSiege;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// The runtime of the castle siege of a game server: its state after the weekly schedule, the guilds and
/// sides which take part, the holders of the switches and the crown, and the persisted siege data.
/// A change of the state fires <see cref="ICastleSiegeStateChangedPlugIn"/>.
/// </summary>
public sealed class CastleSiegeContext
{
    /// <summary>
    /// The side of the registered guilds which attack the castle; <see cref="CastleSiegeJoinSide"/> has no name for it.
    /// </summary>
    public const CastleSiegeJoinSide AttackSide = (CastleSiegeJoinSide)5;

    private readonly SemaphoreSlim machineLock = new(1, 1);

    private readonly IContext? persistenceContext;

    private GameMap? map;

    private DateTime? forcedSiegeEndUtc;

    private Player? crownHolder;

    private DateTime crownHoldStartUtc;

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeContext"/> class.
    /// </summary>
    /// <param name="server">The game context of the server.</param>
    /// <param name="configuration">The castle siege configuration.</param>
    /// <param name="siegeData">The persisted siege data.</param>
    /// <param name="persistenceContext">The persistence context which holds <paramref name="siegeData"/>; <c>null</c> keeps it in memory.</param>
    /// <param name="clock">The clock; by default the system clock.</param>
    public CastleSiegeContext(IGameContext server, CastleSiegeConfiguration configuration, CastleSiegeData siegeData, IContext? persistenceContext = null, TimeProvider? clock = null)
    {
        this.Server = server;
        this.Configuration = configuration;
        this.SiegeData = siegeData;
        this.persistenceContext = persistenceContext;
        this.Clock = clock ?? TimeProvider.System;
        this.NpcController = new CastleSiegeNpcController(this);
    }

    /// <summary>
    /// Gets the game context of the server.
    /// </summary>
    public IGameContext Server { get; }

    /// <summary>
    /// Gets the castle siege configuration.
    /// </summary>
    public CastleSiegeConfiguration Configuration { get; }

    /// <summary>
    /// Gets the persisted siege data: owner, taxes, registered guilds and NPC states.
    /// </summary>
    public CastleSiegeData SiegeData { get; }

    /// <summary>
    /// Gets the clock.
    /// </summary>
    public TimeProvider Clock { get; }

    /// <summary>
    /// Gets the controller of the siege NPCs.
    /// </summary>
    public CastleSiegeNpcController NpcController { get; }

    /// <summary>
    /// Gets the current state.
    /// </summary>
    public CastleSiegeState CurrentState { get; private set; } = CastleSiegeState.Remain;

    /// <summary>
    /// Gets the time at which the current state ends.
    /// </summary>
    public DateTime StateEndTimeUtc { get; private set; } = DateTime.MaxValue;

    /// <summary>
    /// Gets a value indicating whether the siege is fought right now.
    /// </summary>
    public bool IsEventRunning => this.CurrentState == CastleSiegeState.Siege;

    /// <summary>
    /// Gets the lock which guards the state and the lists of the siege.
    /// </summary>
    public SemaphoreSlim SynchronizationSemaphore { get; } = new(1, 1);

    /// <summary>
    /// Gets the lock which serializes the administration of the defense structures (buy, repair).
    /// </summary>
    public SemaphoreSlim AdministrativeGate { get; } = new(1, 1);

    /// <summary>
    /// Gets the players who hold the two crown switches.
    /// </summary>
    public Player?[] SwitchUsers { get; } = new Player?[2];

    /// <summary>
    /// Gets the switch infos which were sent to the players last, by the id of the switch.
    /// </summary>
    public Dictionary<ushort, CastleSiegeSwitchInfo> SwitchInfoStates { get; } = new();

    /// <summary>
    /// Gets or sets a value indicating whether the crown can be taken.
    /// </summary>
    public bool IsCrownAvailable { get; set; }

    /// <summary>
    /// Gets or sets the crown availability which was sent to the players last.
    /// </summary>
    public bool LastSentCrownAvailability { get; set; }

    /// <summary>
    /// Gets or sets the player who holds the crown.
    /// </summary>
    public Player? CrownUser { get; set; }

    /// <summary>
    /// Gets the tracked participation of the characters, by character id.
    /// </summary>
    public ConcurrentDictionary<Guid, CastleSiegeParticipant> ParticipantTracking { get; } = new();

    /// <summary>
    /// Gets the guilds which take part in the running siege, by their runtime guild id.
    /// </summary>
    public ConcurrentDictionary<uint, CastleSiegeGuildEntry> FinalGuildList { get; } = new();

    /// <summary>
    /// Gets the players on the siege map who fight on a side.
    /// </summary>
    public IReadOnlyList<Player> Participants => this.GetAllJoinedPlayers();

    /// <summary>
    /// Loads the siege data of the server (creating it, if there is none yet) and creates the context.
    /// </summary>
    /// <param name="server">The game context of the server.</param>
    /// <param name="configuration">The castle siege configuration.</param>
    /// <returns>The context.</returns>
    public static async ValueTask<CastleSiegeContext> LoadAsync(IGameContext server, CastleSiegeConfiguration configuration)
    {
        var persistence = server.PersistenceContextProvider.CreateNewTypedContext(typeof(CastleSiegeData), false, server.Configuration);
        var data = (await persistence.GetAsync<CastleSiegeData>().ConfigureAwait(false)).FirstOrDefault();
        if (data is null)
        {
            data = persistence.CreateNew<CastleSiegeData>();
            await persistence.SaveChangesAsync().ConfigureAwait(false);
        }

        var context = new CastleSiegeContext(server, configuration, data, persistence);
        context.NpcController.Initialize();
        return context;
    }

    /// <summary>
    /// Gets the lock which guards the assignment of siege machine operators.
    /// </summary>
    /// <returns>The lock.</returns>
    public SemaphoreSlim GetMachineLock() => this.machineLock;

    /// <summary>
    /// Gets the weekly schedule of the states, in the server's time zone.
    /// </summary>
    /// <returns>The schedule.</returns>
    public CastleSiegeSchedule GetSchedule() => new(this.Configuration.StateSchedule ?? [], this.Server.ServerTimeZone);

    /// <summary>
    /// Creates a persistence context for the guild registrations of the siege.
    /// </summary>
    /// <returns>The context.</returns>
    public IContext CreateRegistrationContext()
        => this.Server.PersistenceContextProvider.CreateNewTypedContext(typeof(CastleSiegeGuildRegistration), false, this.Server.Configuration);

    /// <summary>
    /// Gets the players on the siege map.
    /// </summary>
    /// <returns>The players.</returns>
    public IReadOnlyList<Player> GetPlayers() => this.map?.Objects.OfType<Player>().ToList() ?? [];

    /// <summary>
    /// Gets the players on the siege map who fight on a side.
    /// </summary>
    /// <returns>The players.</returns>
    public IReadOnlyList<Player> GetAllJoinedPlayers() =>
        this.GetPlayers().Where(player => this.GetPlayerJoinSide(player) is not (CastleSiegeJoinSide.None or CastleSiegeJoinSide.Unset)).ToList();

    /// <summary>
    /// Gets the taking part guild of the runtime guild id.
    /// </summary>
    /// <param name="guildId">The runtime guild id.</param>
    /// <returns>The guild entry; <c>null</c> if the guild takes no part.</returns>
    public CastleSiegeGuildEntry? GetParticipant(uint guildId) => this.FinalGuildList.GetValueOrDefault(guildId);

    /// <summary>
    /// Gets the entry of the guild which owns the castle.
    /// </summary>
    /// <returns>The entry; <c>null</c> if the castle has no owner among the taking part guilds.</returns>
    public CastleSiegeGuildEntry? GetOwnerGuildEntry() =>
        this.SiegeData.OwnerGuildId is { } ownerId ? this.FinalGuildList.Values.FirstOrDefault(entry => entry.PersistentGuildId == ownerId) : null;

    /// <summary>
    /// Gets the side of the player's guild, wherever the player is.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The side; <see cref="CastleSiegeJoinSide.None"/> if the player's guild takes no part.</returns>
    public CastleSiegeJoinSide GetRuntimeJoinSide(Player player) =>
        player.GuildStatus is { } status && this.GetParticipant(status.GuildId) is { } entry ? entry.Side : CastleSiegeJoinSide.None;

    /// <summary>
    /// Gets the side on which the player fights: the side of the player's guild, while the player is on the siege map.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The side; <see cref="CastleSiegeJoinSide.None"/> if the player is not on the siege map or the guild takes no part.</returns>
    public CastleSiegeJoinSide GetPlayerJoinSide(Player player) =>
        this.Configuration.CastleSiegeMapDefinition is { } siegeMap && player.CurrentMap?.Definition.Number == siegeMap.Number
            ? this.GetRuntimeJoinSide(player)
            : CastleSiegeJoinSide.None;

    /// <summary>
    /// Runs the action for each player on the siege map; a failing player doesn't stop the others.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <returns>The task.</returns>
    public async ValueTask BroadcastAsync(Func<Player, Task> action)
    {
        foreach (var player in this.GetPlayers())
        {
            try
            {
                await action(player).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                player.Logger.LogError(ex, "Castle siege broadcast to {Player} failed.", player.Name);
            }
        }
    }

    /// <summary>
    /// Writes the health of the spawned defense structures into their persisted states and saves the siege data.
    /// </summary>
    /// <returns>The task.</returns>
    public async ValueTask SaveNpcStatesAsync()
    {
        this.NpcController.StoreStates();
        await this.SaveAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Saves the siege data.
    /// </summary>
    /// <returns>The task.</returns>
    public async ValueTask SaveAsync()
    {
        if (this.persistenceContext is { } persistence)
        {
            await persistence.SaveChangesAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Starts a siege now, outside of the schedule; it lasts as long as the next scheduled siege, or two hours without one.
    /// </summary>
    /// <param name="utcNow">The current time.</param>
    /// <returns>The task.</returns>
    public async ValueTask ForceStartAsync(DateTime utcNow)
    {
        var scheduled = this.GetSchedule().FindPeriod(CastleSiegeState.Siege, utcNow);
        var end = utcNow + (scheduled is null ? TimeSpan.FromHours(2) : scheduled.EndUtc - scheduled.StartUtc);
        this.forcedSiegeEndUtc = end;
        await this.ChangeStateAsync(CastleSiegeState.Siege, end).ConfigureAwait(false);
    }

    /// <summary>
    /// Brings the siege up to date: follows the schedule and, while the siege runs, tracks the participants and the crown.
    /// </summary>
    /// <param name="utcNow">The current time.</param>
    /// <returns>The task.</returns>
    public async ValueTask UpdateAsync(DateTime utcNow)
    {
        if (!this.Configuration.Enabled)
        {
            return;
        }

        if (this.map is null && this.Configuration.CastleSiegeMapDefinition is { } mapDefinition)
        {
            this.map = await this.Server.GetMapAsync((ushort)mapDefinition.Number).ConfigureAwait(false);
            await this.NpcController.SpawnAllAsync().ConfigureAwait(false);
        }

        if (this.forcedSiegeEndUtc is { } forcedEnd && forcedEnd > utcNow)
        {
            // a forced siege runs until its end, whatever the schedule says.
        }
        else if (this.GetSchedule().GetPeriodAt(utcNow) is { } period)
        {
            this.forcedSiegeEndUtc = null;
            if (period.State != this.CurrentState)
            {
                await this.ChangeStateAsync(period.State, period.EndUtc).ConfigureAwait(false);
            }
            else
            {
                this.StateEndTimeUtc = period.EndUtc;
            }
        }

        if (this.IsEventRunning)
        {
            await CastleSiegeParticipantTracker.TrackAsync(this, utcNow).ConfigureAwait(false);
            await CastleSiegeSwitchMechanics.SendSwitchInfoAsync(this).ConfigureAwait(false);
            await CastleSiegeMiniMap.BroadcastAsync(this).ConfigureAwait(false);
            await this.UpdateCrownHoldAsync(utcNow).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Changes the state: a siege which starts gets its guild list; a siege which ends hands out its rewards.
    /// Then the <see cref="ICastleSiegeStateChangedPlugIn"/>s are called.
    /// </summary>
    /// <param name="state">The new state.</param>
    /// <param name="endUtc">The time at which the new state ends.</param>
    /// <returns>The task.</returns>
    public async ValueTask ChangeStateAsync(CastleSiegeState state, DateTime endUtc)
    {
        CastleSiegeState previousState;
        var utcNow = this.Clock.GetUtcNow().UtcDateTime;
        await this.SynchronizationSemaphore.WaitAsync().ConfigureAwait(false);
        try
        {
            previousState = this.CurrentState;
            this.StateEndTimeUtc = endUtc;
            if (previousState == state)
            {
                return;
            }

            if (state == CastleSiegeState.Siege)
            {
                await this.PrepareGuildListAsync().ConfigureAwait(false);
                this.ParticipantTracking.Clear();
            }
            else if (previousState == CastleSiegeState.Siege)
            {
                // closes the open intervals of the participants, before the siege stops running.
                await CastleSiegeParticipantTracker.TrackAsync(this, utcNow).ConfigureAwait(false);
            }

            this.CurrentState = state;
        }
        finally
        {
            this.SynchronizationSemaphore.Release();
        }

        if (previousState == CastleSiegeState.Siege)
        {
            await CastleSiegeParticipantTracker.AwardRewardsAsync(this).ConfigureAwait(false);
            this.CrownUser = null;
            this.crownHolder = null;
            Array.Clear(this.SwitchUsers);
        }

        await this.SaveAsync().ConfigureAwait(false);
        if (this.Server.PlugInManager.GetPlugInPoint<ICastleSiegeStateChangedPlugIn>() is { } plugIn)
        {
            await plugIn.CastleSiegeStateChangedAsync(this.Server, this, previousState).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Creates a new persisted NPC state in the persistence context of the siege data.
    /// </summary>
    /// <returns>The state.</returns>
    internal CastleSiegeNpcState CreateNpcState() => this.persistenceContext?.CreateNew<CastleSiegeNpcState>() ?? new CastleSiegeNpcState();

    private async ValueTask PrepareGuildListAsync()
    {
        this.FinalGuildList.Clear();
        if (this.Server is not IGameServerContext serverContext)
        {
            return;
        }

        var guilds = this.SiegeData.Guilds?.Select(guild => (guild.GuildId, guild.GuildName, guild.Side, guild.IsAllianceMaster)).ToList() ?? [];
        if (this.SiegeData.OwnerGuildId is { } ownerId && guilds.All(guild => guild.GuildId != ownerId))
        {
            var ownerName = await serverContext.GuildServer.GetPersistentGuildNameAsync(ownerId).ConfigureAwait(false);
            guilds.Add((ownerId, ownerName ?? string.Empty, CastleSiegeJoinSide.Defense, true));
        }

        // The registered guilds with the most marks (the earlier registration first) attack, each on side 5, which has no name.
        using (var persistence = this.CreateRegistrationContext())
        {
            var registrations = await persistence.GetAsync<CastleSiegeGuildRegistration>().ConfigureAwait(false);
            guilds.AddRange(registrations.Where(r => guilds.All(guild => guild.GuildId != r.GuildId))
                .OrderByDescending(r => r.Marks).ThenBy(r => r.RegistrationOrder).Take(this.Configuration.MaxAttackingGuilds)
                .Select(r => (r.GuildId, r.GuildName, AttackSide, true)));
        }

        foreach (var guild in guilds)
        {
            var runtimeId = await serverContext.GuildServer.GetGuildIdAsync(guild.GuildId).ConfigureAwait(false);
            if (runtimeId == 0)
            {
                continue;
            }

            this.FinalGuildList[runtimeId] = new CastleSiegeGuildEntry
            {
                GuildId = runtimeId,
                PersistentGuildId = guild.GuildId,
                GuildName = guild.GuildName,
                Side = guild.Side,
                IsAllianceMaster = guild.IsAllianceMaster,
            };
        }
    }

    /// <summary>
    /// A player of an attacking side who holds the crown for the configured time takes the castle for the master
    /// guild of the alliance: that side becomes the defense, the former defense takes the side of the attackers.
    /// </summary>
    private async ValueTask UpdateCrownHoldAsync(DateTime utcNow)
    {
        var holder = this.CrownUser;
        if (holder != this.crownHolder)
        {
            this.crownHolder = holder;
            this.crownHoldStartUtc = utcNow;
            return;
        }

        if (holder is null || utcNow - this.crownHoldStartUtc < TimeSpan.FromSeconds(this.Configuration.CrownHoldTimeSeconds))
        {
            return;
        }

        var side = this.GetRuntimeJoinSide(holder);
        if (side is CastleSiegeJoinSide.None or CastleSiegeJoinSide.Defense or CastleSiegeJoinSide.Spectator or CastleSiegeJoinSide.Unset)
        {
            return;
        }

        var sideGuilds = this.FinalGuildList.Values.Where(entry => entry.Side == side).ToList();
        var newOwner = sideGuilds.FirstOrDefault(entry => entry.IsAllianceMaster) ?? this.GetParticipant(holder.GuildStatus!.GuildId);
        if (newOwner is null)
        {
            return;
        }

        foreach (var entry in this.FinalGuildList.Values.Where(entry => entry.Side == CastleSiegeJoinSide.Defense))
        {
            entry.Side = side;
        }

        foreach (var entry in sideGuilds)
        {
            entry.Side = CastleSiegeJoinSide.Defense;
        }

        this.SiegeData.OwnerGuildId = newOwner.PersistentGuildId;
        this.SiegeData.IsOccupied = true;
        this.CrownUser = null;
        this.crownHolder = null;
        await this.SaveAsync().ConfigureAwait(false);
    }
}
