/*
 * Admin page that reads the stored Season 9 systems plug-in settings and turns each list into an
 * editable working copy: muun pets, muun options, monster elements, pentagram grades, errtel
 * options and errtel extraction rates. Where a stored list is null or empty, defaults from
 * SeasonNineSystemsCatalog or PentagramData fill it instead. The search properties filter these
 * working lists, the Add methods append rows with starting values, and the Reset methods replace
 * one list with fresh defaults. The UI language is picked once at start-up, and T chooses among
 * four inline translations of each label.
 */
using System.Globalization;
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/s9-systems")]
public partial class S9Systems : ComponentBase
{
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = default!;
    [Inject] private IToastService ToastService { get; set; } = default!;
    [Inject] private ILogger<S9Systems> Logger { get; set; } = default!;

    /// <summary>
    /// Starts as an empty instance so that the page can render before LoadAsync finishes without
    /// meeting a null configuration.
    /// </summary>
    private SeasonNineSystemsConfiguration _configuration = new();
    private bool _isActive;
    private bool _isSaving;
    private string? _statusMessage;
    private bool _showMuunPets;
    private bool _showMuunOptions;
    private bool _showErrtelOptions;
    private bool _showErrtelRates;
    /// <summary>
    /// Set together with _statusMessage when loading fails.
    /// </summary>
    private bool _statusIsError;

    private void SetLanguage(string lang) => _lang = lang;

    protected override async Task OnInitializedAsync()
    {
        // Chinese of any region reports "zh" and maps to "zh-CN"; any other language, e.g. "fr",
        // falls back to "en".
        var culture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        _lang = culture switch
        {
            "vi" => "vi",
            "de" => "de",
            "zh" => "zh-CN",
            _    => "en"
        };
        await LoadAsync();
    }

    /// <summary>
    /// Any _lang value other than the three listed, including one passed to SetLanguage, yields the
    /// English text.
    /// </summary>
    private string T(string en, string vi, string de, string zh) => _lang switch
    {
        "vi"    => vi,
        "de"    => de,
        "zh-CN" => zh,
        _       => en
    };

    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            // Item2 is the active flag and Item3 the stored configuration, which may be null when
            // nothing is stored.
            var settings = await PlugInSettings.ReadStoredAsync<SeasonNineSystemsConfiguration>(
                PersistenceContextProvider, typeof(SeasonNineSystemsPlugIn), default);
            _isActive = settings.Item2;
            _configuration = settings.Item3 ?? new SeasonNineSystemsConfiguration();
            // The JSON round trip builds a new object, so edits on the page do not change the
            // instance returned by ReadStoredAsync.
            _configuration = JsonSerializer.Deserialize<SeasonNineSystemsConfiguration>(JsonSerializer.Serialize(_configuration)) ?? new SeasonNineSystemsConfiguration();
            // A cost list of 100, 200, 300 becomes the text "100, 200, 300"; a null list gives an
            // empty string.
            _muunCostsText = string.Join(", ", _configuration.MuunLevelUpEnergyCosts ?? new());

            // The property pattern sends both a null and an empty stored list to the catalog
            // defaults.
            var muuns = _configuration.MuunPets is { Count: > 0 } ? _configuration.MuunPets : SeasonNineSystemsCatalog.Muuns;
            _muunPets = muuns.Select(EditableMuunPet.FromSpec).ToList();

            var opts = _configuration.MuunOptions is { Count: > 0 } ? _configuration.MuunOptions : SeasonNineSystemsCatalog.MuunOptions;
            _muunOptions = opts.Select(EditableMuunOption.FromSpec).ToList();

            // Monster elements have no default set, so a null list gives an empty working list;
            // each entry is copied into a new object.
            _monsterElements = (_configuration.MonsterElements ?? new()).Select(m => new PentagramMonsterElement { MonsterNumber = m.MonsterNumber, Element = m.Element }).ToList();

            // The second Select copies each grade even when it comes from the configuration, so
            // the working list holds its own instances.
            _pentagramGrades = (_configuration.PentagramGrades is { Count: > 0 } ? _configuration.PentagramGrades
                : SeasonNineSystemsCatalog.Pentagrams.Select(p => new PentagramGradeSetting { PentagramNumber = p.ItemNumber, Grade = p.Grade })).Select(g => new PentagramGradeSetting { PentagramNumber = g.PentagramNumber, Grade = g.Grade }).ToList();

            var opts2 = _configuration.ErrtelOptions is { Count: > 0 } ? _configuration.ErrtelOptions : PentagramData.Options(null);
            // Values and MixRates are copied with ToArray so that rows do not share arrays with
            // the source; null stays null.
            _errtelOptions = opts2.Select(o => new ErrtelOptionSetting { Index = o.Index, ErrtelNumber = o.ErrtelNumber, Rank = o.Rank, Rate = o.Rate, ValueLv0 = o.ValueLv0, ValueLv5 = o.ValueLv5, ValueLv10 = o.ValueLv10, Name = o.Name, Values = o.Values?.ToArray(), MixRates = o.MixRates?.ToArray() }).ToList();

            // Catalog entries carry RateOutOf10000, which is copied into Rate.
            _errtelExtractionRates = (_configuration.ErrtelExtractionRates is { Count: > 0 } ? _configuration.ErrtelExtractionRates
                : SeasonNineSystemsCatalog.ErrtelExtractionRates.Select(r => new ErrtelExtractionRateSetting { Rank = r.Rank, Level = r.Level, Rate = r.RateOutOf10000 })).Select(r => new ErrtelExtractionRateSetting { Rank = r.Rank, Level = r.Level, Rate = r.Rate }).ToList();
        }
        catch (Exception ex)
        {
            // Lists assigned before the exception keep their new values and the later ones keep
            // their previous values; the finally block clears _isLoading either way.
            Logger.LogError(ex, "Error loading Season 9 systems settings.");
            _statusIsError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally { _isLoading = false; }
    }

    /// <summary>
    /// A blank term returns the whole list; otherwise the trimmed term is matched
    /// case-insensitively as a substring of the name, the id, or "group:number" such as "13:200".
    /// </summary>
    private IEnumerable<EditableMuunPet> FilteredMuunPets =>
        string.IsNullOrWhiteSpace(_muunSearch) ? _muunPets :
        _muunPets.Where(p => p.Name.Contains(_muunSearch.Trim(), StringComparison.OrdinalIgnoreCase) ||
              p.Id.ToString(CultureInfo.InvariantCulture).Contains(_muunSearch.Trim(), StringComparison.OrdinalIgnoreCase) ||
              $"{p.ItemGroup}:{p.ItemNumber}".Contains(_muunSearch.Trim(), StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Index matching is by substring, so the term "1" matches indexes 1, 10 and 21.
    /// </summary>
    private IEnumerable<EditableMuunOption> FilteredMuunOptions =>
        string.IsNullOrWhiteSpace(_muunOptionSearch) ? _muunOptions :
        _muunOptions.Where(o => o.Name.Contains(_muunOptionSearch.Trim(), StringComparison.OrdinalIgnoreCase) ||
              o.Index.ToString(CultureInfo.InvariantCulture).Contains(_muunOptionSearch.Trim(), StringComparison.OrdinalIgnoreCase));

    private IEnumerable<ErrtelOptionSetting> FilteredErrtelOptions =>
        string.IsNullOrWhiteSpace(_errtelSearch) ? _errtelOptions :
        _errtelOptions.Where(o => o.Name.Contains(_errtelSearch.Trim(), StringComparison.OrdinalIgnoreCase) ||
              o.ErrtelNumber.ToString(CultureInfo.InvariantCulture).Contains(_errtelSearch.Trim(), StringComparison.OrdinalIgnoreCase) ||
              o.Index.ToString(CultureInfo.InvariantCulture).Contains(_errtelSearch.Trim(), StringComparison.OrdinalIgnoreCase));

    private void AddMuunPet()
    {
        // The new id is one above the highest existing id, not the count: ids 1, 2 and 7 give 8,
        // and an empty list gives 1. Gaps are never reused.
        var id = _muunPets.Count > 0 ? _muunPets.Max(p => p.Id) + 1 : 1;
        _muunPets.Add(new EditableMuunPet { Id = id, ItemGroup = 13, MaxRank = 3, Name = $"Muun {id}" });
        _showMuunPets = true;
    }

    private void AddMuunOption()
    {
        // Same rule as for muun pets: indexes 3 and 5 give 6.
        var idx = _muunOptions.Count > 0 ? _muunOptions.Max(o => o.Index) + 1 : 1;
        _muunOptions.Add(new EditableMuunOption { Index = idx, Name = $"Option {idx}" });
        _showMuunOptions = true;
    }

    /// <summary>
    /// Adds a row with monster number 0 and the Fire element, to be edited in place.
    /// </summary>
    private void AddMonsterElement()
        => _monsterElements.Add(new PentagramMonsterElement { MonsterNumber = 0, Element = PentagramElement.Fire });

    private void AddPentagramGrade()
        => _pentagramGrades.Add(new PentagramGradeSetting { PentagramNumber = 200, Grade = 1 });

    private void AddErrtelOption()
    {
        // Numbered one above the highest existing index, so a deleted index is not filled again.
        var idx = _errtelOptions.Count > 0 ? _errtelOptions.Max(o => o.Index) + 1 : 1;
        _errtelOptions.Add(new ErrtelOptionSetting { Index = idx, ErrtelNumber = 221, Rank = 1, Rate = 100, Name = $"Option {idx} +%d" });
        _showErrtelOptions = true;
    }

    private void AddErrtelExtractionRate()
    {
        // Uses 10000, on the same scale as the catalog's RateOutOf10000 values.
        _errtelExtractionRates.Add(new ErrtelExtractionRateSetting { Rank = 1, Level = 0, Rate = 10000 });
        _showErrtelRates = true;
    }

    /// <summary>
    /// Each Reset replaces only its own list with fresh copies of the defaults and discards unsaved
    /// edits in that list; _configuration itself is left untouched.
    /// </summary>
    private void ResetMuunPetsToDefault()
        => _muunPets = SeasonNineSystemsCatalog.Muuns.Select(EditableMuunPet.FromSpec).ToList();

    private void ResetMuunOptionsToDefault()
        => _muunOptions = SeasonNineSystemsCatalog.MuunOptions.Select(EditableMuunOption.FromSpec).ToList();

    private void ResetPentagramGradesToDefault()
        => _pentagramGrades = SeasonNineSystemsCatalog.Pentagrams.Select(p => new PentagramGradeSetting { PentagramNumber = p.ItemNumber, Grade = p.Grade }).ToList();

    /// <summary>
    /// Builds the same copies as LoadAsync does when no errtel options are stored.
    /// </summary>
    private void ResetErrtelOptionsToDefault()
        => _errtelOptions = PentagramData.Options(null).Select(o => new ErrtelOptionSetting { Index = o.Index, ErrtelNumber = o.ErrtelNumber, Rank = o.Rank, Rate = o.Rate, ValueLv0 = o.ValueLv0, ValueLv5 = o.ValueLv5, ValueLv10 = o.ValueLv10, Name = o.Name, Values = o.Values?.ToArray(), MixRates = o.MixRates?.ToArray() }).ToList();

    private void ResetErrtelExtractionRatesToDefault()
        => _errtelExtractionRates = SeasonNineSystemsCatalog.ErrtelExtractionRates.Select(r => new ErrtelExtractionRateSetting { Rank = r.Rank, Level = r.Level, Rate = r.RateOutOf10000 }).ToList();
}
