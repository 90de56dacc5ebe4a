/*
 * Holds the Season 9 Muun and Pentagram settings, pure calculations over the static catalog, and a
 * plug-in that applies them to the running game. The plug-in counts as active only when a
 * configuration exists, is enabled and the realm flag reports Season 9. On each periodic tick it
 * overrides the game's maximum master level and refreshes every player's Muun bonuses. On world
 * entry it recomputes Muuns and, while active, pushes Pentagram state and a greeting. A qualifying
 * monster kill rolls a Pentagram drop. The original master level cap is remembered so that
 * deactivation can restore it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

/// <summary>
/// Editable settings with their defaults; each list property starts as a fresh copy of the matching
/// catalog or defaults table, so edits to one configuration's list leave the source list unchanged.
/// The engine's lookup maps are built from SeasonNineSystemsCatalog, not from these lists.
/// </summary>
public sealed class SeasonNineSystemsConfiguration
{
    public bool Enabled { get; set; }
    /// <summary>
    /// Browsable(false) hides this flag from editors that honor System.ComponentModel.Browsable.
    /// </summary>
    [Browsable(false)] public bool SeasonNineOnly { get; set; }
    public short MasterLevelMaxCap { get; set; } = 400;
    public bool MuunEnabled { get; set; } = true;
    public double MuunEvoPointMultiplier { get; set; } = 1.0;
    public bool MuunStrictConditions { get; set; } = true;
    public bool MuunEnforceDatePeriod { get; set; }
    public int MuunLevelUpEnergyCost { get; set; } = 10;
    public System.Collections.Generic.List<int> MuunLevelUpEnergyCosts { get; set; } = [0, 10, 12, 14, 16, 20];
    public System.Collections.Generic.List<SeasonNineSystemsCatalog.MuunSpec> MuunPets { get; set; } = new(SeasonNineSystemsCatalog.Muuns);
    public System.Collections.Generic.List<SeasonNineSystemsCatalog.MuunOptionSpec> MuunOptions { get; set; } = new(SeasonNineSystemsCatalog.MuunOptions);
    public bool MuunExchangeEnabled { get; set; } = true;
    public int MuunExchangeEvolutionStones { get; set; } = 6;
    public int MuunExchangeNpcNumber { get; set; } = 376;
    public int MuunDropRatePermille { get; set; }
    public bool PentagramEnabled { get; set; } = true;
    public double PentagramElementalDamageMultiplier { get; set; } = 1.25;
    public int PentagramElementalAdvantageBonusPct { get; set; } = 15;
    public int PentagramErrtelMixBonusPct { get; set; } = 15;
    public int PentagramErrtelExtractBonusPct { get; set; } = 10;
    public int PentagramMixNpcNumber { get; set; } = 219;
    public int PentagramDropChance { get; set; } = 120;
    public int ErrtelDropChance { get; set; } = 300;
    public int PentagramDropMinimumMonsterLevel { get; set; } = 18;
    public int ErrtelLevelUpZenPerLevel { get; set; } = 10;
    public int ErrtelLevelUpBaseRatePct { get; set; } = 70;
    public int ErrtelLevelUpRateStepPct { get; set; } = 6;
    public int ErrtelLevelUpMinimumRatePct { get; set; } = 10;
    public int ErrtelRankUpZen { get; set; } = 500000;
    public int ErrtelRankUpRatePct { get; set; } = 80;
    public int ErrtelExtractZen { get; set; } = 100000;
    public System.Collections.Generic.List<PentagramMonsterElement> MonsterElements { get; set; } = new(PentagramMonsterElements.Defaults);
    public System.Collections.Generic.List<ErrtelOptionSetting> ErrtelOptions { get; set; } = new(ErrtelOptionClasses.Defaults);
    public System.Collections.Generic.List<ErrtelExtractionRateSetting> ErrtelExtractionRates { get; set; } = new(ErrtelExtractionRateTable.GetDefaults());
    public System.Collections.Generic.List<PentagramGradeSetting> PentagramGrades { get; set; } = new(PentagramGradeCatalog.Defaults);

    // Season 9 Skills & UIs
    public bool SeasonNineSkillsEnabled { get; set; } = true;
    public int ShieldBurnSdPercent { get; set; } = 30;
    public int SpellOfProtectionDefensePct { get; set; } = 15;
    public bool SeasonNineMinimapEnabled { get; set; } = true;
}

public static class SeasonNineSystemsEngine
{
    /// <summary>
    /// Built once at type initialization, mapping (rank, level) to an extraction rate out of 10000.
    /// ToDictionary throws on a repeated (Rank, Level) pair, which would fail type initialization,
    /// so catalog rows must be unique.
    /// </summary>
    private static readonly Dictionary<(byte Rank, byte Level), int> ExtractRateMap =
        SeasonNineSystemsCatalog.ErrtelExtractionRates
            .ToDictionary(r => (r.Rank, r.Level), r => r.RateOutOf10000);

    /// <summary>
    /// Maps option index to option spec, built the same way; duplicate Index values in the catalog
    /// throw at type initialization.
    /// </summary>
    private static readonly Dictionary<int, SeasonNineSystemsCatalog.MuunOptionSpec> MuunOptionMap =
        SeasonNineSystemsCatalog.MuunOptions.ToDictionary(o => o.Index);

    /// <summary>
    /// Linear scan of the catalog; the first entry with matching group and number wins, and null
    /// means the item is not a Muun.
    /// </summary>
    public static SeasonNineSystemsCatalog.MuunSpec? FindMuunByItem(byte group, short number)
    {
        foreach (var m in SeasonNineSystemsCatalog.Muuns)
            if (m.ItemGroup == group && m.ItemNumber == number) return m;
        return null;
    }

    public static SeasonNineSystemsCatalog.MuunOptionSpec? FindMuunOption(int index)
    {
        return MuunOptionMap.TryGetValue(index, out var opt) ? opt : null;
    }

    /// <summary>
    /// A Muun whose OptionIndex has no option entry is treated as capped at level 1.
    /// </summary>
    public static int MuunMaximumLevel(SeasonNineSystemsCatalog.MuunSpec muun)
    {
        var opt = FindMuunOption(muun.OptionIndex);
        return opt is null ? 1 : MuunMaximumLevel(opt.Value);
    }

    /// <summary>
    /// Returns the highest level with a positive value, scanning down from level 5; for values 5,
    /// 8, 0, 0, 0 the loop skips levels 5 to 3 and returns 2. Level 1 is the floor even when every
    /// value is zero.
    /// </summary>
    public static int MuunMaximumLevel(SeasonNineSystemsCatalog.MuunOptionSpec option)
    {
        int[] vals = [option.ValueLv1, option.ValueLv2, option.ValueLv3, option.ValueLv4, option.ValueLv5];
        for (int i = vals.Length; i > 1; i--) if (vals[i - 1] > 0) return i;
        return 1;
    }

    /// <summary>
    /// Type 1 needs the player on map ConditionValue1, where negative means any map. Type 2 needs
    /// totalLevel within the inclusive range Value1..Value2. Type 3 compares the hour on a 1..24
    /// clock where midnight counts as 24, so 00:15 gives 24 and a range of 20..24 covers 20:00 to
    /// 00:59. Type 4 reads Value1 as a day mask from Sunday at 64 down to Saturday at 1, so 65
    /// allows Saturday and Sunday. Unknown types always pass.
    /// </summary>
    public static bool IsMuunConditionMet(SeasonNineSystemsCatalog.MuunOptionSpec option, int mapNumber, int totalLevel, DateTime localNow)
    {
        return option.ConditionType switch
        {
            1 => option.ConditionValue1 < 0 || mapNumber == option.ConditionValue1,
            2 => totalLevel >= option.ConditionValue1 && totalLevel <= option.ConditionValue2,
            3 => (localNow.Hour == 0 ? 24 : localNow.Hour) is var h &&
                 h >= option.ConditionValue1 && h <= option.ConditionValue2,
            4 => option.ConditionValue1 < 0 || (option.ConditionValue1 & (64 >> (int)localNow.DayOfWeek)) != 0,
            _ => true,
        };
    }

    /// <summary>
    /// A Muun lacking either date, or with a date not in yyyy-MM-dd form, is always active.
    /// Otherwise both ends are inclusive, and only the local calendar day is compared.
    /// </summary>
    public static bool IsMuunDateActive(SeasonNineSystemsCatalog.MuunSpec muun, DateTime localNow)
    {
        if (string.IsNullOrWhiteSpace(muun.StartDate) || string.IsNullOrWhiteSpace(muun.EndDate)) return true;
        if (!DateOnly.TryParseExact(muun.StartDate, "yyyy-MM-dd", out var start) ||
            !DateOnly.TryParseExact(muun.EndDate, "yyyy-MM-dd", out var end)) return true;
        var today = DateOnly.FromDateTime(localNow);
        return today >= start && today <= end;
    }

    /// <summary>
    /// An OptionIndex missing from the option map yields a bonus of 0.
    /// </summary>
    public static int EvaluateMuunBonus(SeasonNineSystemsCatalog.MuunSpec muun, int muunLevel, bool evolved, int mapNumber, int totalLevel, DateTime localNow, bool strictConditions = true, bool enforceDatePeriod = false)
    {
        if (!MuunOptionMap.TryGetValue(muun.OptionIndex, out var opt)) return 0;
        return EvaluateMuunBonus(muun, opt, muunLevel, evolved, mapNumber, totalLevel, localNow, strictConditions, enforceDatePeriod);
    }

    /// <summary>
    /// Order matters. Under strict mode a failed condition returns 0 first. Then the level value is
    /// chosen: the evolved value, or the level clamped to 1..5, so level 0 reads as level 1. A
    /// non-positive value returns ValueLv1 as is. Outside the date period the base value is
    /// returned without the add-option bonus.
    /// </summary>
    public static int EvaluateMuunBonus(
        SeasonNineSystemsCatalog.MuunSpec muun,
        SeasonNineSystemsCatalog.MuunOptionSpec opt,
        int muunLevel,
        bool evolved,
        int mapNumber,
        int totalLevel,
        DateTime localNow,
        bool strictConditions = true,
        bool enforceDatePeriod = false)
    {
        if (strictConditions && !IsMuunConditionMet(opt, mapNumber, totalLevel, localNow)) return 0;

        int baseVal = evolved ? opt.ValueEvolved : Math.Clamp(muunLevel, 1, 5) switch
        {
            1 => opt.ValueLv1,
            2 => opt.ValueLv2,
            3 => opt.ValueLv3,
            4 => opt.ValueLv4,
            _ => opt.ValueLv5,
        };
        if (baseVal <= 0) return opt.ValueLv1;
        if (enforceDatePeriod && !IsMuunDateActive(muun, localNow)) return baseVal;

        // Integer arithmetic: for base 20 and AddOptionValue 5, type 1 gives 20*5/10+20 = 30, type
        // 2 gives 25 and type 3 gives 100. Types 1 and 3 treat values below 1 as 1, so a value of
        // 0 under type 1 still adds 20/10 = 2.
        return muun.AddOptionType switch
        {
            1 => baseVal * Math.Max(1, muun.AddOptionValue) / 10 + baseVal,
            2 => baseVal + muun.AddOptionValue,
            3 => baseVal * Math.Max(1, muun.AddOptionValue),
            _ => baseVal,
        };
    }

    /// <summary>
    /// Rank is clamped to 1..6. A non-positive level counts as 4; otherwise the level is clamped to
    /// 1..7 and tripled. The multiplier is floored at 0.1 and the result at 1. Example: rank 3,
    /// level 2 and multiplier 1.5 give (3+6)*1.5 = 13.5, which Math.Round's default to-even
    /// rounding turns into 14.
    /// </summary>
    public static int CalculateMuunEnergyConversionPoints(int rank, int level, double multiplier)
    {
        int r = Math.Clamp(rank, 1, 6);
        int lv = level <= 0 ? 4 : Math.Clamp(level, 1, 7) * 3;
        return Math.Max(1, (int)Math.Round((r + lv) * Math.Max(0.1, multiplier)));
    }

    /// <summary>
    /// An attacker strong against the defender gains the full bonus, so 15 gives x1.15. A defender
    /// strong against the attacker cuts the multiplier by half the bonus, never below x0.5, so 15
    /// gives x0.925. Equal or unrelated elements and any Undefined side keep the base multiplier;
    /// negative bonuses count as 0.
    /// </summary>
    public static double CalculateElementalMultiplier(PentagramElement attacker, PentagramElement defender, int advantageBonusPct = 15, double baseMultiplier = 1.0)
    {
        if (attacker == PentagramElement.Undefined || defender == PentagramElement.Undefined) return baseMultiplier;
        if (defender == StrongAgainst(attacker)) return baseMultiplier * (1.0 + Math.Max(0, advantageBonusPct) / 100.0);
        if (attacker == StrongAgainst(defender)) return baseMultiplier * Math.Max(0.5, 1.0 - Math.Max(0, advantageBonusPct) / 200.0);
        return baseMultiplier;
    }

    /// <summary>
    /// A one-way cycle: Fire &gt; Darkness &gt; Wind &gt; Earth &gt; Water &gt; Fire; any other
    /// value beats nothing.
    /// </summary>
    private static PentagramElement StrongAgainst(PentagramElement element) => element switch
    {
        PentagramElement.Fire     => PentagramElement.Darkness,
        PentagramElement.Darkness => PentagramElement.Wind,
        PentagramElement.Wind     => PentagramElement.Earth,
        PentagramElement.Earth    => PentagramElement.Water,
        PentagramElement.Water    => PentagramElement.Fire,
        _ => PentagramElement.Undefined,
    };

    /// <summary>
    /// Takes the catalog rate out of 10000, or 7000 when the pair is missing, adds the bonus
    /// percent scaled by 100, and clamps to 0..10000; a 6000 rate with bonus 10 gives 7000.
    /// </summary>
    public static int CalculateErrtelExtractionRate(byte rank, byte level, int bonusPct)
    {
        return Math.Clamp((ExtractRateMap.TryGetValue((rank, level), out var rate) ? rate : 7000) + bonusPct * 100, 0, 10000);
    }

    /// <summary>
    /// Rounds up, so any positive SD loses at least 1: 1001 SD at 30% is 300.3, returned as 301.
    /// Percentages above 100 act as 100.
    /// </summary>
    public static int CalculateShieldBurnReduction(int currentSd, int percent)
    {
        if (currentSd <= 0 || percent <= 0) return 0;
        return (int)Math.Ceiling(currentSd * Math.Clamp(percent, 1, 100) / 100.0);
    }
}

/// <summary>
/// A single instance serves the periodic, player-state and kill hooks and carries its own
/// configuration; Get finds it among the active periodic-task plug-ins.
/// </summary>
[PlugIn]
[System.ComponentModel.DataAnnotations.Display(Name = nameof(PlugInResources.SeasonNineSystemsPlugIn_Name), Description = nameof(PlugInResources.SeasonNineSystemsPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("7C2E9D14-5B08-4F61-8A32-1E9B4C7D8E05")]
public sealed class SeasonNineSystemsPlugIn : IPeriodicTaskPlugIn, IPlayerStateChangedPlugIn, IAttackableGotKilledPlugIn, ISupportCustomConfiguration<SeasonNineSystemsConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    // Resolved for the realm timezone instead of converting the host clock blindly.
    private static readonly TimeZoneInfo RealmTimeZone = FindRealmTimeZone();
    /// <summary>
    /// Read on every IsActive call, so replacing the delegate changes activation without touching
    /// the configuration.
    /// </summary>
    internal Func<bool> IsSeasonNineRealm { get; set; } = () => RenvolorSeasonInstance.IsSeasonNine;
    public SeasonNineSystemsConfiguration? Configuration { get; set; }
    /// <summary>
    /// The game's master level cap, saved before this plug-in first overrode it; 0 means nothing is
    /// saved.
    /// </summary>
    private short _realmMasterCap;
    private MuunCompanion? _muuns;
    /// <summary>
    /// Created on first access and reused for later calls.
    /// </summary>
    public MuunCompanion Muuns => _muuns ??= new MuunCompanion(this);

    /// <summary>Late lookup for sibling plugins.</summary>
    public static SeasonNineSystemsPlugIn? Get(IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<SeasonNineSystemsPlugIn>().FirstOrDefault();

    /// <summary>
    /// SpecifyKind relabels the value as UTC without shifting it, because ConvertTimeFromUtc
    /// rejects Local-kind input; a Local value is therefore read as if it were already UTC.
    /// </summary>
    public static DateTime ToRealmTime(DateTime utc) =>
        TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), RealmTimeZone);

    /// <summary>
    /// Tries the IANA id first and then the Windows id, so the lookup works on either host kind; if
    /// neither is found, realm time equals UTC.
    /// </summary>
    private static TimeZoneInfo FindRealmTimeZone()
    {
        try { return TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney"); }
        catch (TimeZoneNotFoundException) { }
        try { return TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time"); }
        catch (TimeZoneNotFoundException) { return TimeZoneInfo.Utc; }
    }

    /// <summary>
    /// All three conditions must hold; a missing configuration alone makes the plug-in inactive.
    /// </summary>
    public bool IsActive()
    {
        var cfg = Configuration;
        return cfg is not null && cfg.Enabled && IsSeasonNineRealm();
    }

    /// <summary>
    /// Returns null while inactive; otherwise returns a small versioned payload such as
    /// {"v":1,"minimap":true}.
    /// </summary>
    public string? ClientStateJson()
    {
        if (!IsActive() || Configuration is not { } cfg) return null;
        return JsonSerializer.Serialize(new
        {
            v = 1,
            minimap = cfg.SeasonNineMinimapEnabled,
        });
    }

    /// <summary>
    /// Nothing is sent when ClientStateJson returns null, so an inactive realm sends no client
    /// state.
    /// </summary>
    public async ValueTask SendClientStateAsync(Player player)
    {
        var json = ClientStateJson();
        if (json is not null)
            await player.InvokeViewPlugInAsync<RENVOLOR.GameLogic.Views.IRenvolorSeasonNineClientViewPlugIn>(p => p.ShowSeasonNineClientStateAsync(json)).ConfigureAwait(false);
    }

    public object CreateDefaultConfig() => new SeasonNineSystemsConfiguration();
    public void ForceStart() { }

    /// <summary>
    /// The master cap is applied before the player loop, and players without a selected character
    /// or attributes are skipped. The Muun refresh runs on every tick, whether or not the plug-in
    /// is active.
    /// </summary>
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        await ApplyMasterCapAsync(gameContext).ConfigureAwait(false);
        var players = await gameContext.GetPlayersAsync().ConfigureAwait(false);
        foreach (var p in players)
        {
            if (p.SelectedCharacter is null || p.Attributes is null) continue;
            await Muuns.RefreshAsync(p).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// When inactive, a saved cap is written back once and then cleared. When active, the
    /// configured cap is clamped to 200..400, and the original is saved only if nothing is saved
    /// yet, so later changes never overwrite it with this plug-in's own value. Example: a realm cap
    /// of 250 and a configured 500 save 250 and set 400; disabling later restores 250.
    /// RefreshConfiguration follows each write.
    /// </summary>
    private ValueTask ApplyMasterCapAsync(GameContext gameContext)
    {
        var gameConfiguration = gameContext.Configuration;
        if (!IsActive())
        {
            if (_realmMasterCap > 0)
            {
                gameConfiguration.MaximumMasterLevel = _realmMasterCap;
                _realmMasterCap = 0;
                gameContext.RefreshConfiguration();
            }

            return ValueTask.CompletedTask;
        }

        var cap = Math.Clamp(Configuration!.MasterLevelMaxCap, (short)200, (short)400);
        if (gameConfiguration.MaximumMasterLevel != cap)
        {
            if (_realmMasterCap == 0)
                _realmMasterCap = gameConfiguration.MaximumMasterLevel;
            gameConfiguration.MaximumMasterLevel = cap;
            gameContext.RefreshConfiguration();
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Only the EnteredWorld transition is handled. Muuns are recomputed before the activity check;
    /// the Pentagram state push and the greeting follow only while active.
    /// </summary>
    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        if (currentState != PlayerState.EnteredWorld) return;
        await Muuns.RecomputeAsync(player).ConfigureAwait(false);
        // Push Pentagram items to client
        if (IsActive() && Configuration is { } pntCfg)
        {
            await player.InvokeViewPlugInAsync<RENVOLOR.GameLogic.Views.IRenvolorPentagramViewPlugIn>(p => p.ShowPentagramAsync(PentagramStateWriter.Write(player))).ConfigureAwait(false);
        }

        if (!IsActive() || Configuration is not { } cfg)
            return;

        // A Vietnamese client culture gets the Vietnamese text; every other culture gets English.
        var isVi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
        await player.ShowBlueMessageAsync(isVi
            ? $"Season 9 Systems đang bật (Master Cap {cfg.MasterLevelMaxCap}, {SeasonNineSystemsCatalog.Muuns.Count} Muun, {SeasonNineSystemsCatalog.Pentagrams.Count} Pentagram)."
            : $"Season 9 Systems active (Master Cap {cfg.MasterLevelMaxCap}, {SeasonNineSystemsCatalog.Muuns.Count} Muun, {SeasonNineSystemsCatalog.Pentagrams.Count} Pentagram).").ConfigureAwait(false);
    }

    /// <summary>
    /// Static; it finds the live plug-in through Get. A missing plug-in, a missing configuration or
    /// an inactive state all produce the same disabled message.
    /// </summary>
    public static async ValueTask ExecuteStatusCommandAsync(Player player, string topic)
    {
        var isVi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
        var plugIn = Get(player.GameContext);
        if (plugIn?.Configuration is not { } cfg || !plugIn.IsActive())
        {
            await player.ShowBlueMessageAsync(isVi ? "Hệ thống Muun / Pentagram Season 9 đang tắt." : "Season 9 Muun / Pentagram system is disabled.").ConfigureAwait(false);
            return;
        }
        // The topic match is exact and case-sensitive; any topic other than muun falls through to
        // the Pentagram summary.
        if (topic == "muun")
        {
            // The Muun state is sent before the summary text line.
            await plugIn.Muuns.SendStateAsync(player, requested: true).ConfigureAwait(false);
            await player.ShowBlueMessageAsync(isVi
                ? $"[Muun] {(cfg.MuunEnabled ? "Bật" : "Tắt")} | {SeasonNineSystemsCatalog.Muuns.Count} Muun | Hệ số Tiến Hóa x{cfg.MuunEvoPointMultiplier:0.##}"
                : $"[Muun] {(cfg.MuunEnabled ? "On" : "Off")} | {SeasonNineSystemsCatalog.Muuns.Count} Pets | Evo Mult x{cfg.MuunEvoPointMultiplier:0.##}").ConfigureAwait(false);
            return;
        }
        await player.ShowBlueMessageAsync(isVi
            ? $"[Pentagram] {(cfg.PentagramEnabled ? "Bật" : "Tắt")} | Lợi thế Ngũ Hành +{cfg.PentagramElementalAdvantageBonusPct}% | Cộng tỉ lệ ép Errtel +{cfg.PentagramErrtelMixBonusPct}%"
            : $"[Pentagram] {(cfg.PentagramEnabled ? "On" : "Off")} | Elemental Advantage +{cfg.PentagramElementalAdvantageBonusPct}% | Errtel Mix Bonus +{cfg.PentagramErrtelMixBonusPct}%").ConfigureAwait(false);
    }

    /// <summary>
    /// Drops happen only for a monster killed by a player, while active, with Pentagram enabled and
    /// the monster's level at or above the configured minimum.
    /// </summary>
    public async ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker killer)
    {
        if (killed is not Monster monster || killer is not Player player || !IsActive() || Configuration is not { PentagramEnabled: true } cfg || monster.Attributes[Stats.Level] < cfg.PentagramDropMinimumMonsterLevel)
            return;
        var map = monster.CurrentMap;
        if (map is null) return;
        // A null roll means nothing drops from this kill.
        var relicDrop = PentagramDrops.Roll(player.GameContext, cfg);
        if (relicDrop is null) return;
        // Pickup rights go to the killer's whole party list, or to the killer alone when not in a
        // party.
        var recipients = player.Party?.PartyList.AsEnumerable() ?? player.GetAsEnumerable();
        await map.AddAsync(new DroppedItem(relicDrop, monster.Position, map, null, recipients)).ConfigureAwait(false);
    }
}
