/*
 * Settings object for the rate and balance tuning plug-in. It holds a master switch, per-feature
 * switches, and the numeric rates, Zen table, party experience table and per-class damage rates
 * that the plug-in's static helpers read. Those helpers clamp or bound most of these numbers when
 * reading them, so a stored value outside the usual range is narrowed at use rather than rejected
 * here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

public sealed class RateTuningConfiguration
{
    [Display(Name = "Enabled",
             Description = "Master switch for Jewel of Soul/Life rates, Life option cap, +15 announcement, Zen drop scaling, and class damage balance.")]
    public bool Enabled { get; set; }

    /// <summary>When false, client/core defaults apply.</summary>
    public bool OverrideSoulRates { get; set; }

    /// <summary>When false, core default Life success rate applies.</summary>
    public bool OverrideLifeRate { get; set; }

    /// <summary>
    /// Only takes effect together with Enabled; if either is off, GetTableZen returns null.
    /// </summary>
    public bool ZenTableEnabled { get; set; }

    /// <summary>Optional gamble: chance to multiply table Zen by monster level.</summary>
    public bool ZenTableMultiplyByMonsterLevel { get; set; }

    /// <summary>
    /// Builds a new list on every call, with one entry per class line that ResolveClassLine
    /// produces (0, 4, 8 up to 24), so each configuration instance owns its own list. Damage
    /// percentages are left at the entry type's defaults.
    /// </summary>
    public static List<ClassDamageRateEntry> CreateDefaultClassRates()
    {
        return new List<ClassDamageRateEntry>(7)
        {
            new() { ClassLine = 0, NameEn = "Dark Wizard / Soul Master / Grand Master", NameVi = "Phù Thủy (DW / SM / GM)" },
            new() { ClassLine = 4, NameEn = "Dark Knight / Blade Knight / Blade Master", NameVi = "Chiến Binh (DK / BK / BM)" },
            new() { ClassLine = 8, NameEn = "Fairy Elf / Muse Elf / High Elf", NameVi = "Tiên Nữ (Elf / ME / HE)" },
            new() { ClassLine = 12, NameEn = "Magic Gladiator / Duel Master", NameVi = "Đấu Sĩ (MG / DM)" },
            new() { ClassLine = 16, NameEn = "Dark Lord / Lord Emperor", NameVi = "Chúa Tể (DL / LE)" },
            new() { ClassLine = 20, NameEn = "Summoner / Bloody Summoner / Dimension Master", NameVi = "Thuật Sĩ (SUM / BS / DimM)" },
            new() { ClassLine = 24, NameEn = "Rage Fighter / Fist Master", NameVi = "Thiết Binh (RF / FM)" }
        };
    }

    /// <summary>
    /// Read only when Enabled and OverrideSoulRates are both set, and clamped to 0–100 on use, as
    /// is the luck bonus.
    /// </summary>
    public int SoulSuccessRatePercent { get; set; } = 50;

    public int SoulLuckBonusPercent { get; set; } = 25;

    public int LifeSuccessRatePercent { get; set; } = 50;

    /// <summary>
    /// Clamped to 1–7 when read, and returned as the cap whenever Enabled is set, regardless of
    /// OverrideLifeRate.
    /// </summary>
    public int MaxLifeOptionLevel { get; set; } = 7;

    public bool BroadcastHighLevelChaosMix { get; set; } = true;

    /// <summary>
    /// Clamped to 10–15 when read, so a value of 20 still broadcasts at +15.
    /// </summary>
    public int BroadcastMinChaosMixLevel { get; set; } = 15;

    /// <summary>
    /// Clamped to 10–1000 and divided by 100, e.g. 250 gives a 2.5 multiplier and 5 is raised to
    /// 0.1.
    /// </summary>
    public int ZenDropMultiplierPercent { get; set; } = 100;

    /// <summary>
    /// Chance out of 10000 that table Zen is multiplied by monster level; the default 10000
    /// multiplies on every roll when the multiply flag is on.
    /// </summary>
    [Range(0, 10000)]
    public int ZenTableMultiplyChancePerTenThousand { get; set; } = 10000;

    /// <summary>
    /// Searched by map number, and the first matching entry wins.
    /// </summary>
    public List<ZenTableEntry> ZenTable { get; set; } = new();

    /// <summary>
    /// An empty list makes the configured party path return null, so GetPartyExpMultiplierOrDefault
    /// uses the built-in defaults.
    /// </summary>
    public List<PartyExpBonusEntry> PartyExpBonuses { get; set; } = new();

    public List<ClassDamageRateEntry> ClassDamageRates { get; set; } = CreateDefaultClassRates();
}
