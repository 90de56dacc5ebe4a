/*
 * Cancels guild creation, guild join requests and alliance join requests that break the limits in
 * GuildLimitsConfiguration. Each hook either sets Cancel on the shared CancelEventArgs and tells
 * the player why, or returns without touching it. Member counts come from the guild server's
 * member list, so both member checks are skipped when the game context has no guild server.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Views.Guild;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

/// <summary>
/// Enforces the level needed to create a guild, the guild member cap and
/// the minimum member count of guilds joining an alliance.
/// </summary>
[PlugIn]
[Display(Name = "Guild limits", Description = "The level needed to create a guild and the most members of a guild.")]
[Guid("5B8E2C41-9D37-4F6A-A2E8-61C4D07B93F5")]
public sealed class GuildLimitsPlugIn :
    IGuildCreatingPlugIn,
    IGuildJoinRequestingPlugIn,
    IGuildRelationshipChangingPlugIn,
    ISupportCustomConfiguration<GuildLimitsConfiguration>,
    ISupportDefaultCustomConfiguration
{
    public GuildLimitsConfiguration? Configuration { get; set; }

    /// <summary>
    /// Lets other code read the create level in force. The first active guild-creating instance of
    /// this plugin supplies it, else the default of 150 applies, and negative values become 0.
    /// </summary>
    public static int GetMinimumCreateLevel(IGameContext gameContext)
    {
        GuildLimitsConfiguration? c = gameContext.PlugInManager.GetActivePlugInsOf<IGuildCreatingPlugIn>()
            .OfType<GuildLimitsPlugIn>()
            .FirstOrDefault()?.Configuration;
        return Math.Max(0, (c ?? new GuildLimitsConfiguration()).MinimumCreateLevel);
    }

    public object CreateDefaultConfig() => new GuildLimitsConfiguration();

    public async ValueTask GuildCreatingAsync(Player creator, CancelEventArgs eventArgs)
    {
        GuildLimitsConfiguration? c = Configuration;
        // Without a configuration, or with a level of 0 or less, the check is off; unlike the
        // member cap, no default is used here.
        if (c is null || c.MinimumCreateLevel <= 0) return;
        // A creator without attributes is let through, and the bound is inclusive: with a minimum
        // of 150, a level 150 player may create.
        if (creator.Attributes is not { } attributes || attributes[Stats.Level] >= c.MinimumCreateLevel) return;

        eventArgs.Cancel = true;
        await creator.ShowBlueMessageAsync($"A guild can be created from level {c.MinimumCreateLevel}. / Cần cấp {c.MinimumCreateLevel} để lập bang hội.").ConfigureAwait(false);
    }

    public async ValueTask GuildJoinRequestingAsync(Player requester, Player guildMaster, CancelEventArgs eventArgs)
    {
        if (guildMaster.GuildStatus is not { } guildStatus) return;
        if ((guildMaster.GameContext as IGameServerContext)?.GuildServer is not { } guildServer) return;
        // A missing configuration falls back to the default cap of 80, and a cap of 0 or less
        // turns the check off.
        int maximumMembers = GetMaximumMembers(guildMaster);
        if (maximumMembers <= 0) return;

        var members = await guildServer.GetGuildListAsync(guildStatus.GuildId).ConfigureAwait(false);
        // The count is taken before the requester joins, so with a cap of 80 a guild of 79 still
        // accepts and a guild of 80 is full.
        if (members.Count < maximumMembers) return;

        eventArgs.Cancel = true;
        await requester.InvokeViewPlugInAsync<IGuildJoinResponsePlugIn>(p => p.ShowGuildJoinResponseAsync(GuildRequestAnswerResult.GuildFull)).ConfigureAwait(false);
    }

    public async ValueTask GuildRelationshipChangingAsync(Player requester, Player targetGuildMaster, GuildRelationshipType relationshipType, GuildRelationshipRequestType requestType, CancelEventArgs eventArgs)
    {
        int minimum = Configuration?.MinimumAllianceGuildMembers ?? 0;
        if (minimum <= 0 || relationshipType != GuildRelationshipType.Alliance || requestType != GuildRelationshipRequestType.Join) return;
        if ((requester.GameContext as IGameServerContext)?.GuildServer is not { } guildServer) return;

        // The requester's guild is checked before the target's. A player without a guild counts as
        // too small, and the loop stops at the first failure so the message appears once.
        foreach (uint? guildId in new[] { requester.GuildStatus?.GuildId, targetGuildMaster.GuildStatus?.GuildId })
        {
            bool tooSmall = guildId is not { } id
                || (await guildServer.GetGuildListAsync(id).ConfigureAwait(false)).Count < minimum;
            if (tooSmall)
            {
                eventArgs.Cancel = true;
                await requester.ShowBlueMessageAsync($"Each guild of an alliance needs at least {minimum} members. / Mỗi bang hội trong liên minh cần ít nhất {minimum} thành viên.").ConfigureAwait(false);
                return;
            }
        }
    }

    internal int GetMaximumMembers(Player guildMaster) => Math.Max(0, (Configuration ?? new GuildLimitsConfiguration()).MaximumMembers);
}
