/*
 * Provides static helpers that other game logic calls to apply tuned rates: jewel success chances,
 * the life option cap, the Zen drop multiplier and table Zen, party experience multipliers,
 * class-based damage scaling and a chaos mix announcement. Most helpers find this plug-in through
 * the game context, read its Configuration, and fall back to the caller's default, null or the
 * unchanged value when the player, plug-in, configuration or relevant switch is missing.
 * Configured numbers are clamped where they are used. ResolveClassLine is shared by the party and
 * damage helpers so that advanced classes map onto the base line used as a key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

[PlugIn]
[Display(Name = "Rate & Balance Tuning", Description = "Jewel of Soul/Life rates, max Life option cap (+16/+28), +15 Chaos broadcast, Zen multiplier, and class PvP/PvM damage scaling.")]
[Guid("9B42D1E8-6A3C-4F1D-8E55-1C7A2B9D4E20")]
public sealed class RateTuningPlugIn : IFeaturePlugIn, ISupportCustomConfiguration<RateTuningConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// A null value sends every helper down its default path.
    /// </summary>
    public RateTuningConfiguration? Configuration { get; set; }

    /// <summary>
    /// Returns the caller's defaults unless the master switch and OverrideSoulRates are both on. In
    /// that case both configured values are clamped to 0–100, so 130 becomes 100.
    /// </summary>
    public static (int SuccessPercent, int LuckBonusPercent) GetEffectiveSoulRates(
        Player? player,
        int defaultSuccessPercent,
        int defaultLuckBonusPercent)
    {
        var tuning = player?.GameContext.FeaturePlugIns.GetPlugIn<RateTuningPlugIn>()?.Configuration;
        if (tuning is not { Enabled: true, OverrideSoulRates: true })
            return (defaultSuccessPercent, defaultLuckBonusPercent);

        return (
            Math.Clamp(tuning.SoulSuccessRatePercent, 0, 100),
            Math.Clamp(tuning.SoulLuckBonusPercent, 0, 100));
    }

    /// <summary>
    /// When enabled, this always returns a cap clamped to 1–7, even if the chance stays at the
    /// default. The percent becomes a 0–1 chance, so 65 gives 0.65. A disabled or missing
    /// configuration returns a null cap.
    /// </summary>
    public static (double SuccessChance, int? MaxOptionLevelOverride) GetEffectiveLifeOptionSettings(
        Player? player,
        double defaultSuccessChance)
    {
        var tuning = player?.GameContext.FeaturePlugIns.GetPlugIn<RateTuningPlugIn>()?.Configuration;
        if (tuning is not { Enabled: true })
            return (defaultSuccessChance, null);

        var chance = tuning.OverrideLifeRate
            ? Math.Clamp(tuning.LifeSuccessRatePercent, 0, 100) / 100d
            : defaultSuccessChance;
        var maxLevel = Math.Clamp(tuning.MaxLifeOptionLevel, 1, 7);
        return (chance, maxLevel);
    }

    public static double GetZenDropMultiplier(Player? player)
    {
        var tuning = player?.GameContext.FeaturePlugIns.GetPlugIn<RateTuningPlugIn>()?.Configuration;
        if (tuning is not { Enabled: true })
            return 1d;

        return Math.Clamp(tuning.ZenDropMultiplierPercent, 10, 1000) / 100d;
    }

    /// <summary>
    /// Reads the configuration from the first recipient, so an empty list yields null. It also
    /// returns null unless the configured table has an exact entry for the party size, which leaves
    /// fallback to a smaller size to the default table.
    /// </summary>
    public static double? GetPartyExpMultiplier(IReadOnlyList<Player> recipients)
    {
        var tuning = recipients.Count > 0
            ? recipients[0].GameContext.FeaturePlugIns.GetPlugIn<RateTuningPlugIn>()?.Configuration
            : null;
        if (tuning is not { Enabled: true, PartyExpBonuses.Count: > 0 })
            return null;

        if (tuning.PartyExpBonuses.Find(e => e.PartySize == recipients.Count) is null)
            return null;

        var differentClasses = HaveDifferentClasses(recipients);
        return GetPartyExpMultiplier(recipients.Count, differentClasses, tuning.PartyExpBonuses);
    }

    /// <summary>
    /// For example, six members with no configured entry for six use the default size-5 entry,
    /// giving 2.2, or 3.0 if every class line differs.
    /// </summary>
    public static double GetPartyExpMultiplierOrDefault(IReadOnlyList<Player> recipients)
    {
        var configured = GetPartyExpMultiplier(recipients);
        if (configured.HasValue)
            return configured.Value;

        return GetPartyExpMultiplier(recipients.Count, HaveDifferentClasses(recipients), DefaultPartyExpBonuses);
    }

    /// <summary>
    /// Uses an exact size match first, otherwise the largest listed size below the member count. A
    /// single member, or no smaller entry, gives 1.0. A positive mixed-class percent replaces
    /// ExpPercent, and negative values are floored to 0. For example, four mixed-class members with
    /// the default table pick 270 and return 2.7.
    /// </summary>
    internal static double GetPartyExpMultiplier(int memberCount, bool differentClasses,
        IReadOnlyList<PartyExpBonusEntry> bonuses)
    {
        var entry = bonuses.FirstOrDefault(e => e.PartySize == memberCount)
                  ?? (memberCount > 1
                      ? bonuses.Where(e => e.PartySize < memberCount).MaxBy(e => e.PartySize)
                      : null);

        if (entry is null)
            return 1d;

        var percent = differentClasses && entry.DifferentClassesExpPercent > 0
            ? entry.DifferentClassesExpPercent
            : entry.ExpPercent;

        return Math.Max(0, percent) / 100d;
    }

    /// <summary>
    /// Parties under three never count as mixed. Members without a class drop out of the distinct
    /// count, so the count only matches when every member has a class and all class lines differ.
    /// </summary>
    private static bool HaveDifferentClasses(IReadOnlyList<Player> recipients)
    {
        if (recipients.Count < 3)
            return false;

        var lines = recipients
            .Select(p => p.SelectedCharacter?.CharacterClass?.Number)
            .Where(n => n.HasValue)
            .Select(n => ResolveClassLine(n!.Value))
            .Distinct()
            .Count();
        return lines == recipients.Count;
    }

    /// <summary>
    /// Returns null when the feature is disabled, the player has no current map, or the map has no
    /// table entry.
    /// </summary>
    public static uint? GetTableZen(Player? player, int monsterLevel, IRandomizer randomizer)
    {
        var tuning = player?.GameContext.FeaturePlugIns.GetPlugIn<RateTuningPlugIn>()?.Configuration;
        if (tuning is not { Enabled: true, ZenTableEnabled: true })
            return null;

        var map = player?.CurrentMap?.Definition;
        if (map is null)
            return null;

        var entry = tuning.ZenTable.Find(e => e.MapNumber == map.Number);
        if (entry is null)
            return null;

        // Bounds are normalized: a negative minimum becomes 0, and a minimum above the maximum
        // collapses to the maximum, so 500/200 yields exactly 200.
        var min = Math.Max(0, Math.Min(entry.MinimumZen, entry.MaximumZen));
        var max = Math.Max(min, entry.MaximumZen);
        // Held as a long so the level multiplication cannot overflow before the clamp to
        // int.MaxValue.
        long value = randomizer.NextInt(min, max + 1);

        if (tuning.ZenTableMultiplyByMonsterLevel &&
            randomizer.NextRandomBool(Math.Clamp(tuning.ZenTableMultiplyChancePerTenThousand, 0, 10000) / 10000d))
        {
            // Levels below 1 count as 1, so this step never lowers the value.
            value *= Math.Max(1, monsterLevel);
        }

        return (uint)Math.Clamp(value, 0L, int.MaxValue);
    }

    /// <summary>
    /// Folds advanced class numbers onto the base number of their line, so 7 becomes 4. Unlisted
    /// numbers pass through unchanged and match only a damage entry with that exact line.
    /// </summary>
    public static byte ResolveClassLine(byte classNumber)
    {
        return classNumber switch
        {
            0 or 2 or 3 => 0,
            4 or 6 or 7 => 4,
            8 or 10 or 11 => 8,
            12 or 13 => 12,
            16 or 17 => 16,
            20 or 22 or 23 => 20,
            24 or 25 => 24,
            _ => classNumber
        };
    }

    /// <summary>
    /// Scales outgoing damage by class line (PvP vs PvM). 100% = no change.
    /// </summary>
    public static int ApplyClassDamageMultiplier(IAttacker attacker, bool isPvp, int damage)
    {
        // Zero or negative damage is returned untouched, so the floor of 1 below never turns zero
        // into 1.
        if (damage <= 0)
        {
            return damage;
        }

        // A surrogate is scaled by its owning player's class.
        var player = attacker as Player ?? (attacker as IPlayerSurrogate)?.Owner;
        var character = player?.SelectedCharacter;
        var characterClass = character?.CharacterClass;
        if (player is null || characterClass is null)
            return damage;

        var tuning = player.GameContext.FeaturePlugIns.GetPlugIn<RateTuningPlugIn>()?.Configuration;
        if (tuning is not { Enabled: true, ClassDamageRates.Count: > 0 })
            return damage;

        var line = ResolveClassLine(characterClass.Number);
        var rate = tuning.ClassDamageRates.FirstOrDefault(e => e.ClassLine == line);
        if (rate is null)
            return damage;

        // The percent is clamped to 10–500, and the result is rounded with a floor of 1. For
        // example, 1000 damage at 150 gives 1500, while 3 damage at 10 gives 0.3, which rounds to
        // 0 and is raised to 1.
        var percent = Math.Clamp(isPvp ? rate.PvpDamagePercent : rate.PvmDamagePercent, 10, 500);
        if (percent == 100)
            return damage;

        return Math.Max(1, (int)Math.Round(damage * (percent / 100d)));
    }

    /// <summary>
    /// Returns early for a null item, for disabled switches, or for a level below the threshold,
    /// which is clamped to 10–15.
    /// </summary>
    public static async ValueTask TryBroadcastChaosMixSuccessAsync(Player player, Item? craftedItem)
    {
        if (craftedItem is null)
            return;

        var tuning = player.GameContext.FeaturePlugIns.GetPlugIn<RateTuningPlugIn>()?.Configuration;
        if (tuning is not { Enabled: true, BroadcastHighLevelChaosMix: true })
            return;

        var minLevel = Math.Clamp(tuning.BroadcastMinChaosMixLevel, 10, 15);
        if (craftedItem.Level < minLevel)
            return;

        // Falls back to the login name, then to a literal, so the message always names someone.
        var playerName = player.SelectedCharacter?.Name ?? player.Account?.LoginName ?? "Hero";
        await player.GameContext.ForEachPlayerAsync(async recipient =>
        {
            // Language and item name are chosen per recipient's culture, so one broadcast can
            // reach players in different languages.
            var useVietnamese = string.Equals(
                recipient.Culture.TwoLetterISOLanguageName,
                "vi",
                StringComparison.OrdinalIgnoreCase);
            var itemName = craftedItem.Definition?.Name.GetTranslation(recipient.Culture, true) ?? "Item";
            var msg = useVietnamese
                ? $"[Chaos] {playerName} đã ép thành công {itemName} +{craftedItem.Level}!"
                : $"[Chaos] {playerName} successfully crafted {itemName} +{craftedItem.Level}!";

            await recipient.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(msg)).ConfigureAwait(false);
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Enabled defaults to false, so a fresh configuration changes nothing until it is switched on.
    /// </summary>
    public object CreateDefaultConfig() => new RateTuningConfiguration();

    /// <summary>
    /// Built-in table for GetPartyExpMultiplierOrDefault. Size 2 has no mixed-class value because
    /// parties under three never count as mixed.
    /// </summary>
    public static IReadOnlyList<PartyExpBonusEntry> DefaultPartyExpBonuses { get; } =
    [
        new PartyExpBonusEntry { PartySize = 2, ExpPercent = 160 },
        new PartyExpBonusEntry { PartySize = 3, ExpPercent = 180, DifferentClassesExpPercent = 230 },
        new PartyExpBonusEntry { PartySize = 4, ExpPercent = 200, DifferentClassesExpPercent = 270 },
        new PartyExpBonusEntry { PartySize = 5, ExpPercent = 220, DifferentClassesExpPercent = 300 }
    ];
}
