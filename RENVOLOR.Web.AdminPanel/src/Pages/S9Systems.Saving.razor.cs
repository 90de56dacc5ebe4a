/*
 * Saves the Season 9 systems settings edited on the admin page. SaveAsync clamps a few scalar
 * limits, then calls TryReadTables to copy the page's editable tables into the configuration.
 * Where a table matches the built-in catalog, it stores null or an empty list instead. It then
 * wraps the configuration in a plug-in envelope and replaces the stored settings with a preview
 * call, followed by a confirmed call when the preview returns a confirmation token. The same
 * pattern changes the plug-in's active state, but only when the stored flag differs. A status
 * message, a toast and the saving flag report the outcome.
 */
using RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Components;
using RENVOLOR.Persistence;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging;
namespace RENVOLOR.Web.AdminPanel.Pages;

#pragma warning disable SA1649, SA1600

public partial class S9Systems : ComponentBase
{
    /// <summary>
    /// Only FormatException and OverflowException are caught here; on those it sets an error status
    /// and returns false. Any other exception reaches SaveAsync's handler.
    /// </summary>
    private bool TryReadTables(SeasonNineSystemsConfiguration cfg)
    {
        try
        {
            var muunCosts = new List<int>();
            // Splits on commas, semicolons or spaces and skips empty entries, so "10, 20;;30"
            // yields 10, 20, 30. Empty text gives an empty list, and negative values become 0.
            foreach (var part in _muunCostsText.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                muunCosts.Add(Math.Max(0, int.Parse(part, CultureInfo.InvariantCulture)));
            }

            cfg.MuunLevelUpEnergyCosts = muunCosts;

            var pets = _muunPets.Select(p => p.ToSpec()).ToList();
            var options = _muunOptions.Select(o => o.ToSpec()).ToList();
            // Pets and options get null when they equal the catalog in the same order under
            // SequenceEqual.
            cfg.MuunPets = pets.SequenceEqual(SeasonNineSystemsCatalog.Muuns) ? null : pets;
            cfg.MuunOptions = options.SequenceEqual(SeasonNineSystemsCatalog.MuunOptions) ? null : options;
            cfg.MonsterElements = _monsterElements
                .Where(m => m.MonsterNumber > 0)
                .Select(m => new PentagramMonsterElement { MonsterNumber = m.MonsterNumber, Element = m.Element })
                .ToList();
            var defaultGrades = SeasonNineSystemsCatalog.Pentagrams.Select(p => (p.ItemNumber, p.Grade)).ToList();
            var configuredGrades = _pentagramGrades
                .Select(g => (g.PentagramNumber, (byte)Math.Clamp((int)g.Grade, 1, 3)))
                .ToList();
            // A match with the defaults is stored as an empty list, unlike pets and options, which
            // use null.
            cfg.PentagramGrades = configuredGrades.SequenceEqual(defaultGrades)
                ? new System.Collections.Generic.List<PentagramGradeSetting>()
                : configuredGrades.Select(g => new PentagramGradeSetting { PentagramNumber = g.Item1, Grade = g.Item2 }).ToList();

            // Errtel options are compared as serialized JSON with ordinal comparison, so order and
            // every serialized value must match the defaults.
            var defaultsJson = JsonSerializer.Serialize(PentagramData.Options(null));
            var optionsJson = JsonSerializer.Serialize(_errtelOptions);
            cfg.ErrtelOptions = string.Equals(optionsJson, defaultsJson, StringComparison.Ordinal)
                ? new System.Collections.Generic.List<ErrtelOptionSetting>()
                : _errtelOptions;

            var defaultRates = SeasonNineSystemsCatalog.ErrtelExtractionRates
                .Select(r => (r.Rank, r.Level, r.RateOutOf10000))
                .ToList();
            var configuredRates = _errtelExtractionRates
                .Select(r => (r.Rank, r.Level, r.Rate))
                .ToList();
            // Compares rank, level and rate tuples in order against the catalog; a match stores an
            // empty list.
            cfg.ErrtelExtractionRates = configuredRates.SequenceEqual(defaultRates)
                ? new System.Collections.Generic.List<ErrtelExtractionRateSetting>()
                : _errtelExtractionRates;
            return true;
        }
        catch (Exception ex) when (ex is FormatException or OverflowException)
        {
            _statusIsError = true;
            _statusMessage = T(
                "The Season 9 tables couldn't be read: " + ex.Message,
                "Không đọc được bảng Season 9: " + ex.Message,
                "Die Season-9-Tabellen konnten nicht gelesen werden: " + ex.Message,
                "无法读取第 9 赛季表：" + ex.Message);
            ToastService.ShowError(_statusMessage, null);
            // SaveAsync's finally block also clears this flag.
            _isSaving = false;
            return false;
        }
    }

    private async Task SaveAsync()
    {
        // With no configuration loaded, nothing is saved and the flags are left unchanged.
        if (_configuration is not { } cfg) return;
        _isSaving = true;
        _statusMessage = null;
        _statusIsError = false;
        try
        {
            cfg.Enabled = _isActive;
            // For example, 450 becomes 400 and 150 becomes 200.
            cfg.MasterLevelMaxCap = (short)Math.Clamp((int)cfg.MasterLevelMaxCap, 200, 400);
            cfg.ShieldBurnSdPercent = Math.Clamp(cfg.ShieldBurnSdPercent, 1, 100);
            cfg.SpellOfProtectionDefensePct = Math.Clamp(cfg.SpellOfProtectionDefensePct, 1, 100);
            // A table read failure stops the save before anything is written; the error status is
            // already set.
            if (!TryReadTables(cfg)) return;

            var envelope = new PlugInConfiguration();
            envelope.SetConfiguration(cfg);
            // Falls back to "{}" when the envelope produces no custom JSON.
            var json = envelope.CustomConfiguration ?? "{}";
            var pluginId = typeof(SeasonNineSystemsPlugIn).GUID;
            // The first call passes false and no token; the second call, with true and the
            // returned token, performs the replace.
            var preview = await PluginOperations.ReplaceFromPanelAsync(pluginId, cfg, json, false, null, cancellationToken: default).ConfigureAwait(true);
            var token = preview["confirmationToken"]?.GetValue<string>();
            if (token != null) await PluginOperations.ReplaceFromPanelAsync(pluginId, cfg, json, true, token, cancellationToken: default).ConfigureAwait(true);

            // Reads the stored active flag after the replace, and only toggles activation when it
            // differs from the page's choice.
            var (_, wasActive, _) = await PlugInSettings.ReadStoredAsync<SeasonNineSystemsConfiguration>(PersistenceContextProvider, typeof(SeasonNineSystemsPlugIn), default).ConfigureAwait(true);
            if (wasActive != _isActive)
            {
                preview = await PluginOperations.SetActiveAsync(pluginId, _isActive, false, null, cancellationToken: default).ConfigureAwait(true);
                token = preview["confirmationToken"]?.GetValue<string>();
                if (token != null) await PluginOperations.SetActiveAsync(pluginId, _isActive, true, token, cancellationToken: default).ConfigureAwait(true);
            }

            _statusMessage = T("Season 9 systems settings saved.", "Đã lưu cấu hình hệ thống Season 9.", "Season-9-Systemeinstellungen gespeichert.", "第 9 赛季系统配置已保存。");
            ToastService.ShowSuccess(_statusMessage);
        }
        catch (Exception e)
        {
            this.Logger.LogError(e, "Error saving Season 9 systems settings.");
            _statusIsError = true;
            // The exception's own message is shown untranslated.
            _statusMessage = e.Message;
            ToastService.ShowError(e.Message);
        }
        finally
        {
            _isSaving = false;
        }
    }
}
