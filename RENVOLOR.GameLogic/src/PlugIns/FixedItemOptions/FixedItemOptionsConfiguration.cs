/*
 * Holds the editable settings for fixed item options: a global switch plus a list of rules. Each
 * rule names an item by group and number, a source filter, a map, minimum levels and counts,
 * forced excellent bits, and pinned luck and skill toggles. Display attributes supply the label
 * shown for each property. A new configuration starts with two sample rules, one enabled and one
 * disabled.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.FixedItemOptions;

/// <summary>
/// A single fixed-item rule.
/// </summary>
public sealed class FixedItemOptionRule
{
    /// <summary>
    /// Id is a free string with no uniqueness check here; the default rules use lowercase
    /// snake-case ids.
    /// </summary>
    [Display(Name = "Id")]                       public string Id          { get; set; } = string.Empty;
    [Display(Name = "Enabled")]                  public bool   Enabled     { get; set; } = true;
    [Display(Name = "Label")]                    public string Label       { get; set; } = string.Empty;

    [Display(Name = "Item Group (-1 = all)")]    public int    ItemGroup   { get; set; } = -1;
    [Display(Name = "Item Number (-1 = all)")]   public int    ItemNumber  { get; set; } = -1;

    [Display(Name = "Source Filter")]            public string SourceFilter { get; set; } = "all";

    /// <summary>Map number; -1 = any map.</summary>
    [Display(Name = "Map Number (-1 = any)")]    public short MapNumber { get; set; } = -1;

    [Display(Name = "Min Level")]                public byte MinLevel { get; set; }
    [Display(Name = "Min Option Level")]         public byte MinOptionLevel { get; set; }
    /// <summary>
    /// Left unset, the two byte minimums, MinExcellentCount and ForcedExcellentBits are all zero.
    /// </summary>
    [Display(Name = "Min Excellent Options")]    public int  MinExcellentCount { get; set; }
    [Display(Name = "Forced Excellent Bitmask")] public int  ForcedExcellentBits { get; set; }

    // Pinned toggles
    [Display(Name = "Pin Luck")]                 public bool PinLuck  { get; set; } = true;
    [Display(Name = "Pin Skill")]                public bool PinSkill { get; set; }
}

public sealed class FixedItemOptionsConfiguration
{
    [Display(Name = "Enabled")] public bool Enabled { get; set; } = true;
    /// <summary>
    /// The initializer runs for each instance, and CreateDefaultRules builds a new list on every
    /// call, so two configurations never share one rules list.
    /// </summary>
    [Display(Name = "Rules")]   public List<FixedItemOptionRule> Rules { get; set; } = CreateDefaultRules();

    public static List<FixedItemOptionRule> CreateDefaultRules() =>
    [
        new FixedItemOptionRule
        {
            // Properties not set here keep their FixedItemOptionRule defaults, such as MapNumber
            // -1 and the zero minimums.
            Id = "event_swords_luck", Enabled = true,
            Label = "Event/Box Swords Always Luck",
            ItemGroup = 0, ItemNumber = -1, // any sword
            SourceFilter = "box_event",
            PinLuck = true, PinSkill = false
        },
        new FixedItemOptionRule
        {
            Id = "kris_sample", Enabled = false,
            Label = "Kris Always Luck + Opt+4",
            ItemGroup = 0, ItemNumber = 0,
            SourceFilter = "all",
            PinLuck = true, MinOptionLevel = 1
        }
    ];
}
