using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.GameLogic.CastleSiege.Actions;

/// <summary>
/// The registration of a guild for the siege at the registration guardsman, and the marks (Sign of Lord items) which
/// its members hand in there. The answers are blue message lines starting "siege registration:".
/// </summary>
public static class CastleSiegeRegistrationAction
{
    /// <summary>
    /// Registers the guild of the player, a guild master whose level and guild size meet the configuration's minimums,
    /// of a guild which doesn't hold the castle, while the siege isn't running.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The task.</returns>
    public static async ValueTask RegisterAsync(Player player)
    {
        if (await GetGuildAsync(player).ConfigureAwait(false) is not { } guild)
        {
            return;
        }

        var (context, guildId, serverContext) = guild;
        var configuration = context.Configuration;
        var members = await serverContext.GuildServer.GetGuildListAsync(player.GuildStatus!.GuildId).ConfigureAwait(false);
        string? refusal = player.GuildStatus.Position != RENVOLOR.Interfaces.GuildPosition.GuildMaster ? "only a guild master registers the guild"
            : player.Level < configuration.RegisterMinLevel ? $"level {configuration.RegisterMinLevel} needed"
            : members.Count < configuration.RegisterMinMembers ? $"{configuration.RegisterMinMembers} guild members needed"
            : context.SiegeData.OwnerGuildId == guildId ? "the guild holds the castle"
            : null;
        using var persistence = context.CreateRegistrationContext();
        var registrations = (await persistence.GetAsync<CastleSiegeGuildRegistration>().ConfigureAwait(false)).ToList();
        refusal ??= registrations.Any(r => r.GuildId == guildId) ? "the guild is registered already" : null;
        if (refusal is not null)
        {
            await player.ShowBlueMessageAsync("siege registration: refused, " + refusal).ConfigureAwait(false);
            return;
        }

        var registration = persistence.CreateNew<CastleSiegeGuildRegistration>();
        registration.GuildId = guildId;
        registration.GuildName = await serverContext.GuildServer.GetPersistentGuildNameAsync(guildId).ConfigureAwait(false) ?? string.Empty;
        registration.RegistrationOrder = registrations.Select(r => r.RegistrationOrder).DefaultIfEmpty().Max() + 1;
        await persistence.SaveChangesAsync().ConfigureAwait(false);
        await player.ShowBlueMessageAsync($"siege registration: {registration.GuildName} registered as number {registration.RegistrationOrder}").ConfigureAwait(false);
    }

    /// <summary>
    /// Hands in the Sign of Lord item (the configured definition and level) of the inventory slot as marks of the
    /// player's registered guild, while the siege isn't running; a stack counts its pieces.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="slot">The inventory slot.</param>
    /// <returns>The task.</returns>
    public static async ValueTask HandInMarkAsync(Player player, byte slot)
    {
        if (await GetGuildAsync(player).ConfigureAwait(false) is not { } guild)
        {
            return;
        }

        var (context, guildId, _) = guild;
        var sign = context.Configuration.SignOfLordItemDefinition;
        if (player.Inventory?.GetItem(slot) is not { Definition: { } definition } item || (definition.Group, definition.Number) != (sign?.Group, sign?.Number) || item.Level != context.Configuration.SignOfLordItemLevel)
        {
            await player.ShowBlueMessageAsync("siege registration: refused, no Sign of Lord in that slot").ConfigureAwait(false);
            return;
        }

        using var persistence = context.CreateRegistrationContext();
        if ((await persistence.GetAsync<CastleSiegeGuildRegistration>().ConfigureAwait(false)).FirstOrDefault(r => r.GuildId == guildId) is not { } registration)
        {
            await player.ShowBlueMessageAsync("siege registration: refused, the guild isn't registered").ConfigureAwait(false);
            return;
        }

        registration.Marks += item.IsStackable() ? (int)item.Durability : 1;
        await player.DestroyInventoryItemAsync(item).ConfigureAwait(false);
        await persistence.SaveChangesAsync().ConfigureAwait(false);
        await player.ShowBlueMessageAsync($"siege registration: {registration.GuildName} has {registration.Marks} marks").ConfigureAwait(false);
    }

    /// <summary>
    /// Gets the siege and the persistent id of the player's guild, when the player talks to the registration guardsman
    /// and the siege isn't running; else tells the player why not.
    /// </summary>
    private static async ValueTask<(CastleSiegeContext Context, Guid GuildId, IGameServerContext ServerContext)?> GetGuildAsync(Player player)
    {
        if (player.OpenedNpc is not { } npc
            || !player.GameContext.PlugInManager.GetActivePlugInsOf<IPlayerTalkToNpcPlugIn>().OfType<CastleSiegeRegistrationGuardsmanTalkPlugIn>().Any(plugIn => plugIn.IsConfiguredNpc(npc))
            || player.GetCastleSiegeContext() is not { Configuration.Enabled: true } context
            || context.Server is not IGameServerContext serverContext)
        {
            return null;
        }

        var guildId = player.GuildStatus is { } status ? await serverContext.GuildServer.GetPersistentGuildIdAsync(status.GuildId).ConfigureAwait(false) : null;
        var refusal = context.IsEventRunning ? "the siege is running" : guildId is null ? "not in a guild" : null;
        if (refusal is not null)
        {
            await player.ShowBlueMessageAsync("siege registration: refused, " + refusal).ConfigureAwait(false);
            return null;
        }

        return (context, guildId!.Value, serverContext);
    }
}
