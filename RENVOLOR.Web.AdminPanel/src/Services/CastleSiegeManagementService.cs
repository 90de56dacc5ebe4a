/*
 * Each operation first resolves a server id to the castle siege context of that server's running
 * game context; a missing server or a disabled siege ends it with an error. GetSnapshotAsync
 * combines the in-memory siege data with the persisted guild registrations, the owner's guild name
 * and the start of the current schedule period. Every change goes through ChangeAsync, which runs
 * it while holding the context's AdministrativeGate, so two administrative changes to one siege
 * never interleave. The changes that edit SiegeData persist it with SaveAsync before they report
 * success.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>The state of the castle siege of a game server, as the panel shows it.</summary>
public sealed record CastleSiegeAdministrationSnapshot(
    CastleSiegeState State,
    DateTime? StateStartTimeUtc,
    DateTime StateEndTimeUtc,
    bool IsOccupied,
    Guid? OwnerGuildId,
    string? OwnerGuildName,
    byte ChaosTax,
    byte StoreTax,
    int HuntTax,
    long TributeMoney,
    IReadOnlyList<CastleSiegeRegistrationSnapshot> Registrations,
    IReadOnlyList<CastleSiegeNpcSnapshot> Npcs);

/// <summary>A persisted defense structure of the castle siege.</summary>
public sealed record CastleSiegeNpcSnapshot(short MonsterNumber, byte InstanceId, int CurrentHp, byte DefenseLevel, byte RegenLevel, byte LifeLevel);

/// <summary>The snapshot of a castle siege, or why there is none.</summary>
public sealed record CastleSiegeManagementSnapshotResult(CastleSiegeAdministrationSnapshot? Snapshot, CastleSiegeAdministrationError Error);

/// <summary>
/// Reads and changes the castle siege of the game servers of this host: the running <see cref="CastleSiegeContext"/>
/// of the server's game context and the guild registrations of the siege.
/// </summary>
public sealed class CastleSiegeManagementService
{
    /// <summary>
    /// Read by both Resolve and AvailableGameServers, so a server appears in the list exactly when
    /// Resolve can find its game context.
    /// </summary>
    private readonly IServerProvider _serverProvider;

    /// <summary>Initializes a new instance of the <see cref="CastleSiegeManagementService"/> class.</summary>
    public CastleSiegeManagementService(IServerProvider serverProvider)
    {
        _serverProvider = serverProvider;
    }

    /// <summary>Gets the game servers whose game context this host runs.</summary>
    public IReadOnlyList<IGameServer> AvailableGameServers =>
        _serverProvider.Servers.OfType<IGameServer>().Where(server => server is IGameServerContextProvider).ToList();

    /// <summary>Gets the state, owner, taxes, registrations and defense structures of the server's siege.</summary>
    public async ValueTask<CastleSiegeManagementSnapshotResult> GetSnapshotAsync(int serverId)
    {
        // Reading takes no AdministrativeGate, so a snapshot can be built while a change is
        // running and may mix values from before and after it.
        var (context, error) = Resolve(serverId);
        if (context is null)
        {
            return new CastleSiegeManagementSnapshotResult(null, error);
        }

        var data = context.SiegeData;
        var registrations = await GetRegistrationsAsync(context).ConfigureAwait(false);
        string? ownerName = null;
        // The owner's name is only looked up when the server is an IGameServerContext; otherwise
        // it stays null even when an owner id is set.
        if (data.OwnerGuildId is { } ownerId && context.Server is IGameServerContext serverContext)
        {
            ownerName = await serverContext.GuildServer.GetPersistentGuildNameAsync(ownerId).ConfigureAwait(false);
        }

        // The start time is only shown when the schedule's period at this moment has the current
        // state. After a forced siege, for example, the current state is Siege while the schedule
        // may still be in another period, so the start is null.
        var period = context.GetSchedule().GetPeriodAt(context.Clock.GetUtcNow().UtcDateTime);
        // A null NpcStates list yields an empty list of defense structures instead of failing.
        var snapshot = new CastleSiegeAdministrationSnapshot(
            context.CurrentState,
            period?.State == context.CurrentState ? period.StartUtc : null,
            context.StateEndTimeUtc,
            data.IsOccupied,
            data.OwnerGuildId,
            ownerName,
            data.TaxChaos,
            data.TaxStore,
            data.TaxHunt,
            data.TributeMoney,
            registrations,
            (data.NpcStates ?? []).Select(npc => new CastleSiegeNpcSnapshot(npc.MonsterNumber, npc.InstanceId, npc.CurrentHp, npc.DefenseLevel, npc.RegenLevel, npc.LifeLevel)).ToList());
        return new CastleSiegeManagementSnapshotResult(snapshot, CastleSiegeAdministrationError.None);
    }

    /// <summary>
    /// Forces the state: a siege starts now, outside of the schedule; the state which the schedule gives now ends a forced siege.
    /// Other states would be undone by the schedule at once and are refused.
    /// </summary>
    public ValueTask<CastleSiegeAdministrationResult> ForceStateAsync(int serverId, CastleSiegeState state) =>
        ChangeAsync(serverId, async context =>
        {
            // The context's own clock is used, so the check below sees the same time as the
            // schedule does.
            var utcNow = context.Clock.GetUtcNow().UtcDateTime;
            if (state == CastleSiegeState.Siege)
            {
                // A siege is started at this moment, whatever the schedule says.
                await context.ForceStartAsync(utcNow).ConfigureAwait(false);
                return CastleSiegeAdministrationResult.Succeeded;
            }

            // Any other state is only accepted when the schedule is in it right now; with no
            // period at this moment, or a period of another state, the request is refused with
            // InvalidState.
            if (context.GetSchedule().GetPeriodAt(utcNow) is not { } period || period.State != state)
            {
                return CastleSiegeAdministrationResult.Failed(CastleSiegeAdministrationError.InvalidState);
            }

            // The forced state ends when the schedule's period ends, so the schedule takes over
            // again from there.
            await context.ChangeStateAsync(state, period.EndUtc).ConfigureAwait(false);
            return CastleSiegeAdministrationResult.Succeeded;
        });

    /// <summary>Makes the guild of the name the owner of the castle.</summary>
    public ValueTask<CastleSiegeAdministrationResult> SetOwnerAsync(int serverId, string guildName) =>
        ChangeAsync(serverId, async context =>
        {
            // The owner cannot be changed while the siege event is running.
            if (context.IsEventRunning)
            {
                return CastleSiegeAdministrationResult.Failed(CastleSiegeAdministrationError.InvalidState);
            }

            // The guild context lives only for this lookup and is disposed when the lambda
            // returns.
            using var guildContext = context.Server.PersistenceContextProvider.CreateNewGuildContext();
            if (await guildContext.GetPersistentGuildIdByNameAsync(guildName).ConfigureAwait(false) is not { } guildId)
            {
                return CastleSiegeAdministrationResult.Failed(CastleSiegeAdministrationError.GuildNotFound);
            }

            // The castle is also marked as occupied; the taxes and the tribute money are left as
            // they are.
            context.SiegeData.OwnerGuildId = guildId;
            context.SiegeData.IsOccupied = true;
            await context.SaveAsync().ConfigureAwait(false);
            return CastleSiegeAdministrationResult.Succeeded;
        });

    /// <summary>Starts a new registration cycle: every guild registration of the siege is removed.</summary>
    public ValueTask<CastleSiegeAdministrationResult> ResetCycleAsync(int serverId) =>
        ChangeAsync(serverId, async context =>
        {
            if (context.IsEventRunning)
            {
                return CastleSiegeAdministrationResult.Failed(CastleSiegeAdministrationError.InvalidState);
            }

            // The predicate matches every registration, so all of them are removed.
            await RemoveRegistrationsAsync(context, _ => true).ConfigureAwait(false);
            return CastleSiegeAdministrationResult.Succeeded;
        });

    /// <summary>Sets the chaos machine, store and hunt zone taxes of the castle.</summary>
    public ValueTask<CastleSiegeAdministrationResult> SetTaxesAsync(int serverId, byte chaosTax, byte storeTax, int huntTax) =>
        ChangeAsync(serverId, async context =>
        {
            // The hunt tax must lie between 0 and MaximumHuntTax; the chaos and store taxes are
            // bytes and get no further check.
            if (huntTax is < 0 or > CastleSiegeTaxProvider.MaximumHuntTax)
            {
                return CastleSiegeAdministrationResult.Failed(CastleSiegeAdministrationError.InvalidValue);
            }

            context.SiegeData.TaxChaos = chaosTax;
            context.SiegeData.TaxStore = storeTax;
            context.SiegeData.TaxHunt = huntTax;
            await context.SaveAsync().ConfigureAwait(false);
            return CastleSiegeAdministrationResult.Succeeded;
        });

    /// <summary>Empties the tribute money of the castle.</summary>
    public ValueTask<CastleSiegeAdministrationResult> ClearTributeAsync(int serverId) =>
        ChangeAsync(serverId, async context =>
        {
            // Unlike the owner and registration changes, this one has no IsEventRunning check, so
            // it also runs during a siege.
            context.SiegeData.TributeMoney = 0;
            await context.SaveAsync().ConfigureAwait(false);
            return CastleSiegeAdministrationResult.Succeeded;
        });

    /// <summary>Removes the registration of the guild.</summary>
    public ValueTask<CastleSiegeAdministrationResult> RemoveRegistrationAsync(int serverId, Guid guildId) =>
        ChangeAsync(serverId, async context =>
            await RemoveRegistrationsAsync(context, registration => registration.GuildId == guildId).ConfigureAwait(false) > 0
                ? CastleSiegeAdministrationResult.Succeeded
                : CastleSiegeAdministrationResult.Failed(CastleSiegeAdministrationError.GuildNotFound));

    /// <summary>
    /// The registrations are ordered by RegistrationOrder; when there are none, the method returns
    /// before opening a guild context.
    /// </summary>
    private static async ValueTask<IReadOnlyList<CastleSiegeRegistrationSnapshot>> GetRegistrationsAsync(CastleSiegeContext context)
    {
        using var persistence = context.CreateRegistrationContext();
        var registrations = (await persistence.GetAsync<CastleSiegeGuildRegistration>().ConfigureAwait(false))
            .OrderBy(registration => registration.RegistrationOrder).ToList();
        if (registrations.Count == 0)
        {
            return [];
        }

        using var guildContext = context.Server.PersistenceContextProvider.CreateNewGuildContext();
        // All guild names are fetched in one batch. A registration whose guild id is missing from
        // the result keeps its stored GuildName, and the last argument of its snapshot is true.
        var existing = await guildContext.GetPersistentGuildNamesAsync(registrations.Select(r => r.GuildId).ToList()).ConfigureAwait(false);
        return registrations
            .Select(r => new CastleSiegeRegistrationSnapshot(r.GuildId, existing.GetValueOrDefault(r.GuildId, r.GuildName), r.Marks, r.RegistrationOrder, !existing.ContainsKey(r.GuildId)))
            .ToList();
    }

    /// <summary>
    /// Deletes every registration the predicate matches and saves only when something was removed.
    /// The returned count lets RemoveRegistrationAsync report GuildNotFound when it is 0.
    /// </summary>
    private static async ValueTask<int> RemoveRegistrationsAsync(CastleSiegeContext context, Func<CastleSiegeGuildRegistration, bool> predicate)
    {
        using var persistence = context.CreateRegistrationContext();
        var removed = (await persistence.GetAsync<CastleSiegeGuildRegistration>().ConfigureAwait(false)).Where(predicate).ToList();
        foreach (var registration in removed)
        {
            await persistence.DeleteAsync(registration).ConfigureAwait(false);
        }

        if (removed.Count > 0)
        {
            await persistence.SaveChangesAsync().ConfigureAwait(false);
        }

        return removed.Count;
    }

    private (CastleSiegeContext? Context, CastleSiegeAdministrationError Error) Resolve(int serverId)
    {
        // The first IGameServer with the id is taken; if there is none, or it does not provide a
        // game context, the result is ServerNotFound.
        if (_serverProvider.Servers.OfType<IGameServer>().FirstOrDefault(server => server.Id == serverId) is not IGameServerContextProvider provider)
        {
            return (null, CastleSiegeAdministrationError.ServerNotFound);
        }

        // The pattern matches only a non-null context whose configuration is enabled; a missing
        // context and a disabled siege both give Disabled.
        return provider.Context.GetCastleSiegeContext() is { Configuration.Enabled: true } context
            ? (context, CastleSiegeAdministrationError.None)
            : (null, CastleSiegeAdministrationError.Disabled);
    }

    private async ValueTask<CastleSiegeAdministrationResult> ChangeAsync(int serverId, Func<CastleSiegeContext, ValueTask<CastleSiegeAdministrationResult>> change)
    {
        var (context, error) = Resolve(serverId);
        if (context is null)
        {
            return CastleSiegeAdministrationResult.Failed(error);
        }

        // The gate is awaited before the change runs. Releasing it in finally means a change that
        // throws does not leave the siege blocked for later changes.
        await context.AdministrativeGate.WaitAsync().ConfigureAwait(false);
        try
        {
            return await change(context).ConfigureAwait(false);
        }
        finally
        {
            context.AdministrativeGate.Release();
        }
    }
}
