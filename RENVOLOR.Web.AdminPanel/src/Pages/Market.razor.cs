/*
 * Backs an admin page for the item market plug-in. Loading reads the stored configuration and
 * active flag, keeps an editable copy of the configuration, and reads the listings and up to 100
 * audit entries from the store file that the configuration names. Saving first normalizes the
 * banned-item text. It then replaces the configuration and, only when it differs from the stored
 * value, the active flag. Each of these goes through a dry run that may return a confirmation
 * token, followed by an apply call that carries that token. Canceling a listing runs the market
 * engine against the same store, and both success paths reload all page state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.PlugIns.ItemMarket;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages
{
    /// <summary>Item Market plug-in settings.</summary>
    [Authorize]
    [Authorize(Policy = "RENVOLOR.Administrator")]
    public partial class Market
    {
        /// <summary>
        /// Resolved once, on first use of the type, from the host's configured time zone; every
        /// SydneyTime call converts into this zone.
        /// </summary>
        private static readonly TimeZoneInfo SydneyZone = ResolveSydneyZone();

        /// <summary>
        /// Returns the Vietnamese text when the UI culture's two-letter name is "vi" in any letter
        /// case, so "vi-VN" picks vi; any other culture gets the English text.
        /// </summary>
        private static string L(string en, string vi)
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
                ? vi
                : en;
        }

        private static string SydneyTime(DateTime utc)
        {
            // SpecifyKind makes the value count as UTC whatever its stored Kind.
            var sydney = TimeZoneInfo.ConvertTimeFromUtc(
                DateTime.SpecifyKind(utc, DateTimeKind.Utc),
                SydneyZone);
            // Invariant culture keeps the 24-hour, minute-precision format the same under every UI
            // culture.
            return sydney.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        private static TimeZoneInfo ResolveSydneyZone() => RENVOLOR.Interfaces.HostSettings.CurrentTimeZone();

        private bool _isLoading = true;
        private bool _isActive;
        private bool _isSaving;
        private MarketConfiguration? _configuration;
        /// <summary>
        /// Banned items joined one per line for editing; SaveAsync parses this text back into the
        /// list.
        /// </summary>
        private string _bannedText = string.Empty;
        private List<MarketListing> _listings = new();
        private List<MarketAuditEntry> _audit = new();

        [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

        [Inject] private PluginWriteOperations PluginOperations { get; set; } = null!;

        [Inject] private IToastService ToastService { get; set; } = null!;

        [Inject] private ILogger<Market> Logger { get; set; } = null!;

        protected override Task OnInitializedAsync() => LoadAsync();

        private async Task LoadAsync()
        {
            _isLoading = true;
            try
            {
                var (_, active, configuration) = await PlugInSettings
                    .ReadStoredAsync<MarketConfiguration>(PersistenceContextProvider, typeof(MarketPlugIn))
                    .ConfigureAwait(true);
                _isActive = active;

                configuration ??= new MarketConfiguration();
                // The JSON round-trip builds a separate instance, so form edits stay out of the
                // object returned by the settings read.
                configuration = JsonSerializer.Deserialize<MarketConfiguration>(
                        JsonSerializer.Serialize(configuration)) ?? new MarketConfiguration();
                _configuration = configuration;
                _bannedText = string.Join(Environment.NewLine, configuration.BannedItems);

                var store = MarketStore.Open(configuration.FileName);
                // Both lists are materialized inside the Read callback; the audit keeps the first
                // 100 entries in log order.
                var data = store.Read(d => (
                    d.Listings.ToList(),
                    d.AuditLog.Take(100).ToList()));
                _listings = data.Item1;
                _audit = data.Item2;
            }
            catch (Exception ex)
            {
                // On failure the earlier page state is left in place; the finally block still
                // clears the loading flag.
                Logger.LogError(ex, "Error loading Item Market settings.");
                ToastService.ShowError(ex.Message);
            }
            finally
            {
                _isLoading = false;
            }
        }

        private async Task CancelListingAsync(string listingId)
        {
            // Without a loaded configuration there is no store file name to open.
            if (_configuration is null)
                return;

            var store = MarketStore.Open(_configuration.FileName);
            var engine = new MarketEngine(_configuration, store, enabled: true);
            // If the engine reports false, no toast is shown and the page is not reloaded.
            if (engine.CancelListing("admin", listingId, true, "admin", DateTime.UtcNow))
            {
                ToastService.ShowSuccess(L("Listing canceled and item queued for seller claim.", "Đã hủy tin đăng và chuyển đồ về Kho chợ của người bán."));
                await LoadAsync().ConfigureAwait(true);
            }
        }

        private async Task SaveAsync()
        {
            var configuration = _configuration;
            if (configuration is null)
                return;

            // Splits on line breaks, commas and semicolons, trims entries and drops blanks and any
            // entry without ':', then removes case-insensitive duplicates; "1:5, 1:5;abc\n2:3"
            // becomes ["1:5", "2:3"].
            configuration.BannedItems = _bannedText
                .Split(new[] { '\r', '\n', ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Where(s => s.Contains(':'))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            _isSaving = true;
            try
            {
                var cfg = new PlugInConfiguration();
                cfg.SetConfiguration(configuration);
                // An empty JSON object is sent when serialization yields no text.
                var json = cfg.CustomConfiguration ?? "{}";

                // The dry run only asks for confirmation; if it returns no token, the apply call
                // is skipped and the configuration is not applied here.
                var result = await PluginOperations
                    .ReplaceFromPanelAsync(typeof(MarketPlugIn).GUID, configuration, json, apply: false)
                    .ConfigureAwait(true);
                var token = result["confirmationToken"]?.GetValue<string>();
                if (token is not null)
                {
                    await PluginOperations
                        .ReplaceFromPanelAsync(typeof(MarketPlugIn).GUID, configuration, json, apply: true, confirmationToken: token)
                        .ConfigureAwait(true);
                }

                // The stored active flag is re-read after the replace, and the flag is sent only
                // when the form's value differs from it.
                var stored = await PlugInSettings
                    .ReadStoredAsync<MarketConfiguration>(PersistenceContextProvider, typeof(MarketPlugIn))
                    .ConfigureAwait(true);
                if (stored.IsActive != _isActive)
                {
                    var activeResult = await PluginOperations
                        .SetActiveAsync(typeof(MarketPlugIn).GUID, _isActive, apply: false)
                        .ConfigureAwait(true);
                    token = activeResult["confirmationToken"]?.GetValue<string>();
                    if (token is not null)
                    {
                        await PluginOperations
                            .SetActiveAsync(typeof(MarketPlugIn).GUID, _isActive, apply: true, confirmationToken: token)
                            .ConfigureAwait(true);
                    }
                }

                ToastService.ShowSuccess(L("Saved Item Market settings.", "Đã lưu cài đặt Chợ vật phẩm."));
                await LoadAsync().ConfigureAwait(true);
            }
            catch (AdminOperationException ex)
            {
                ToastService.ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error saving Item Market settings.");
                ToastService.ShowError(ex.Message);
            }
            finally
            {
                _isSaving = false;
            }
        }
    }
}
