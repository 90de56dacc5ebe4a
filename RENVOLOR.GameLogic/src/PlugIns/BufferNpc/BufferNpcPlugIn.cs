/*
 * Handles talks to NPCs whose number is in the configured Buffer NPC list and ignores the rest. It
 * builds a lookup of magic effects by number, reads the player's level, resets and Zen, and lets
 * BufferNpcEngine.Evaluate decide. Denials become blue messages, in Vietnamese when the player's
 * culture language is "vi" and in English otherwise. Approvals take the fee, add one timed
 * MagicEffect per usable effect and refund the fee if none could be added. Once the NPC number
 * matches, every path counts as handled, so the NPC's normal dialog stays closed.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.PlugIns;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace RENVOLOR.GameLogic.PlugIns.BufferNpc
{
    /// <summary>
    /// Gives configured magic buffs when talking to a
    /// Buffer NPC, for characters under an admin-defined level. Disabled by default.
    /// </summary>
    [PlugInAttribute]
    [System.ComponentModel.DataAnnotations.Display(
        Name = "RENVOLOR Buffer NPC",
        Description = "Gives a configurable set of buffs to characters under an admin-configured level (OFF by default).")]
    [Guid("3E41F8B0-7D22-4C9E-A510-1B8A2C6D4E01")]
    public sealed class BufferNpcPlugIn : IPlayerTalkToNpcPlugIn, ISupportCustomConfiguration<BufferNpcConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
    {
        /// <summary>
        /// Yields null when the plug-in is not active in the plug-in manager.
        /// </summary>
        public static BufferNpcPlugIn Get(IGameContext gameContext)
            => gameContext.PlugInManager.GetActivePlugInsOf<IPlayerTalkToNpcPlugIn>().OfType<BufferNpcPlugIn>().FirstOrDefault();

        /// <summary>
        /// May be null. The fallback default has null NpcNumbers, so no NPC qualifies until an
        /// admin sets it.
        /// </summary>
        public BufferNpcConfiguration Configuration { get; set; }

        /// <summary>
        /// The defaults leave MaxLevel at 0 (the engine raises it to 1) and both lists null.
        /// </summary>
        public object CreateDefaultConfig() => new BufferNpcConfiguration();

        /// <inheritdoc />
        public async ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
        {
            // Another plug-in already consumed this talk, so it is left alone to avoid double
            // handling.
            if (eventArgs.HasBeenHandled)
                return;

            var handled = await this.TryHandleBuffRequestAsync(player, npc).ConfigureAwait(false);
            if (handled)
            {
                // Marks the talk consumed and closes the dialog, so the buff result replaces the
                // NPC's usual window.
                eventArgs.HasBeenHandled = true;
                eventArgs.LeavesDialogOpen = false;
            }
        }

        /// <summary>
        /// Applies configured buffs when the talked-to NPC is a configured Buffer NPC,
        /// the player meets the level cap, reset cap, and can pay the Zen fee.
        /// </summary>
        public async ValueTask<bool> TryHandleBuffRequestAsync(Player player, NonPlayerCharacter npc)
        {
            if (npc?.Definition == null || player.SelectedCharacter == null)
                return false;

            var config = this.Configuration ?? new BufferNpcConfiguration();
            // Talks to unrelated NPCs return false here and stay unhandled for other plug-ins,
            // even though Evaluate repeats this check.
            if (config.NpcNumbers == null || !config.NpcNumbers.Contains(npc.Definition.Number))
                return false;

            // Grouping first keeps the first definition for a duplicated Number, where a plain
            // ToDictionary would throw.
            var effectsByNumber = player.GameContext.Configuration.MagicEffects
                .GroupBy(e => e.Number)
                .ToDictionary(g => g.Key, g => g.First());

            // The Resets stat is a float and is truncated. Missing attributes count as 0 resets.
            var resets = (int)(player.Attributes?[global::RENVOLOR.GameLogic.Attributes.Stats.Resets] ?? 0f);
            // The plug-in is passed as active, so the Disabled reason cannot come back from this
            // call.
            var decision = BufferNpcEngine.Evaluate(
                config,
                isPlugInActive: true,
                npc.Definition.Number,
                player.Level,
                resets,
                player.Money,
                effectsByNumber);

            var isVi = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);

            if (!decision.Allowed)
            {
                // Reasons without a message, such as Disabled or NpcNotConfigured, map to an empty
                // string and show nothing.
                var message = decision.Reason switch
                {
                    BufferNpcDenialReason.LevelTooHigh =>
                        isVi
                            ? $"Cấp độ vượt quá giới hạn nhận hỗ trợ của NPC Buffer (tối đa cấp {Math.Max(1, config.MaxLevel)})."
                            : $"Your level exceeds the Buffer NPC limit (max level {Math.Max(1, config.MaxLevel)}).",
                    BufferNpcDenialReason.ResetsTooHigh =>
                        isVi
                            ? $"Số lần Reset vượt quá giới hạn NPC Buffer (tối đa {config.MaxResets} Reset)."
                            : $"Your reset count exceeds the Buffer NPC limit (max {config.MaxResets} resets).",
                    BufferNpcDenialReason.NotEnoughZen =>
                        isVi
                            ? $"Cần {decision.ZenCost:N0} Zen để nhận gói hỗ trợ từ NPC Buffer."
                            : $"You need {decision.ZenCost:N0} Zen to receive Buffer NPC buffs.",
                    BufferNpcDenialReason.NoValidEffects =>
                        isVi
                            ? "NPC Buffer hiện chưa được cấu hình bùa hỗ trợ hợp lệ."
                            : "The Buffer NPC has no valid buffs configured.",
                    _ => string.Empty,
                };

                if (!string.IsNullOrEmpty(message))
                    await player.ShowBlueMessageAsync(message).ConfigureAwait(false);

                // A denial is still reported as handled, so the NPC's ordinary dialog does not
                // open.
                return true;
            }

            // Evaluate only compared Zen. The real deduction happens here, and if it fails nothing
            // is applied.
            if (decision.ZenCost > 0 && !player.TryRemoveMoney(decision.ZenCost))
            {
                await player.ShowBlueMessageAsync(
                    isVi
                        ? $"Cần {decision.ZenCost:N0} Zen để nhận hỗ trợ."
                        : $"You need {decision.ZenCost:N0} Zen for Buffer NPC buffs.").ConfigureAwait(false);
                return true;
            }

            var appliedCount = 0;
            var appliedSeconds = 0;
            foreach (var effectDef in decision.Effects)
            {
                // A positive override wins for every effect. Example: override 0 with an effect
                // constant of 60 gives 60 s, while override 1800 gives 1800 s.
                var durationSeconds = decision.DurationOverrideSeconds > 0
                    ? decision.DurationOverrideSeconds
                    : (int)(effectDef.Duration?.ConstantValue?.Value ?? 0f);

                // Effects with no positive duration are skipped. The fee stays charged unless
                // every effect is skipped.
                if (durationSeconds <= 0)
                    continue;

                // Uses the same boost-and-target filter as Evaluate, but a definition may still
                // yield no targets.
                var targets = effectDef.PowerUpDefinitions
                    .Where(def => def.Boost != null && def.TargetAttribute != null)
                    .Select(def => new MagicEffect.ElementWithTarget(
                        player.Attributes.CreateElement(def),
                        def.TargetAttribute))
                    .ToArray();
                if (targets.Length == 0)
                    continue;

                var magicEffect = new MagicEffect(TimeSpan.FromSeconds(durationSeconds), effectDef, targets);
                await player.MagicEffectList.AddEffectAsync(magicEffect).ConfigureAwait(false);
                appliedCount++;
                // Keeps the longest applied duration for the summary message.
                appliedSeconds = Math.Max(appliedSeconds, durationSeconds);
            }

            if (appliedCount > 0)
            {
                // Rounds to whole minutes with a floor of 1. Example: 1800 s gives 30, and 20 s
                // gives 0.33, which rounds to 0 and is raised to 1.
                var minutes = Math.Max(1, (int)Math.Round(appliedSeconds / 60d));
                var summary = decision.ZenCost > 0
                    ? (isVi
                        ? $"NPC Buffer đã ban tặng {appliedCount} bùa hỗ trợ ({minutes} phút, phí {decision.ZenCost:N0} Zen)."
                        : $"Buffer NPC granted {appliedCount} buff(s) for {minutes} min ({decision.ZenCost:N0} Zen).")
                    : (isVi
                        ? $"NPC Buffer đã ban tặng {appliedCount} bùa hỗ trợ ({minutes} phút)."
                        : $"Buffer NPC granted {appliedCount} buff(s) for {minutes} min.");
                await player.ShowBlueMessageAsync(summary).ConfigureAwait(false);
            }
            else
            {
                // Refunds the fee because nothing was applied.
                if (decision.ZenCost > 0)
                    player.TryAddMoney(decision.ZenCost);

                await player.ShowBlueMessageAsync(
                    isVi
                        ? "NPC Buffer hiện chưa được cấu hình bùa hỗ trợ hợp lệ."
                        : "The Buffer NPC has no valid buffs configured.").ConfigureAwait(false);
            }

            return true;
        }
    }
}
