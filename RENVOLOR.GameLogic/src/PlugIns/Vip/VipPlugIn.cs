/*
 * Plug-in that refreshes VIP players when they enter the world and, from the periodic task, at
 * most about once a minute, provided a configuration is set. Each check runs exclusively against
 * the player's persistence. It re-applies account attribute grants, sends the auto-play policy and
 * shows VIP notices. The plug-in also builds VipGameActions from its configuration and a host
 * state store. Both paths share one VipNotices instance, so announcement state carries across
 * them.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.PlugIns.UltimateAutoPlay;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.Vip
{
    [Guid("B5EE9346-9ED8-4CC0-8CA2-2D0E27CA2081")]
    [PlugIn]
    [Display(Name = nameof(PlugInResources.VipPlugIn_Name), Description = nameof(PlugInResources.VipPlugIn_Description), ResourceType = typeof(PlugInResources))]
    public sealed class VipPlugIn : IPlayerStateChangedPlugIn, IPeriodicTaskPlugIn, ISupportCustomConfiguration<VipConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
    {
        private readonly VipNotices _notices = new();
        /// <summary>
        /// Ticks of the next allowed periodic run. A value of 0 lets the next task call run at
        /// once.
        /// </summary>
        private long _nextTickUtc;
        public VipConfiguration? Configuration { get; set; }

        /// <summary>
        /// Null when no active VipPlugIn is registered.
        /// </summary>
        public static VipPlugIn? Get(IGameContext context)
            => context.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<VipPlugIn>().FirstOrDefault();

        public object? CreateDefaultConfig() => new VipConfiguration();
        public VipGameActions CreateActions()
            => new(Configuration ?? new VipConfiguration(), VipStateStore.OpenHost(), null, _notices);

        public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
        {
            if (Configuration is not null && currentState == PlayerState.EnteredWorld
                && player.Attributes?[Stats.IsVip] > 0) await CheckAsync(player).ConfigureAwait(false);
        }

        public async ValueTask ExecuteTaskAsync(GameContext gameContext)
        {
            var now = DateTime.UtcNow;
            // Throttle. A run at 12:00:30 sets the next run to 12:01:30, so calls in between
            // return early.
            if (Configuration is null || now.Ticks < Interlocked.Read(in _nextTickUtc))
                return;
            Interlocked.Exchange(ref _nextTickUtc, now.AddMinutes(1).Ticks);
            var players = await gameContext.GetPlayersAsync().ConfigureAwait(false);
            foreach (var player in players)
                if (player.Attributes?[Stats.IsVip] > 0)
                    await CheckAsync(player).ConfigureAwait(false);
        }

        /// <summary>
        /// Clearing the due time lets the next ExecuteTaskAsync scan players without waiting out
        /// the minute.
        /// </summary>
        public void ForceStart() => Interlocked.Exchange(ref _nextTickUtc, 0);

        private ValueTask CheckAsync(Player player)
            => player.RunPersistenceExclusiveAsync(async () =>
            {
                // The account, world state and wallet conditions are checked again here, inside
                // the exclusive section.
                if (player.Account is null || player.PlayerState.CurrentState != PlayerState.EnteredWorld || VipWallet.HasUnconfirmed(player.PersistenceContext))
                    return;
                player.RefreshAccountAttributeGrants();
                await UltimateAutoPlayPlugIn.SendPolicyAsync(player).ConfigureAwait(false);
                await _notices.ShowOwnedAsync(player, Configuration ?? new VipConfiguration(), VipStateStore.OpenHost()).ConfigureAwait(false);
            });
    }
}
