/*
 * Loads, edits and saves three kinds of settings on one page: chaos machine rate overrides,
 * multi-vault settings and per-event mini-game rewards. Loading starts after the first render. It
 * clones the stored plug-in configurations and fills the recipe, event definition, reward and drop
 * group lists, then filters the rewards to the selected event for editing. Each save goes through
 * the plug-in or reward operations and then reloads, so after a successful save the page shows
 * what was stored. The _disposed flag is checked after awaited calls so a disposed page's state is
 * not updated.
 */
namespace RENVOLOR.Web.AdminPanel.Pages;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;

public partial class VaultChaosRewards
{
    /// <summary>
    /// Working copy bound to the editor; each load replaces it with a fresh clone, which discards
    /// unsaved edits.
    /// </summary>
    private ChaosRatesConfiguration _chaosConfig = new ();
    private MultiVaultConfiguration _vaultConfig = new ();
    private IReadOnlyList<(byte RecipeNumber, string Name)> _recipes = Array.Empty<(byte, string)>();
    private IReadOnlyList<(Guid Id, MiniGameType Type, byte Level, string EventName)> _definitions = Array.Empty<(Guid, MiniGameType, byte, string)>();
    /// <summary>
    /// Rewards for every event definition as last loaded; rows added to _editableRewards reach this
    /// list only through a save followed by a reload.
    /// </summary>
    private List<MiniGameRewardEntryDto> _allRewards = new ();
    private List<MiniGameRewardEntryDto> _editableRewards = new ();
    private IReadOnlyList<(Guid Id, string Name)> _dropGroups = Array.Empty<(Guid, string)>();

    /// <summary>
    /// Guid.Empty means no event is selected; the first load picks the first definition, and later
    /// loads keep the current choice.
    /// </summary>
    private Guid _selectedDefinitionId;
    private bool _isLoading = true;
    private bool _isSaving;
    private bool _accessDenied;
    private bool _loadError;
    private bool _disposed;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Loading here rather than during initialization means the page renders once first.
            // The explicit StateHasChanged is then needed, because finishing this method does not
            // trigger a new render.
            await this.LoadAsync().ConfigureAwait(true);
            if (!this._disposed)
            {
                this.StateHasChanged();
            }
        }
    }

    public void Dispose()
    {
        this._disposed = true;
    }

    private string L(string en, string vi)
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        // Returns the Vietnamese text when the UI culture's two-letter language is vi in any
        // letter case, and the English text otherwise.
        return string.Equals(culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase) ? vi : en;
    }

    private static T Clone<T>(T value) where T : new()
    {
        // Copies by serializing to JSON and back, so the result shares no objects with the input.
        // A null result falls back to a new instance.
        return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value)) ?? new T();
    }

    private string LookupRecipeName(byte num)
    {
        // An unknown number yields the default tuple, whose Name is null, so number 7 with no
        // matching recipe gives Recipe #7.
        return this._recipes.FirstOrDefault(r => r.RecipeNumber == num).Name ?? $"Recipe #{num}";
    }

    private async Task LoadAsync()
    {
        if (this._disposed)
        {
            return;
        }

        this._isLoading = true;
        this._accessDenied = false;
        this._loadError = false;

        try
        {
            (bool chaosExists, bool chaosActive, ChaosRatesConfiguration chaosSaved) = await PlugInSettings.ReadStoredAsync<ChaosRatesConfiguration>(
                this.PersistenceContextProvider,
                typeof(ChaosRatesPlugIn), default).ConfigureAwait(true);

            (bool vaultExists, bool vaultActive, MultiVaultConfiguration vaultSaved) = await PlugInSettings.ReadStoredAsync<MultiVaultConfiguration>(
                this.PersistenceContextProvider,
                typeof(MultiVaultPlugIn), default).ConfigureAwait(true);

            IReadOnlyList<(byte RecipeNumber, string Name)> recipes = await this.RewardsOperations!.LoadChaosRecipesAsync(default).ConfigureAwait(true);
            var (definitions, rewards, dropGroups) = await this.RewardsOperations.LoadRewardsAsync(default).ConfigureAwait(true);

            // The component may have been disposed during the awaits above, so stop before
            // touching its state.
            if (this._disposed)
            {
                return;
            }

            this._chaosConfig = Clone(chaosSaved ?? new ChaosRatesConfiguration());
            // A plug-in that is stored but deactivated shows as disabled even if its saved
            // configuration says Enabled. Saving later compares this flag against the stored
            // activation state.
            if (chaosExists && !chaosActive)
            {
                this._chaosConfig.Enabled = false;
            }

            this._vaultConfig = Clone(vaultSaved ?? new MultiVaultConfiguration());
            if (vaultExists && !vaultActive)
            {
                this._vaultConfig.Enabled = false;
            }

            this._recipes = recipes;
            this._definitions = definitions;
            this._allRewards = rewards.ToList();
            this._dropGroups = dropGroups;

            if (this._selectedDefinitionId == Guid.Empty && definitions.Count > 0)
            {
                this._selectedDefinitionId = definitions[0].Id;
            }

            this.RefreshSelectedRewards();
        }
        catch (AdminOperationException exception) when (exception.Kind == AdminOperationErrorKind.AccessDenied)
        {
            // Access denial only sets a flag for the view, with no logging and no toast.
            if (!this._disposed)
            {
                this._accessDenied = true;
            }
        }
        catch (Exception exception)
        {
            if (!this._disposed)
            {
                this._loadError = true;
                this.Logger.LogError(exception, "Error loading Chaos/Vault/Rewards page.");
                this.ToastService.ShowError(exception.Message, null);
            }
        }
        finally
        {
            // Cleared on every path, including disposal and failure, so the page never stays in
            // the loading state.
            this._isLoading = false;
        }
    }

    private void OnEventChanged(ChangeEventArgs args)
    {
        // A value that is not a Guid leaves both the selection and the editable rows unchanged.
        if (Guid.TryParse(args.Value?.ToString(), out Guid id))
        {
            this._selectedDefinitionId = id;
            this.RefreshSelectedRewards();
        }
    }

    private void RefreshSelectedRewards()
    {
        // Rebuilding the list drops any rows added with AddRewardRow that were not saved.
        this._editableRewards = this._allRewards.Where(r => r.MiniGameDefinitionId == this._selectedDefinitionId).ToList();
    }

    private void AddChaosOverride()
    {
        // With no recipes loaded, the default tuple has a null Name, so the new override uses
        // recipe 1 named Chaos Mix.
        var r = this._recipes.FirstOrDefault();
        this._chaosConfig.RecipeOverrides.Add(new ChaosRecipeOverride
        {
            RecipeNumber = r.Name != null ? r.RecipeNumber : (byte)1,
            RecipeName = r.Name ?? "Chaos Mix",
            RateMultiplier = 1.0,
        });
    }

    private void AddRewardRow()
    {
        // If the selected id matches no definition, the default tuple supplies the type's default
        // value, level 0 and an empty event name.
        var definition = this._definitions.FirstOrDefault(d => d.Id == this._selectedDefinitionId);
        this._editableRewards.Add(new MiniGameRewardEntryDto
        {
            MiniGameDefinitionId = this._selectedDefinitionId,
            Type = definition.Type,
            GameLevel = definition.Level,
            EventName = definition.EventName ?? string.Empty,
            RewardType = MiniGameRewardType.Coin,
            RewardAmount = 100000,
            RequiredSuccess = MiniGameSuccessFlags.Normal,
        });
    }

    private Task SaveChaosAsync()
    {
        return this.SavePlugInAsync(typeof(ChaosRatesPlugIn), this._chaosConfig, this._chaosConfig.Enabled,
            L("Saved Chaos Machine rates.", "Đã lưu tỉ lệ Máy Chaos."));
    }

    private Task SaveVaultAsync()
    {
        return this.SavePlugInAsync(typeof(MultiVaultPlugIn), this._vaultConfig, this._vaultConfig.Enabled,
            L("Saved multi-vault settings.", "Đã lưu cài đặt nhiều rương."));
    }

    private async Task SaveEventRewardsAsync()
    {
        // Nothing is saved while no event is selected.
        if (this._selectedDefinitionId == Guid.Empty)
        {
            return;
        }

        this._isSaving = true;
        try
        {
            // Sends the whole edited row list for this definition. The reload that follows
            // replaces _allRewards with the stored rows.
            await this.RewardsOperations!.SaveRewardsForDefinitionAsync(this._selectedDefinitionId, this._editableRewards, default).ConfigureAwait(true);
            this.ToastService.ShowSuccess(this.L("Saved event level rewards.", "Đã lưu phần thưởng cấp sự kiện."), null);
            await this.LoadAsync().ConfigureAwait(true);
        }
        catch (Exception e)
        {
            this.Logger.LogError(e, "Error saving event rewards.");
            this.ToastService.ShowError(e.Message, null);
        }
        finally
        {
            this._isSaving = false;
        }
    }

    private async Task SavePlugInAsync<T>(Type plugInType, T cfg, bool isActive, string successMessage)
        where T : class
    {
        this._isSaving = true;
        try
        {
            // The plug-in is addressed by the GUID of its CLR type.
            Guid plugInTypeId = plugInType.GUID;
            PlugInConfiguration plugInConfiguration = new PlugInConfiguration();
            plugInConfiguration.SetConfiguration(cfg);
            string json = plugInConfiguration.CustomConfiguration ?? "{}";

            // The first call, with the boolean argument false, returns a preview. A second call
            // with true and the preview's confirmationToken is made only when that token is
            // present.
            var preview = await this.PluginOperations!.ReplaceFromPanelAsync(plugInTypeId, cfg, json, false, null, cancellationToken: default).ConfigureAwait(true);
            string? token = preview["confirmationToken"]?.GetValue<string?>();
            if (token != null)
            {
                await this.PluginOperations.ReplaceFromPanelAsync(plugInTypeId, cfg, json, true, token, cancellationToken: default).ConfigureAwait(true);
            }

            (bool _, bool storedIsActive, T _) = await PlugInSettings.ReadStoredAsync<T>(this.PersistenceContextProvider, plugInType, default).ConfigureAwait(true);
            // Activation is changed only when the stored flag differs from the requested one,
            // using the same preview-and-token pattern.
            if (storedIsActive != isActive)
            {
                var activePreview = await this.PluginOperations.SetActiveAsync(plugInTypeId, isActive, false, null, cancellationToken: default).ConfigureAwait(true);
                string? t2 = activePreview["confirmationToken"]?.GetValue<string?>();
                if (t2 != null)
                {
                    await this.PluginOperations.SetActiveAsync(plugInTypeId, isActive, true, t2, cancellationToken: default).ConfigureAwait(true);
                }
            }

            this.ToastService.ShowSuccess(successMessage, null);
            // Reloading replaces the working copies with the stored values, including the Enabled
            // override applied during load.
            await this.LoadAsync().ConfigureAwait(true);
        }
        catch (Exception e)
        {
            this.Logger.LogError(e, "Failed saving plugin configuration.");
            this.ToastService.ShowError(e.Message, null);
        }
        finally
        {
            this._isSaving = false;
        }
    }
}
