/*
 * Shows a player blue messages about their active VIP membership. A message appears when a new
 * operation or end time is first seen, and another appears once less than a day remains. Each call
 * reads the active receipt through a VipWallet and compares it with per-player state, so the same
 * message is not repeated. Any exception is logged as a warning and not rethrown to the caller.
 */
using System.Runtime.CompilerServices;
using RENVOLOR.Interfaces;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.Vip
{
    public sealed class VipNotices(TimeProvider? clock = null, Func<TimeZoneInfo>? resolveTimeZone = null)
    {
        private readonly TimeProvider _clock = clock ?? TimeProvider.System;
        private readonly Func<TimeZoneInfo> _resolveTimeZone = resolveTimeZone ?? HostSettings.CurrentTimeZone;
        /// <summary>
        /// Keyed weakly by player, so the remembered notice state can be released once the Player
        /// object is collected.
        /// </summary>
        private readonly ConditionalWeakTable<Player, NoticeState> _states = [];

        public async ValueTask ShowOwnedAsync(Player player, VipConfiguration configuration, VipStateStore store)
        {
            var account = player.Account;
            // Skips players with no account, players not in the world, and players whose
            // persistence context VipWallet reports as holding unconfirmed changes.
            if (account is null || player.PlayerState.CurrentState != PlayerState.EnteredWorld || VipWallet.HasUnconfirmed(player.PersistenceContext))
                return;

            try
            {
                var now = _clock.GetUtcNow().UtcDateTime;
                var wallet = new VipWallet(configuration, store, player.GameContext.Configuration, player.Logger);
                var receipt = await wallet.ReadActiveAsync(player.PersistenceContext, account, now).ConfigureAwait(false);
                if (receipt is null)
                {
                    // With no active membership, earlier state is forgotten so that a later
                    // membership is announced again.
                    _states.Remove(player);
                    return;
                }

                var state = _states.GetValue(player, static _ => new NoticeState());
                var intent = receipt.Intent;
                var until = intent.Membership.UntilUtc;
                var name = player.Culture.TwoLetterISOLanguageName == "vi" ? intent.NameVi : intent.NameEn;
                var date = TimeZoneInfo.ConvertTimeFromUtc(until, _resolveTimeZone()).ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);

                // A different operation or a changed end time counts as new. It is announced and
                // the expiry warning is armed again.
                if (state.OperationId != intent.OperationId || state.UntilUtc != until)
                {
                    await player.ShowLocalizedBlueMessageAsync("VipActiveNotice", name, date).ConfigureAwait(false);
                    state.OperationId = intent.OperationId;
                    state.UntilUtc = until;
                    state.Warned = false;
                }
                // Warns once per membership state when the end is at most 24 hours away. For
                // example, an end at 20:00 checked at 21:00 the day before leaves 23 hours, so the
                // warning is shown.
                if (!state.Warned && until - now <= TimeSpan.FromDays(1))
                {
                    await player.ShowLocalizedBlueMessageAsync("VipExpiringNotice", name, date).ConfigureAwait(false);
                    state.Warned = true;
                }
            }
            catch (Exception ex)
            {
                player.Logger.LogWarning(ex, "VIP notice could not be shown; the account payment result is unchanged.");
            }
        }

        private sealed class NoticeState
        {
            public Guid OperationId { get; set; }
            public DateTime UntilUtc { get; set; }
            public bool Warned { get; set; }
        }
    }
}
