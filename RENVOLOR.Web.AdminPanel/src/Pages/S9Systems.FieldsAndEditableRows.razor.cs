/*
 * Holds the state of the S9 systems admin page: a loading flag, a language code, search strings,
 * Muun cost text and row lists for Muun pets and options, pentagram monster elements and grades,
 * and errtel options and extraction rates. The two nested row classes convert between catalog spec
 * records and mutable objects. FromSpec copies a spec into settable properties for binding, and
 * ToSpec builds a new spec from the edited values.
 */
using RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using System.Collections.Generic;
using System.Text.Json;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Admin editor for the per-season S9 tables (Muun pets, pentagram grades and errtel options).
/// </summary>
public partial class S9Systems : ComponentBase
{
    /// <summary>
    /// Starts true, so the page counts as loading from its first render until the flag is cleared.
    /// </summary>
    private bool _isLoading = true;
    private string _lang = "en";
    private string _muunCostsText = string.Empty;
    private string _muunSearch = string.Empty;
    private string _muunOptionSearch = string.Empty;
    private string _errtelSearch = string.Empty;
    /// <summary>
    /// Every list starts empty rather than null, so loops and counts over them are valid before any
    /// data is assigned.
    /// </summary>
    private List<EditableMuunPet> _muunPets = new();
    private List<EditableMuunOption> _muunOptions = new();
    private List<PentagramMonsterElement> _monsterElements = new();
    private List<PentagramGradeSetting> _pentagramGrades = new();
    private List<ErrtelOptionSetting> _errtelOptions = new();
    private List<ErrtelExtractionRateSetting> _errtelExtractionRates = new();

    /// <summary>
    /// A Muun pet definition with string fields so inputs (especially dates) bind cleanly.
    /// </summary>
    private sealed class EditableMuunPet
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public byte ItemGroup { get; set; }
        public short ItemNumber { get; set; }
        public byte MuunType { get; set; }
        public byte MaxRank { get; set; }
        public int OptionIndex { get; set; }
        public byte AddOptionType { get; set; }
        public int AddOptionValue { get; set; }
        /// <summary>
        /// Both dates pass through FromSpec and ToSpec as plain text with no parsing or validation.
        /// </summary>
        public string StartDate { get; set; } = string.Empty;
        public string EndDate { get; set; } = string.Empty;
        public int EvolutionItemGroup { get; set; }
        public short EvolutionItemNumber { get; set; }
        public int SkillDelayMs { get; set; }

        public static EditableMuunPet FromSpec(SeasonNineSystemsCatalog.MuunSpec s) => new()
        {
            Id = s.Id, ItemGroup = s.ItemGroup, ItemNumber = s.ItemNumber, MuunType = s.MuunType, MaxRank = s.MaxRank,
            OptionIndex = s.OptionIndex, AddOptionType = s.AddOptionType, AddOptionValue = s.AddOptionValue,
            EvolutionItemGroup = s.EvolutionItemGroup, EvolutionItemNumber = s.EvolutionItemNumber, SkillDelayMs = s.SkillDelayMs,
            Name = s.Name, StartDate = s.StartDate, EndDate = s.EndDate
        };

        /// <summary>
        /// Arguments are positional, so their order must match the MuunSpec constructor. Several
        /// neighbours share a type (ItemGroup, MuunType, MaxRank and AddOptionType are all byte),
        /// so a swap would still compile but store values in the wrong fields.
        /// </summary>
        public SeasonNineSystemsCatalog.MuunSpec ToSpec() => new(Id, ItemGroup, ItemNumber, MuunType, MaxRank, OptionIndex,
            AddOptionType, AddOptionValue, EvolutionItemGroup, EvolutionItemNumber, SkillDelayMs, Name, StartDate, EndDate);
    }

    /// <summary>
    /// A Muun pet option table row with numeric fields for in-place editing.
    /// </summary>
    private sealed class EditableMuunOption
    {
        public int Index { get; set; }
        public string Name { get; set; } = string.Empty;
        public int OptionType { get; set; }
        public int ValueEvolved { get; set; }
        public int ValueLv1 { get; set; }
        public int ValueLv2 { get; set; }
        public int ValueLv3 { get; set; }
        public int ValueLv4 { get; set; }
        public int ValueLv5 { get; set; }
        public int ConditionType { get; set; }
        public int ConditionValue1 { get; set; }
        public int ConditionValue2 { get; set; }

        public static EditableMuunOption FromSpec(SeasonNineSystemsCatalog.MuunOptionSpec s) => new()
        {
            Index = s.Index, OptionType = s.OptionType, ValueEvolved = s.ValueEvolved,
            ValueLv1 = s.ValueLv1, ValueLv2 = s.ValueLv2, ValueLv3 = s.ValueLv3, ValueLv4 = s.ValueLv4, ValueLv5 = s.ValueLv5,
            ConditionType = s.ConditionType, ConditionValue1 = s.ConditionValue1, ConditionValue2 = s.ConditionValue2,
            Name = s.Name
        };

        /// <summary>
        /// All ten numeric arguments are int, so a reordering here compiles silently and shifts
        /// values between option levels or condition fields.
        /// </summary>
        public SeasonNineSystemsCatalog.MuunOptionSpec ToSpec() => new(Index, OptionType, ValueEvolved,
            ValueLv1, ValueLv2, ValueLv3, ValueLv4, ValueLv5, ConditionType, ConditionValue1, ConditionValue2, Name);
    }
}
