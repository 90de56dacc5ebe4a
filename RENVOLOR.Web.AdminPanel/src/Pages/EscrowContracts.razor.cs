using System.Globalization;
using System.Text.Json;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.Escrow;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Both attributes apply and both must pass: the user must be signed in and must meet the
/// "RENVOLOR.Administrator" policy. The route attribute makes this class the page at
/// /escrow-contracts.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/escrow-contracts")]
public class EscrowContracts : ComponentBase
{
    /// <summary>
    /// This is the working copy the form edits. It is null until the first load succeeds.
    /// </summary>
    private EscrowConfiguration? _configuration;
    /// <summary>
    /// The lists start empty so the first render can enumerate them before loading finishes.
    /// </summary>
    private List<EscrowContract> _contracts = [];
    /// <summary>
    /// Top reputation entries from the same store as the contracts, refreshed by every LoadAsync.
    /// The reputation table iterates this list as it stands, so it stays empty until a load first
    /// succeeds.
    /// </summary>
    private List<EscrowReputationEntry> _reputations = [];
    /// <summary>
    /// Newest cash-out requests, at most 100, read from the shared store on each load. Both the
    /// empty-message check and the cash-out table read this field, so a failed load leaves the
    /// previous rows on screen.
    /// </summary>
    private List<RENVOLOR.GameLogic.PlugIns.Escrow.TradeCreditCashOutRequest> _tcCashOuts = [];
    /// <summary>
    /// Null until a reconciliation has run, and the report panel stays hidden until then.
    /// </summary>
    private TradeCreditReconciliationReport? _tcReconciliation;
    /// <summary>
    /// Editable text form of the banned-item list. LoadAsync fills it by joining the list with a
    /// comma and a space, and SaveAsync parses it back, so the list in the working copy only
    /// changes when Save runs; typing here alone alters nothing stored.
    /// </summary>
    private string _bannedItemsText = string.Empty;
    /// <summary>
    /// Shared by freeze, cancel and both kinds of dispute ruling. Reloads do not clear it.
    /// </summary>
    private string _adminReason = string.Empty;
    /// <summary>
    /// Shared by manual confirmation, payout marking and cash-out marking. Reloads do not clear it.
    /// </summary>
    private string _hostPayoutRef = string.Empty;
    /// <summary>
    /// Login typed for a trade-credit top-up. It is trimmed when passed to the engine and again for
    /// the activity log account, and no handler clears it afterwards, so it stays filled for the
    /// next top-up.
    /// </summary>
    private string _tcTopUpLogin = string.Empty;
    /// <summary>
    /// Default number of units offered for a top-up.
    /// </summary>
    private long _tcTopUpUnits = 10;
    /// <summary>
    /// Optional reference for a top-up. A blank or whitespace value makes
    /// IssueTradeCreditTopUpAsync build a time-based reference instead, and a typed value is
    /// trimmed before use.
    /// </summary>
    private string _tcTopUpRef = string.Empty;
    /// <summary>
    /// Starts unticked and changes only through the ban checkbox in the Direct VND disputes card.
    /// ResolveDisputeAsync reads it at ruling time and also records its value in the log details.
    /// </summary>
    private bool _banLosingAccount;
    /// <summary>
    /// True from the start so the first render shows the loading text instead of an empty form.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// True only while SaveAsync runs; the Save button reads it for its disabled attribute on every
    /// render.
    /// </summary>
    private bool _isSaving;

    /// <summary>
    /// Loads settings, lists and the reconciliation once when the component initializes.
    /// </summary>
    protected override Task OnInitializedAsync() => LoadAsync();

    /// <summary>
    /// Returns the Vietnamese text when the current UI culture's two-letter language is "vi",
    /// compared without case, and the English text for every other culture. The culture is read on
    /// each call, so text follows the culture in effect when it renders.
    /// </summary>
    private static string L(string en, string vi) =>
        string.Equals(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase)
            ? vi
            : en;

    /// <summary>
    /// A missing configuration and a null currency list both read as not allowed.
    /// </summary>
    private bool IsCurrencyAllowed(EscrowCurrency cur) => _configuration?.AllowedCurrencies?.Contains(cur) ?? false;

    /// <summary>
    /// The Contains check keeps the list free of duplicates, and removing an absent currency
    /// changes nothing. With no configuration loaded, the call does nothing.
    /// </summary>
    private void ToggleCurrency(EscrowCurrency cur, bool enabled)
    {
        // The currency checkboxes render only after a configuration has loaded, but this guard
        // keeps the method harmless if it is ever called with none.
        if (_configuration == null)
        {
            return;
        }

        // Creates the list on first use so a stored null can still gain entries.
        _configuration.AllowedCurrencies ??= [];
        // Ticking a currency that is already present adds nothing, so repeated change events for
        // the same box cannot grow the list.
        if (enabled && !_configuration.AllowedCurrencies.Contains(cur))
        {
            // New entries go to the end of the list, so the saved order follows the order in which
            // currencies were ticked, not the declared enum order.
            _configuration.AllowedCurrencies.Add(cur);
        }
        else if (!enabled)
        {
            // List.Remove drops only the first match. Duplicates can exist only if the stored list
            // already held them, and in that case one unticking leaves a copy behind and the box
            // still renders as ticked.
            _configuration.AllowedCurrencies.Remove(cur);
        }
    }

    /// <summary>
    /// Reads the stored plug-in settings and creates the player context used when a dispute ruling
    /// bans an account. The null! initializer only silences the nullable warning; the framework
    /// sets injected properties before initialization runs.
    /// </summary>
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;
    /// <summary>
    /// Consulted only in the ban path of ResolveDisputeAsync, to get the game configuration the
    /// player context is created with.
    /// </summary>
    [Inject] private RENVOLOR.Persistence.IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> GameConfigurationSource { get; set; } = null!;
    /// <summary>
    /// ResolveEngine walks this provider's server list to find a game server whose context holds
    /// the escrow plug-in.
    /// </summary>
    [Inject] private RENVOLOR.Interfaces.IServerProvider ServerProvider { get; set; } = null!;
    /// <summary>
    /// Carries out the preview-and-confirm writes that SaveAsync uses, first for replacing the
    /// settings and then for changing the active state.
    /// </summary>
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = null!;
    /// <summary>
    /// Every outcome shown to the admin goes through this service: success texts, engine status
    /// strings and caught exception messages.
    /// </summary>
    [Inject] private IToastService ToastService { get; set; } = null!;
    /// <summary>
    /// Receives the exceptions caught in LoadAsync and SaveAsync. The action handlers have no try
    /// block of their own.
    /// </summary>
    [Inject] private ILogger<EscrowContracts> Logger { get; set; } = null!;

    /// <summary>
    /// Rebuilds all loaded page state: the working configuration, the banned-item text, the
    /// contract, reputation and cash-out lists, and the reconciliation report. It is the shared
    /// last step of Save, Refresh and each successful action, so whatever changes on screen after
    /// an action comes from a fresh read of the store.
    /// </summary>
    private async Task LoadAsync()
    {
        // Set again on each reload, not only the first, so any render that runs while the reads
        // are still awaited shows the loading text instead of a half-updated form.
        _isLoading = true;
        try
        {
            // The tuple holds whether the plug-in is registered, whether it is active, and the
            // stored settings, which may be null.
            var (registered, active, stored) = await PlugInSettings.ReadStoredAsync<EscrowConfiguration>(
                PersistenceContextProvider,
                typeof(EscrowContractsPlugIn));

            // The JSON round trip gives the page its own copy of the stored settings, so edits in
            // the form do not touch the stored object until Save. Any member the serializer skips
            // comes back at its default, and a null result falls back to a fresh configuration.
            // Refresh and every successful action end in LoadAsync, so this copy is rebuilt each
            // time and any unsaved edits in the form are dropped.
            _configuration = JsonSerializer.Deserialize<EscrowConfiguration>(
                                 JsonSerializer.Serialize(stored ?? new EscrowConfiguration()))
                             ?? new EscrowConfiguration();

            // An unregistered or inactive plug-in shows Enabled as off, whatever the stored JSON
            // says. The box therefore mirrors what is running, and Save calls SetActiveAsync only
            // when the admin actually changes it.
            if (!registered || !active)
            {
                _configuration.Enabled = false;
            }

            // A null list shows as empty text. Save parses this text back into the list.
            _bannedItemsText = string.Join(", ", _configuration.BannedItems ?? []);

            // Resolved anew on every load, so the lists follow whichever server hosts the plug-in
            // at that moment, or the fallback store when none does.
            var engine = ResolveEngine();
            // Overdue contracts are expired before the lists are read. Opening or refreshing the
            // page therefore changes stored state, and the lists reflect expiry already applied.
            engine.ExpireDueContracts(DateTime.UtcNow);

            // Only the 100 newest contracts by creation time are loaded. The dispute panel and
            // host payout panel filter this same list, so older contracts do not appear in them
            // either.
            _contracts = engine.Store.Read(d => d.Contracts.OrderByDescending(x => x.CreatedAtUtc).Take(100).ToList());
            // Reputation entries are read inside the store's Read callback and collected into a
            // new list, so the page keeps its own snapshot between loads rather than the store's
            // collection.
            _reputations = engine.Store.Read(d => d.Reputations.Values
                .OrderByDescending(r => r.Score).ThenBy(r => r.LoginName).Take(50).ToList());
            // _configuration was given a non-null value a few lines above, so this fallback does
            // not take effect here; the trade-credit engine receives the same working copy as
            // everything else.
            var tcCfg = _configuration ?? new EscrowConfiguration();
            // The trade-credit engine shares the contract engine's store, so the report is
            // computed from the same data the lists were read from.
            var tcEngine = new EscrowTradeCreditEngine(tcCfg, engine.Store);
            // Each load replaces the report, so the panel shows the latest computation rather than
            // the result of the last manual reconcile.
            _tcReconciliation = tcEngine.Reconcile(DateTime.UtcNow);
            // Cash-out requests follow the same newest-first, at-most-100 rule as contracts,
            // ordered by each request's own creation time.
            _tcCashOuts = engine.Store.Read(d => d.TradeCreditCashOuts.OrderByDescending(x => x.CreatedAtUtc).Take(100).ToList());
        }
        catch (Exception ex)
        {
            // A failed load is logged and shown as a toast. The lists keep their previous
            // contents, and if no configuration has ever loaded, the page renders only its header.
            Logger.LogError(ex, "Error loading Escrow Contracts admin page.");
            // Only the exception message reaches the toast; the stack trace and any inner
            // exceptions go only to the log.
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Cleared in finally so a failed load still replaces the loading text.
            _isLoading = false;
        }
    }

    /// <summary>
    /// Saves the working copy in a fixed order: acknowledgement gates, banned-item parsing,
    /// settings replace, activation change, then a reload. Each write awaits its confirmation
    /// before the next step starts, so a later step never runs ahead of an earlier one.
    /// </summary>
    private async Task SaveAsync()
    {
        // Captured once, so every check and write below uses the same configuration object.
        var cfg = _configuration;
        // There is nothing to save until a configuration has loaded.
        if (cfg == null)
        {
            return;
        }

        // Set before the try block so the finally clause always pairs with it, including when a
        // gate returns early.
        _isSaving = true;
        try
        {
            // The three acknowledgement checks run before anything is parsed or written. The first
            // one that fails clears its Enabled flag in the working copy, shows its warning and
            // returns. Nothing is persisted and the later checks are not reached. The checks are
            // needed because the Enabled boxes are only disabled while unacknowledged: unticking
            // the acknowledgement after enabling leaves Enabled set.
            if (cfg.DirectVndEnabled && !cfg.DirectVndComplianceAcknowledged)
            {
                cfg.DirectVndEnabled = false;
                ToastService.ShowError(L("Please tick 'I understand' under the Vietnamese law notice before enabling Direct P2P VND.", "Vui lòng đánh dấu 'Tôi hiểu' tại cảnh báo pháp lý Việt Nam trước khi bật VND P2P trực tiếp."));
                return;
            }
            // Reached only after the Direct VND gate passes, so with two unacknowledged modes the
            // admin sees one warning per Save attempt and must press Save again to hit the second.
            if (cfg.HostVndEnabled && !cfg.HostVndComplianceAcknowledged)
            {
                cfg.HostVndEnabled = false;
                ToastService.ShowError(L("Please tick 'I understand' under the Vietnamese law notice before enabling Host-mediated VND.", "Vui lòng đánh dấu 'Tôi hiểu' tại cảnh báo pháp lý Việt Nam trước khi bật VND qua chủ server."));
                return;
            }
            // The Trade Credit gate is the last one; by this point both VND gates have passed.
            if (cfg.TradeCreditEnabled && !cfg.TradeCreditComplianceAcknowledged)
            {
                cfg.TradeCreditEnabled = false;
                ToastService.ShowError(L("Please tick 'I understand' under the Trade Credit high-risk legal warning before enabling.", "Vui lòng đánh dấu 'Tôi hiểu' tại cảnh báo pháp lý mức cao của Tiền Tín dụng trước khi bật."));
                return;
            }

            // Banned entries may be separated by commas, semicolons or line breaks. Entries are
            // trimmed, blanks are dropped, and duplicates are removed ignoring case, keeping the
            // first spelling. Example: "12:5; Box ,12:5\nbox" becomes ["12:5", "Box"].
            cfg.BannedItems = _bannedItemsText
                .Split([',', '\n', '\r', ';'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            // SetConfiguration serializes cfg into CustomConfiguration. An empty JSON object is
            // sent when that stays null.
            var plugIn = new RENVOLOR.PlugIns.PlugInConfiguration();
            plugIn.SetConfiguration(cfg);

            var json = plugIn.CustomConfiguration ?? "{}";
            // The plug-in type's GUID identifies the plug-in in both the replace and the
            // activation calls.
            var id = typeof(EscrowContractsPlugIn).GUID;

            // Writes use two steps. The first call, with confirm false, returns a preview. The
            // second call, with confirm true, must echo the preview's "confirmationToken". When
            // the preview carries no token, the commit call is skipped.
            var preview = await PluginOperations.ReplaceFromPanelAsync(id, cfg, json, false);
            var token = preview["confirmationToken"]?.GetValue<string>();
            if (token != null)
            {
                // The commit repeats the same id, configuration object and JSON as the preview,
                // plus the echoed token, so what is committed is what was previewed.
                await PluginOperations.ReplaceFromPanelAsync(id, cfg, json, true, token);
            }

            // Whether the plug-in is active is stored apart from its settings JSON. It is read
            // again after the replace and switched only when it differs from the Enabled box,
            // using the same preview-then-confirm steps.
            var (_, active2, _) = await PlugInSettings.ReadStoredAsync<EscrowConfiguration>(
                PersistenceContextProvider,
                typeof(EscrowContractsPlugIn));
            // Example: stored as inactive while the Enabled box is ticked gives active2 false and
            // Enabled true, so the activation steps run; when the two agree, no activation call is
            // made at all.
            if (active2 != cfg.Enabled)
            {
                // Activation has its own preview and its own token, separate from the settings
                // replace above.
                var preview2 = await PluginOperations.SetActiveAsync(id, cfg.Enabled, false);
                var token2 = preview2["confirmationToken"]?.GetValue<string>();
                if (token2 != null)
                {
                    await PluginOperations.SetActiveAsync(id, cfg.Enabled, true, token2);
                }
            }

            ToastService.ShowSuccess(L("Saved escrow settings.", "Đã lưu cấu hình hợp đồng ký gửi."));
            // Reloads so the form shows what was persisted, including Enabled as recomputed from
            // the active state.
            await LoadAsync();
        }
        catch (Exception ex)
        {
            // Errors from any write step land here. A replace that already committed stays
            // committed if the later activation step throws.
            Logger.LogError(ex, "Error saving Escrow Contracts settings.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Cleared in finally so the Save button is enabled again after a success, a failed
            // gate or an exception.
            _isSaving = false;
        }
    }

    /// <summary>
    /// Prefers the engine held by the escrow plug-in of the first game server whose context has
    /// that plug-in, so admin actions act on that server's engine. If no server has it, the store
    /// file named in the page's working configuration is opened and a separate engine is built over
    /// it.
    /// </summary>
    private EscrowEngine ResolveEngine()
    {
        // Servers that do not expose a game server context are skipped by OfType. The first server
        // with the plug-in wins, so with several such servers the order of Servers decides which
        // engine is used.
        foreach (var server in ServerProvider.Servers.OfType<IGameServerContextProvider>())
        {
            // Get returns null for a server without the plug-in, and the loop moves on to the next
            // server.
            var plugIn = EscrowContractsPlugIn.Get(server.Context);
            if (plugIn != null)
            {
                // Returning the server's own engine means expiry, the lists and the admin actions
                // all work on the engine instance that server uses.
                return plugIn.GetEngine();
            }
        }

        // Reached only when no server hosts the plug-in. Before the first load _configuration is
        // null, and a default configuration supplies the file name.
        var cfg = _configuration ?? new EscrowConfiguration();
        // The fallback store comes from the file name in the page's working configuration, so an
        // unsaved edit to that name takes effect here.
        var store = EscrowStore.Open(cfg.FileName);
        // A new store and engine are created on every call in this branch, so nothing is carried
        // over between a load and the actions that follow it.
        return new EscrowEngine(cfg, store);
    }

    /// <summary>
    /// Freezes or unfreezes one contract. It logs and reloads only when the engine reports the
    /// change.
    /// </summary>
    private async Task FreezeAsync(string contractId, bool freeze)
    {
        var engine = ResolveEngine();
        // A blank note gives a fixed reason that depends on the direction; otherwise the trimmed
        // note is used. The log entry, toast and reload happen only when SetFrozen returns true; a
        // false result changes nothing on screen.
        var reason = string.IsNullOrWhiteSpace(_adminReason) ? (freeze ? "Frozen by admin" : "Unfrozen by admin") : _adminReason.Trim();
        if (engine.SetFrozen(contractId, freeze, reason))
        {
            // Log ids take a fixed prefix per action plus a GUID in "N" form, which is 32 hex
            // digits with no hyphens.
            RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogPlugIn.RecordExternal(new RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogEntry
            {
                Id = $"esc-adm-frz-{Guid.NewGuid():N}",
                TimestampUtc = DateTime.UtcNow,
                Kind = RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityKind.Administration,
                Account = "ADMIN",
                ItemSummary = (freeze ? "Froze" : "Unfroze") + " escrow " + contractId,
                Details = reason
            });
            // The toast text depends only on the direction requested, since SetFrozen has already
            // reported that the change was made.
            ToastService.ShowSuccess(freeze ? L("Contract frozen.", "Đã đóng băng hợp đồng.") : L("Contract unfrozen.", "Đã mở khóa hợp đồng."));
            await LoadAsync();
        }
    }

    /// <summary>
    /// Force-cancels a contract as "ADMIN" and reloads on success. The status string is shown on
    /// failure.
    /// </summary>
    private async Task AdminCancelAsync(string contractId)
    {
        var engine = ResolveEngine();
        // Example: a blank note gives "Admin force cancel", while a note of "  duplicate listing "
        // becomes "duplicate listing".
        var reason = string.IsNullOrWhiteSpace(_adminReason) ? "Admin force cancel" : _adminReason.Trim();
        // Item1 is a status string. Only an exact "Ok" counts as success, and any other value is
        // shown to the admin as it is.
        var result = engine.CancelContract("ADMIN", contractId, true, reason, DateTime.UtcNow);
        if (result.Item1 == "Ok")
        {
            // The log entry is written only after the engine reports success, so a refused cancel
            // leaves no activity record.
            RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogPlugIn.RecordExternal(new RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogEntry
            {
                Id = $"esc-adm-can-{Guid.NewGuid():N}",
                TimestampUtc = DateTime.UtcNow,
                Kind = RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityKind.Administration,
                Account = "ADMIN",
                ItemSummary = "Admin cancelled escrow " + contractId,
                Details = reason
            });
            // This toast text is shown only after an "Ok" result.
            ToastService.ShowSuccess(L("Contract cancelled and goods returned to owed deliveries.", "Đã hủy hợp đồng và hoàn hàng về hộp quà."));
            await LoadAsync();
        }
        else
        {
            // The raw status is inserted into both language versions, so the admin sees the
            // engine's own code whatever the UI culture is.
            ToastService.ShowError(L("Cannot cancel (" + result.Item1 + ").", "Không thể hủy (" + result.Item1 + ")."));
        }
    }

    /// <summary>
    /// Rules a Direct VND dispute for the buyer or the seller, optionally bans the losing account,
    /// then logs the ruling and reloads.
    /// </summary>
    private async Task ResolveDisputeAsync(string contractId, bool awardToBuyer)
    {
        // Engines built in these handlers use the page's working configuration, which includes any
        // form edits that have not been saved yet.
        var cfg = _configuration ?? new EscrowConfiguration();
        // The base engine is needed here only for its store; the ruling itself runs on the Direct
        // VND engine built next.
        var engine = ResolveEngine();
        // Built over the same store, so the ruling changes the data that the reload reads back
        // into the lists.
        var dvEngine = new EscrowDirectVndEngine(cfg, engine.Store);
        // Example: a blank note with awardToBuyer true gives "Evidence accepted for buyer", and
        // with false it gives "Returned to seller".
        var note = string.IsNullOrWhiteSpace(_adminReason)
            ? (awardToBuyer ? "Evidence accepted for buyer" : "Returned to seller")
            : _adminReason.Trim();

        // Item1 is the status. Item3 is the account that the ban and the log entry refer to.
        var result = dvEngine.ResolveDispute(contractId, awardToBuyer, note, DateTime.UtcNow);
        // On failure nothing else happens: no ban, no log entry and no reload.
        if (result.Item1 != "Ok")
        {
            ToastService.ShowError(L("Cannot resolve dispute (" + result.Item1 + ").", "Không thể xử lý tranh chấp (" + result.Item1 + ")."));
            // Returning here also skips the reload, so the dispute block keeps showing the
            // contract as it was last loaded.
            return;
        }

        // The ban runs only when the box is ticked and the ruling returned an account in Item3. By
        // this point the ruling is already stored, so an unknown login, which is skipped silently,
        // or a failure here leaves the ruling in place.
        if (_banLosingAccount && !string.IsNullOrWhiteSpace(result.Item3))
        {
            var gameConfiguration = await GameConfigurationSource.GetOwnerAsync(Guid.Empty);
            // With using var, the player context is disposed when this if block ends, so it lives
            // only for the ban.
            using var ctx = PersistenceContextProvider.CreateNewPlayerContext(gameConfiguration);
            // The account is looked up by the login the ruling returned, not by anything typed on
            // the page.
            var acc = await ctx.GetAccountByLoginNameAsync(result.Item3);
            if (acc is not null)
            {
                // The account state is set directly and saved through a separate player context,
                // not through the escrow store.
                acc.State = RENVOLOR.DataModel.Entities.AccountState.Banned;
                await ctx.SaveChangesAsync();
            }
        }

        // The entry records whether the ban box was ticked, even when no account was banned
        // because Item3 was blank or the login was not found.
        RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogPlugIn.RecordExternal(new RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogEntry
        {
            Id = $"esc-res-{Guid.NewGuid():N}",
            TimestampUtc = DateTime.UtcNow,
            Kind = RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityKind.Administration,
            Account = "ADMIN",
            PartnerAccount = result.Item3,
            Details = $"Resolved dispute {contractId} (awardToBuyer={awardToBuyer}, banLoser={_banLosingAccount}): {note}"
        });

        // The success text depends only on the ruling direction and does not say whether a ban was
        // applied.
        ToastService.ShowSuccess(awardToBuyer ? L("Dispute resolved for buyer (seller bond forfeited).", "Đã xử lý giao hàng cho người mua (tịch thu cọc người bán).") : L("Dispute resolved for seller (goods & bond returned).", "Đã hoàn hàng & cọc cho người bán."));
        await LoadAsync();
    }

    /// <summary>
    /// Confirms by hand that the buyer's Host VND payment arrived, using the contract's own
    /// reference and price.
    /// </summary>
    private async Task ConfirmHostPaymentManualAsync(EscrowContract contract)
    {
        var cfg = _configuration ?? new EscrowConfiguration();
        var engine = ResolveEngine();
        // Built from the working configuration over the resolved store, so the confirmation
        // updates the same data the page lists.
        var hostEngine = new EscrowHostVndEngine(cfg, engine.Store);
        // When the shared reference field is blank, the reference becomes "ADM-" followed by the
        // current UTC time as 14 digits, year through second. A typed value is trimmed and used
        // instead.
        var payoutRef = string.IsNullOrWhiteSpace(_hostPayoutRef) ? $"ADM-{DateTime.UtcNow:yyyyMMddHHmmss}" : _hostPayoutRef.Trim();
        // The confirmation is keyed by the contract's payment reference and its full price. This
        // button is only rendered for rows in the Host VND list, where HostVnd is set.
        var result = hostEngine.ConfirmHostPaymentReceived(contract.HostVnd?.PaymentReference, contract.PriceAmount, payoutRef, DateTime.UtcNow);
        // Any other status shows only the error toast, with no log entry and no reload.
        if (result.Item1 == "Ok")
        {
            // PartnerAccount records the accepting buyer taken from the row's contract object,
            // which holds the values from the last load.
            RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogPlugIn.RecordExternal(new RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogEntry
            {
                Id = $"esc-hvman-{Guid.NewGuid():N}",
                TimestampUtc = DateTime.UtcNow,
                Kind = RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityKind.Administration,
                Account = "ADMIN",
                PartnerAccount = contract.AcceptedByLogin,
                Details = $"Admin confirmed host VND payment {contract.ContractId} ({contract.PriceAmount:N0} VND); item released, payout queued."
            });
            ToastService.ShowSuccess(L("Confirmed Host VND payment; item released & payout queued.", "Đã xác nhận tiền vào TK chủ server; đã giao đồ & xếp hàng chờ trả người bán."));
            await LoadAsync();
        }
        else
        {
            ToastService.ShowError(L("Cannot confirm (" + result.Item1 + ").", "Không thể xác nhận (" + result.Item1 + ")."));
        }
    }

    /// <summary>
    /// Marks a queued Host VND seller payout as paid, using the shared reference field.
    /// </summary>
    private async Task MarkHostPayoutPaidAsync(string contractId)
    {
        var cfg = _configuration ?? new EscrowConfiguration();
        var engine = ResolveEngine();
        // Built the same way as in manual confirmation: the working configuration over the
        // resolved store.
        var hostEngine = new EscrowHostVndEngine(cfg, engine.Store);
        // The shared reference field is passed as entered. The default that confirmation builds is
        // not applied here.
        var result = hostEngine.MarkPayoutPaid(contractId, _hostPayoutRef, DateTime.UtcNow);
        // The log entry reads the seller and payout figures from Item2, so success needs both "Ok"
        // and a returned contract.
        if (result.Item1 == "Ok" && result.Item2 != null)
        {
            // The null-forgiving operators below rely on the Item2 check in the condition. The
            // nested HostVnd access still uses ?., so a missing HostVnd prints empty figures in
            // the details rather than throwing.
            RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogPlugIn.RecordExternal(new RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogEntry
            {
                Id = $"esc-hvpout-{Guid.NewGuid():N}",
                TimestampUtc = DateTime.UtcNow,
                Kind = RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityKind.Administration,
                Account = "ADMIN",
                PartnerAccount = result.Item2!.SellerLogin,
                Details = $"Marked Host VND payout paid for {contractId} ({result.Item2!.HostVnd?.NetSellerPayoutVnd:N0} VND, ref={result.Item2!.HostVnd?.PayoutReference})"
            });
            ToastService.ShowSuccess(L("Marked seller payout paid.", "Đã đánh dấu đã thanh toán cho người bán."));
            await LoadAsync();
        }
        else
        {
            ToastService.ShowError(L("Cannot mark payout paid (" + result.Item1 + ").", "Không thể đánh dấu đã trả (" + result.Item1 + ")."));
        }
    }

    /// <summary>
    /// Rules a Host VND dispute either by releasing the payout to the seller or by cancelling for a
    /// buyer refund.
    /// </summary>
    private async Task ResolveHostDisputeAsync(string contractId, bool releasePayoutToSeller)
    {
        var cfg = _configuration ?? new EscrowConfiguration();
        var engine = ResolveEngine();
        // A fresh Host VND engine is built for each action; no engine object is kept between
        // clicks.
        var hostEngine = new EscrowHostVndEngine(cfg, engine.Store);
        // A blank note gives a fixed reason that depends on the ruling; otherwise the trimmed note
        // is used.
        var reason = string.IsNullOrWhiteSpace(_adminReason) ? (releasePayoutToSeller ? "Cleared for seller payout" : "Cancelled for buyer refund") : _adminReason.Trim();
        // Item1 decides success, and Item3 is carried into the log entry as the partner account.
        var result = hostEngine.ResolveHostDispute(contractId, releasePayoutToSeller, reason, DateTime.UtcNow);
        if (result.Item1 != "Ok")
        {
            ToastService.ShowError(L("Cannot resolve dispute (" + result.Item1 + ").", "Không thể xử lý (" + result.Item1 + ")."));
            return;
        }

        // Host VND rulings have no ban option; the entry records the ruling flag and the reason
        // that was used.
        RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogPlugIn.RecordExternal(new RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogEntry
        {
            Id = $"esc-hvres-{Guid.NewGuid():N}",
            TimestampUtc = DateTime.UtcNow,
            Kind = RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityKind.Administration,
            Account = "ADMIN",
            PartnerAccount = result.Item3,
            Details = $"Resolved Host VND dispute {contractId} (releasePayoutToSeller={releasePayoutToSeller}): {reason}"
        });
        ToastService.ShowSuccess(L("Host VND dispute resolved.", "Đã xử lý tranh chấp VND hệ thống."));
        await LoadAsync();
    }

    /// <summary>
    /// Runs a trade-credit reconciliation on demand and reports the balance or the variance.
    /// </summary>
    private async Task ReconcileTradeCreditAsync()
    {
        var cfg = _configuration ?? new EscrowConfiguration();
        var engine = ResolveEngine();
        // Uses the same inputs as the report LoadAsync builds: the working configuration and the
        // resolved store.
        var tcEngine = new EscrowTradeCreditEngine(cfg, engine.Store);
        _tcReconciliation = tcEngine.Reconcile(DateTime.UtcNow);
        // IsBalanced comes from the report itself; the page does not compare the figures on its
        // own.
        if (_tcReconciliation.IsBalanced)
        {
            ToastService.ShowSuccess(L("Trade Credit ledger balanced cleanly (0 variance).", "Đối soát Tín dụng khớp hoàn toàn (chênh lệch = 0)."));
        }
        else
        {
            // The variance is shown in credit units, not VND.
            ToastService.ShowError(L($"ALERT: Trade Credit mismatch detected ({_tcReconciliation.VarianceUnits}).", $"CẢNH BÁO: Lệch sổ cái Tín dụng ({_tcReconciliation.VarianceUnits})."));
        }
        // The toast reports this run. LoadAsync then computes a fresh report that replaces the one
        // just shown.
        await LoadAsync();
    }

    /// <summary>
    /// Issues trade credit to one account at the fixed rate, with a reference defaulted the same
    /// way as manual confirmation.
    /// </summary>
    private async Task IssueTradeCreditTopUpAsync()
    {
        var cfg = _configuration ?? new EscrowConfiguration();
        var engine = ResolveEngine();
        // Top-ups go through a trade-credit engine over the resolved store with the working
        // configuration, the same pairing reconciliation uses.
        var tcEngine = new EscrowTradeCreditEngine(cfg, engine.Store);
        var reference = string.IsNullOrWhiteSpace(_tcTopUpRef) ? $"ADM-{DateTime.UtcNow:yyyyMMddHHmmss}" : _tcTopUpRef.Trim();
        // The login is trimmed and the units come from the field as entered, 10 by default. A
        // blank login is still passed on, and the returned status decides the outcome.
        var result = tcEngine.TopUpCredit(_tcTopUpLogin.Trim(), _tcTopUpUnits, reference, DateTime.UtcNow);
        // Neither branch clears the login, units or reference fields, so after a failure the admin
        // can correct a value and press the button again, and after a success the same values
        // remain filled.
        if (result.Item1 == "Ok")
        {
            // The entry names the credited account and the units; the reference passed to the
            // engine is not recorded in it.
            RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogPlugIn.RecordExternal(new RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogEntry
            {
                Id = $"esc-tctop-{Guid.NewGuid():N}",
                TimestampUtc = DateTime.UtcNow,
                Kind = RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityKind.Administration,
                Account = _tcTopUpLogin.Trim(),
                Details = $"Admin issued {_tcTopUpUnits} Trade Credit top-up units"
            });
            ToastService.ShowSuccess(L("Issued Trade Credit top-up.", "Đã nạp Tín dụng giao dịch."));
            await LoadAsync();
        }
        else
        {
            ToastService.ShowError(L("Top-up failed (" + result.Item1 + ").", "Nạp thất bại (" + result.Item1 + ")."));
        }
    }

    /// <summary>
    /// Marks a queued Trade Credit cash-out as paid, using the shared reference field.
    /// </summary>
    private async Task MarkTradeCreditCashOutPaidAsync(string requestId)
    {
        var cfg = _configuration ?? new EscrowConfiguration();
        var engine = ResolveEngine();
        // Built like the other trade-credit handlers, over the resolved store with the working
        // configuration.
        var tcEngine = new EscrowTradeCreditEngine(cfg, engine.Store);
        // Uses the same reference field as Host VND payouts.
        var result = tcEngine.MarkCashOutPaid(requestId, _hostPayoutRef, DateTime.UtcNow);
        // As with Host VND payouts, the log entry reads from the returned request, so success
        // needs both "Ok" and a request object.
        if (result.Item1 == "Ok" && result.Item2 != null)
        {
            // The account is the request owner taken from the engine's result, not a value typed
            // on the page.
            RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogPlugIn.RecordExternal(new RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogEntry
            {
                Id = $"esc-tcout-{Guid.NewGuid():N}",
                TimestampUtc = DateTime.UtcNow,
                Kind = RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityKind.Administration,
                Account = result.Item2!.AccountLogin,
                Details = $"Marked Trade Credit cash-out paid {requestId} ({result.Item2!.NetVnd:N0} VND)"
            });
            ToastService.ShowSuccess(L("Marked Trade Credit cash-out paid.", "Đã chi trả yêu cầu rút Tín dụng."));
            await LoadAsync();
        }
        else
        {
            ToastService.ShowError(L("Cannot mark paid (" + result.Item1 + ").", "Không thể xác nhận (" + result.Item1 + ")."));
        }
    }

    /// <summary>
    /// The integer first argument of each builder call is a sequence number. The diff uses it to
    /// match frames between renders. Each source position keeps its own constant, and a loop body
    /// reuses the same numbers on every pass. Every Open call must be matched by a Close call
    /// before the method returns.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Numbers are formatted and parsed with the invariant culture because number inputs
        // exchange values with a dot as the decimal separator. Under the Vietnamese UI culture the
        // dot is a group separator, so "2.5" would parse as 25.
        var invariant = CultureInfo.InvariantCulture;

        // PageTitle sets the document title from its child content. The fragment below writes
        // through its own builder, title, whose frames belong to that fragment.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            // The title is the fixed prefix followed by the localised page name.
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, L("Escrow contracts", "Hợp đồng ký gửi"));
        }));
        builder.CloseComponent();

        // The breadcrumb marks this page as the first level below the root and shows the same
        // localised name.
        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", L("Escrow contracts", "Hợp đồng ký gửi"));
        builder.CloseComponent();

        // A flex wrapper around the main heading, whose text matches the breadcrumb caption.
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex align-items-center gap-2 mb-2");
        builder.OpenElement(11, "h1");
        builder.AddAttribute(12, "class", "mb-0");
        builder.AddContent(13, L("Escrow contracts", "Hợp đồng ký gửi"));
        builder.CloseElement();
        builder.CloseElement();

        // PageHelp gets the resource text as a parameter and the bullet list below as its child
        // content.
        builder.OpenComponent<PageHelp>(15);
        // The help text comes from the Resources class rather than L, so its language follows that
        // resource lookup instead of the two-text choice.
        builder.AddComponentParameter(16, "Text", Resources.PageHelpTextEscrowContracts);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(help =>
        {
            // Three bullets, each picked by L at render time.
            help.OpenElement(18, "ul");
            help.AddAttribute(19, "class", "mb-0 mt-1");
            help.OpenElement(20, "li");
            help.AddContent(21, L("Players open Contracts in-game via F9, /contract, or right-clicking a player via the Command Window (D -> Contract).", "Người chơi mở Hợp đồng trong game bằng phím F9, lệnh /contract hoặc chuột phải vào người chơi qua bảng Lệnh (D -> Hợp đồng)."));
            help.CloseElement();
            help.OpenElement(23, "li");
            help.AddContent(24, L("Seller goods enter escrow atomically; payment and delivery execute in a single lock. Offline or full-bag returns are queued under Owed Deliveries.", "Hàng của người bán được giữ ký gửi nguyên tử; thanh toán và giao hàng diễn ra trong một giao dịch duy nhất. Đồ trả lại khi ngoại tuyến/đầy túi được xếp vào Quà nhận sau."));
            help.CloseElement();
            help.OpenElement(26, "li");
            help.AddContent(27, L("Use Freeze to halt an open contract under investigation, or Force Cancel to immediately return escrowed goods to the seller.", "Dùng Đóng băng để tạm dừng hợp đồng đang kiểm tra, hoặc Hủy cưỡng bức để hoàn trả ngay hàng cho người bán."));
            help.CloseElement();
            help.CloseElement();
        }));
        builder.CloseComponent();

        // The intro paragraph renders even while loading or with no configuration, because it
        // comes before both early returns.
        builder.OpenElement(29, "p");
        builder.AddAttribute(30, "class", "text-muted");
        builder.AddContent(31, L("Configure atomic in-game escrow contracts (items, Zen, coins, and Jewel Bank jewels), safety gates, fee rules, freeze/cancel active contracts, and review reputation & fee income.", "Cấu hình hợp đồng ký gửi nguyên tử trong game (đồ, Zen, Xu, Ngọc trong ngân hàng), quy tắc an toàn, biểu phí, đóng băng/hủy hợp đồng và theo dõi uy tín cùng doanh thu phí."));
        builder.CloseElement();

        // Returning here is allowed because every element opened so far has already been closed.
        // Any later early return must keep that balance.
        if (_isLoading)
        {
            // Resources.Loading supplies the text, so it is localised by resource lookup rather
            // than by L.
            builder.OpenElement(32, "p");
            builder.AddContent(33, Resources.Loading);
            builder.CloseElement();
            return;
        }

        // Without a loaded configuration, only the header, help and intro render. The tables below
        // are skipped as well.
        var cfg = _configuration;
        // Null here means no load has yet got as far as assigning the working copy; once assigned,
        // later loads never set it back to null.
        if (cfg == null)
        {
            return;
        }

        // Rules & safety
        builder.OpenElement(34, "section");
        // The settings card; its id gives the section a fixed hook in the page.
        builder.AddAttribute(35, "class", "card mb-3");
        builder.AddAttribute(36, "id", "escrow-settings-card");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "card-body");
        builder.OpenElement(39, "h2");
        builder.AddAttribute(40, "class", "h5");
        builder.AddContent(41, L("Rules & Safety", "Quy tắc & An toàn"));
        builder.CloseElement();
        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "row g-3");

        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "col-md-3");
        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "form-check");
        // The input and its label share the id escrow-enabled through the label's for attribute,
        // so clicking the label toggles the box.
        builder.OpenElement(49, "input");
        builder.AddAttribute(50, "class", "form-check-input");
        builder.AddAttribute(51, "id", "escrow-enabled");
        builder.AddAttribute(52, "type", "checkbox");
        // FormatValue turns the bool into the value form the checked attribute takes.
        builder.AddAttribute(53, "checked", BindConverter.FormatValue(cfg.Enabled));
        // The Enabled box edits only the working copy. The plug-in is activated or deactivated on
        // Save.
        builder.AddAttribute(54, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => cfg.Enabled = value, cfg.Enabled));
        // SetUpdatesAttributeName names the attribute the browser changes itself when the user
        // edits the field. The renderer then keeps its copy of that value in step and does not
        // overwrite the user's input on the next render. The same pair follows every binder below.
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(56, "label");
        builder.AddAttribute(57, "class", "form-check-label");
        builder.AddAttribute(58, "for", "escrow-enabled");
        builder.AddAttribute(59, "title", L("Enable in-game and website escrow contracts", "Bật hệ thống hợp đồng ký gửi trong game và website"));
        builder.AddContent(60, L("Enable escrow contracts", "Bật hợp đồng ký gửi"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Second-password switch, bound like the Enabled box but saved only as part of the
        // settings JSON, with no separate activation step.
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "col-md-3");
        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "form-check");
        builder.OpenElement(66, "input");
        builder.AddAttribute(67, "class", "form-check-input");
        builder.AddAttribute(68, "id", "escrow-require-pin");
        builder.AddAttribute(69, "type", "checkbox");
        builder.AddAttribute(70, "checked", BindConverter.FormatValue(cfg.RequireSecondPassword));
        builder.AddAttribute(71, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => cfg.RequireSecondPassword = value, cfg.RequireSecondPassword));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(73, "label");
        builder.AddAttribute(74, "class", "form-check-label");
        builder.AddAttribute(75, "for", "escrow-require-pin");
        builder.AddAttribute(76, "title", L("Require the account's 4-digit second password when creating or accepting contracts", "Yêu cầu mật khẩu cấp 2 (4 số) khi tạo hoặc nhận hợp đồng"));
        builder.AddContent(77, L("Require 2nd password (PIN)", "Bắt buộc mật khẩu cấp 2"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Percentage fee, bound as a double so fractional values such as 2.5 are kept.
        builder.OpenElement(79, "div");
        builder.AddAttribute(80, "class", "col-md-2");
        builder.OpenElement(81, "label");
        builder.AddAttribute(82, "class", "form-label");
        builder.AddAttribute(83, "for", "escrow-fee-pct");
        builder.AddAttribute(84, "title", L("Percentage host fee (0 to 25%)", "Phần trăm phí hệ thống (0 đến 25%)"));
        builder.AddContent(85, L("Fee %", "Phí %"));
        builder.CloseElement();
        builder.OpenElement(87, "input");
        builder.AddAttribute(88, "class", "form-control form-control-sm");
        builder.AddAttribute(89, "id", "escrow-fee-pct");
        builder.AddAttribute(90, "type", "number");
        // The step of 0.1 makes the browser spinner move in tenths.
        builder.AddAttribute(91, "step", "0.1");
        builder.AddAttribute(92, "min", "0");
        builder.AddAttribute(93, "max", "25");
        // The min, max and step attributes only steer the browser control. The binder stores
        // whatever value parses, without clamping it to that range.
        builder.AddAttribute(94, "value", BindConverter.FormatValue(cfg.FeePercent, invariant));
        builder.AddAttribute(95, "onchange", EventCallback.Factory.CreateBinder(this, (double value) => cfg.FeePercent = value, cfg.FeePercent, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(97, "div");
        builder.AddAttribute(98, "class", "col-md-2");
        builder.OpenElement(99, "label");
        builder.AddAttribute(100, "class", "form-label");
        builder.AddAttribute(101, "for", "escrow-fee-min");
        builder.AddAttribute(102, "title", L("Minimum fee when Fee % > 0", "Phí tối thiểu khi Phí % > 0"));
        builder.AddContent(103, L("Min fee", "Phí tối thiểu"));
        builder.CloseElement();
        builder.OpenElement(105, "input");
        builder.AddAttribute(106, "class", "form-control form-control-sm");
        // Minimum fee bound as a long with the invariant culture, like the other whole-number
        // inputs in this form.
        builder.AddAttribute(107, "id", "escrow-fee-min");
        builder.AddAttribute(108, "type", "number");
        builder.AddAttribute(109, "min", "0");
        builder.AddAttribute(110, "value", BindConverter.FormatValue(cfg.MinFee, invariant));
        builder.AddAttribute(111, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => cfg.MinFee = value, cfg.MinFee, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(113, "div");
        builder.AddAttribute(114, "class", "col-md-2");
        builder.OpenElement(115, "label");
        builder.AddAttribute(116, "class", "form-label");
        builder.AddAttribute(117, "for", "escrow-fee-max");
        // The label states that 0 means no cap; the page passes the number on without treating 0
        // specially.
        builder.AddAttribute(118, "title", L("Maximum fee cap (0 = uncapped)", "Phí tối đa (0 = không giới hạn)"));
        builder.AddContent(119, L("Max fee (0=no cap)", "Phí tối đa"));
        builder.CloseElement();
        builder.OpenElement(121, "input");
        builder.AddAttribute(122, "class", "form-control form-control-sm");
        builder.AddAttribute(123, "id", "escrow-fee-max");
        builder.AddAttribute(124, "type", "number");
        builder.AddAttribute(125, "min", "0");
        builder.AddAttribute(126, "value", BindConverter.FormatValue(cfg.MaxFee, invariant));
        builder.AddAttribute(127, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => cfg.MaxFee = value, cfg.MaxFee, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(129, "div");
        builder.AddAttribute(130, "class", "col-md-3");
        builder.OpenElement(131, "label");
        builder.AddAttribute(132, "class", "form-label");
        builder.AddAttribute(133, "for", "escrow-fee-payer");
        builder.AddAttribute(134, "title", L("Who pays the escrow fee", "Bên chịu phí hợp đồng"));
        builder.AddContent(135, L("Fee paid by", "Bên chịu phí"));
        builder.CloseElement();
        // Fee payer select, bound to the EscrowFeePayer value in the working copy.
        builder.OpenElement(137, "select");
        builder.AddAttribute(138, "class", "form-select form-select-sm");
        builder.AddAttribute(139, "id", "escrow-fee-payer");
        // The select and its options use enum names as values, and the binder parses the chosen
        // name back into EscrowFeePayer.
        builder.AddAttribute(140, "value", BindConverter.FormatValue(cfg.FeePayer));
        builder.AddAttribute(141, "onchange", EventCallback.Factory.CreateBinder(this, (EscrowFeePayer value) => cfg.FeePayer = value, cfg.FeePayer));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(142, "option");
        // Each option's value attribute is the enum member itself, which renders as its name and
        // so matches what FormatValue writes for the select.
        builder.AddAttribute(143, "value", EscrowFeePayer.Seller);
        builder.AddContent(144, L("Seller", "Người bán"));
        builder.CloseElement();
        builder.OpenElement(146, "option");
        builder.AddAttribute(147, "value", EscrowFeePayer.Buyer);
        builder.AddContent(148, L("Buyer", "Người mua"));
        builder.CloseElement();
        builder.OpenElement(150, "option");
        builder.AddAttribute(151, "value", EscrowFeePayer.Split);
        builder.AddContent(152, L("Split 50/50", "Chia đôi 50/50"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Per-account limit on open contracts, bound as an int; the browser range is 1 to 100.
        builder.OpenElement(154, "div");
        builder.AddAttribute(155, "class", "col-md-2");
        builder.OpenElement(156, "label");
        builder.AddAttribute(157, "class", "form-label");
        builder.AddAttribute(158, "for", "escrow-max-open");
        builder.AddAttribute(159, "title", L("Maximum open contracts per account", "Số hợp đồng đang mở tối đa mỗi tài khoản"));
        builder.AddContent(160, L("Max open", "Mở tối đa"));
        builder.CloseElement();
        builder.OpenElement(162, "input");
        builder.AddAttribute(163, "class", "form-control form-control-sm");
        builder.AddAttribute(164, "id", "escrow-max-open");
        builder.AddAttribute(165, "type", "number");
        builder.AddAttribute(166, "min", "1");
        builder.AddAttribute(167, "max", "100");
        builder.AddAttribute(168, "value", BindConverter.FormatValue(cfg.MaxOpenContractsPerAccount, invariant));
        builder.AddAttribute(169, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => cfg.MaxOpenContractsPerAccount = value, cfg.MaxOpenContractsPerAccount, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Minimum account age in days, bound as an int; the browser range is 0 to 365.
        builder.OpenElement(171, "div");
        builder.AddAttribute(172, "class", "col-md-2");
        builder.OpenElement(173, "label");
        builder.AddAttribute(174, "class", "form-label");
        builder.AddAttribute(175, "for", "escrow-age-days");
        builder.AddAttribute(176, "title", L("Minimum account age in days before using escrow", "Tuổi tài khoản tối thiểu (ngày) mới được dùng ký gửi"));
        builder.AddContent(177, L("Min account age (d)", "Tuổi TK tối thiểu (ngày)"));
        builder.CloseElement();
        builder.OpenElement(179, "input");
        builder.AddAttribute(180, "class", "form-control form-control-sm");
        builder.AddAttribute(181, "id", "escrow-age-days");
        builder.AddAttribute(182, "type", "number");
        builder.AddAttribute(183, "min", "0");
        builder.AddAttribute(184, "max", "365");
        builder.AddAttribute(185, "value", BindConverter.FormatValue(cfg.MinAccountAgeDays, invariant));
        builder.AddAttribute(186, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => cfg.MinAccountAgeDays = value, cfg.MinAccountAgeDays, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Hold after receiving escrowed items, in hours; the browser range is 0 to 720, which is
        // thirty days.
        builder.OpenElement(188, "div");
        builder.AddAttribute(189, "class", "col-md-2");
        builder.OpenElement(190, "label");
        builder.AddAttribute(191, "class", "form-label");
        builder.AddAttribute(192, "for", "escrow-cooldown-h");
        builder.AddAttribute(193, "title", L("Hours before escrow-received items can be re-traded or re-escrowed", "Số giờ khóa giao dịch sau khi nhận đồ qua hợp đồng"));
        builder.AddContent(194, L("Trade hold (hours)", "Khóa GD lại (giờ)"));
        builder.CloseElement();
        builder.OpenElement(196, "input");
        builder.AddAttribute(197, "class", "form-control form-control-sm");
        builder.AddAttribute(198, "id", "escrow-cooldown-h");
        builder.AddAttribute(199, "type", "number");
        builder.AddAttribute(200, "min", "0");
        builder.AddAttribute(201, "max", "720");
        builder.AddAttribute(202, "value", BindConverter.FormatValue(cfg.PostEscrowTradeCooldownHours, invariant));
        builder.AddAttribute(203, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => cfg.PostEscrowTradeCooldownHours = value, cfg.PostEscrowTradeCooldownHours, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // The three high-value thresholds are separate long fields for coins, Zen and jewels, each
        // bound on its own.
        builder.OpenElement(205, "div");
        builder.AddAttribute(206, "class", "col-md-3");
        builder.OpenElement(207, "label");
        builder.AddAttribute(208, "class", "form-label");
        builder.AddAttribute(209, "for", "escrow-hv-coins");
        builder.AddAttribute(210, "title", L("Coin price above which extra confirmation is required", "Ngưỡng Xu yêu cầu xác nhận thêm"));
        builder.AddContent(211, L("High-value Coins", "Ngưỡng cảnh báo Xu"));
        builder.CloseElement();
        builder.OpenElement(213, "input");
        builder.AddAttribute(214, "class", "form-control form-control-sm");
        builder.AddAttribute(215, "id", "escrow-hv-coins");
        builder.AddAttribute(216, "type", "number");
        builder.AddAttribute(217, "min", "0");
        builder.AddAttribute(218, "value", BindConverter.FormatValue(cfg.HighValueThresholdCoins, invariant));
        builder.AddAttribute(219, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => cfg.HighValueThresholdCoins = value, cfg.HighValueThresholdCoins, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(221, "div");
        builder.AddAttribute(222, "class", "col-md-3");
        builder.OpenElement(223, "label");
        builder.AddAttribute(224, "class", "form-label");
        builder.AddAttribute(225, "for", "escrow-hv-zen");
        builder.AddAttribute(226, "title", L("Zen amount requiring extra confirmation", "Ngưỡng Zen yêu cầu xác nhận thêm"));
        builder.AddContent(227, L("High-value Zen", "Ngưỡng cảnh báo Zen"));
        builder.CloseElement();
        builder.OpenElement(229, "input");
        builder.AddAttribute(230, "class", "form-control form-control-sm");
        builder.AddAttribute(231, "id", "escrow-hv-zen");
        builder.AddAttribute(232, "type", "number");
        builder.AddAttribute(233, "min", "0");
        builder.AddAttribute(234, "value", BindConverter.FormatValue(cfg.HighValueThresholdZen, invariant));
        builder.AddAttribute(235, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => cfg.HighValueThresholdZen = value, cfg.HighValueThresholdZen, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(237, "div");
        builder.AddAttribute(238, "class", "col-md-2");
        builder.OpenElement(239, "label");
        builder.AddAttribute(240, "class", "form-label");
        builder.AddAttribute(241, "for", "escrow-hv-jewels");
        builder.AddAttribute(242, "title", L("Jewel quantity requiring extra confirmation", "Ngưỡng Ngọc yêu cầu xác nhận thêm"));
        builder.AddContent(243, L("High-value Jewels", "Ngưỡng Ngọc"));
        builder.CloseElement();
        builder.OpenElement(245, "input");
        builder.AddAttribute(246, "class", "form-control form-control-sm");
        builder.AddAttribute(247, "id", "escrow-hv-jewels");
        builder.AddAttribute(248, "type", "number");
        builder.AddAttribute(249, "min", "0");
        builder.AddAttribute(250, "value", BindConverter.FormatValue(cfg.HighValueThresholdJewels, invariant));
        builder.AddAttribute(251, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => cfg.HighValueThresholdJewels = value, cfg.HighValueThresholdJewels, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(253, "div");
        builder.AddAttribute(254, "class", "col-md-7");
        builder.OpenElement(255, "label");
        builder.AddAttribute(256, "class", "form-label");
        builder.AddAttribute(257, "for", "escrow-banned");
        builder.AddAttribute(258, "title", L("Comma-separated group:number or exact item names blocked from escrow", "Danh sách vật phẩm cấm ký gửi (cách nhau bằng dấu phẩy, dạng nhóm:số hoặc tên)"));
        builder.AddContent(259, L("Banned items (group:number or exact name)", "Vật phẩm cấm (nhóm:số hoặc tên)"));
        builder.CloseElement();
        builder.OpenElement(261, "input");
        builder.AddAttribute(262, "class", "form-control form-control-sm");
        builder.AddAttribute(263, "id", "escrow-banned");
        // A single-line text input, whose value browsers keep free of line breaks, so in practice
        // entries typed here are separated by commas or semicolons.
        builder.AddAttribute(264, "type", "text");
        builder.AddAttribute(265, "value", BindConverter.FormatValue(_bannedItemsText));
        // Only the text field changes here; BannedItems in the working copy is rewritten from this
        // text on Save.
        builder.AddAttribute(266, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _bannedItemsText = value, _bannedItemsText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // The allowed-currency checkboxes span the full row width below the fee and threshold
        // fields.
        builder.OpenElement(268, "div");
        builder.AddAttribute(269, "class", "col-12");
        builder.OpenElement(270, "div");
        builder.AddAttribute(271, "class", "small fw-semibold mb-1");
        builder.AddAttribute(272, "title", L("Currencies allowed as contract asking price", "Các loại tiền được phép dùng để định giá hợp đồng"));
        builder.AddContent(273, L("Allowed asking currencies", "Tiền tệ cho phép"));
        builder.CloseElement();
        builder.OpenElement(275, "div");
        builder.AddAttribute(276, "class", "d-flex flex-wrap gap-3");
        // One checkbox is rendered per enum member, in declared order. A new member shows up here
        // with no other change and is labelled with its raw name.
        foreach (var cur in Enum.GetValues<EscrowCurrency>())
        {
            builder.OpenElement(277, "div");
            builder.AddAttribute(278, "class", "form-check");
            builder.OpenElement(279, "input");
            builder.AddAttribute(280, "class", "form-check-input");
            builder.AddAttribute(281, "type", "checkbox");
            // The id is built from the enum name, and the label's "for" uses the same string to
            // stay linked.
            builder.AddAttribute(282, "id", "esc-cur-" + cur);
            // No binder is used here: checked is computed from the list on each render, and
            // changes go through ToggleCurrency, which edits the list in place.
            builder.AddAttribute(283, "checked", IsCurrencyAllowed(cur));
            // Checkbox change events carry a boolean Value, and anything other than true counts as
            // unticking. The foreach variable is fresh on each pass, so each handler keeps its own
            // currency.
            builder.AddAttribute(284, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ToggleCurrency(cur, e.Value is true)));
            builder.CloseElement();
            builder.OpenElement(286, "label");
            builder.AddAttribute(287, "class", "form-check-label");
            builder.AddAttribute(288, "for", "esc-cur-" + cur);
            builder.AddContent(289, cur);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        // Direct P2P VND
        builder.OpenElement(291, "div");
        // Each money section is a full-width column inside the settings row, set off by a top
        // border and spacing.
        builder.AddAttribute(292, "class", "col-12 border-top pt-3 mt-2");
        builder.AddAttribute(293, "id", "escrow-direct-vnd-config");
        builder.OpenElement(294, "h3");
        builder.AddAttribute(295, "class", "h6 text-danger mb-2");
        builder.AddContent(296, L("Direct P2P VND Contracts (Host Never Holds Cash)", "Hợp đồng VND P2P trực tiếp (Chủ server không giữ tiền)"));
        builder.CloseElement();
        builder.OpenElement(298, "div");
        // The warning text and its acknowledgement checkbox sit inside the same alert box.
        builder.AddAttribute(299, "class", "alert alert-warning small mb-2");
        builder.AddAttribute(300, "role", "alert");
        builder.AddAttribute(301, "id", "escrow-direct-vnd-warning");
        builder.OpenElement(302, "strong");
        builder.AddContent(303, L("Legal compliance check required (Vietnam):", "Cảnh báo tuân thủ pháp luật Việt Nam:"));
        builder.CloseElement();
        // A markup piece holding only a space, separating the bold heading from the warning text.
        builder.AddMarkupContent(304, " ");
        builder.AddContent(305, L("Before enabling any real-money (VND) trading mode, the host must verify Vietnamese regulations on online game items/virtual assets and payment intermediaries / e-wallets (Circulars/Decrees on online games & non-cash payment services). Keep this OFF unless legally permitted.", "Trước khi bật chế độ giao dịch tiền thật (VNĐ), chủ server phải tự kiểm tra quy định pháp luật Việt Nam về trò chơi điện tử trên mạng và trung gian thanh toán / ví điện tử. Chỉ bật khi được phép hợp pháp."));
        builder.OpenElement(307, "div");
        builder.AddAttribute(308, "class", "form-check mt-2");
        builder.OpenElement(309, "input");
        builder.AddAttribute(310, "class", "form-check-input");
        builder.AddAttribute(311, "id", "escrow-direct-understand");
        builder.AddAttribute(312, "type", "checkbox");
        // The acknowledgement box only edits the working copy; like every other field it is stored
        // on Save.
        builder.AddAttribute(313, "checked", BindConverter.FormatValue(cfg.DirectVndComplianceAcknowledged));
        builder.AddAttribute(314, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => cfg.DirectVndComplianceAcknowledged = value, cfg.DirectVndComplianceAcknowledged));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(316, "label");
        builder.AddAttribute(317, "class", "form-check-label fw-semibold");
        builder.AddAttribute(318, "for", "escrow-direct-understand");
        builder.AddContent(319, L("I understand and take full legal responsibility as host", "Tôi hiểu và tự chịu trách nhiệm pháp lý với tư cách chủ server"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(321, "div");
        // Row holding the Direct VND switch and its numeric settings, aligned to the bottom of
        // their labels.
        builder.AddAttribute(322, "class", "row g-2 align-items-end");
        builder.OpenElement(323, "div");
        builder.AddAttribute(324, "class", "col-md-3");
        builder.OpenElement(325, "div");
        builder.AddAttribute(326, "class", "form-check");
        builder.OpenElement(327, "input");
        builder.AddAttribute(328, "class", "form-check-input");
        builder.AddAttribute(329, "id", "escrow-direct-enabled");
        builder.AddAttribute(330, "type", "checkbox");
        // This gate only applies at render time and is re-evaluated after the acknowledgement box
        // changes. SaveAsync repeats the check before writing.
        builder.AddAttribute(331, "disabled", !cfg.DirectVndComplianceAcknowledged);
        builder.AddAttribute(332, "checked", BindConverter.FormatValue(cfg.DirectVndEnabled));
        builder.AddAttribute(333, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => cfg.DirectVndEnabled = value, cfg.DirectVndEnabled));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(335, "label");
        builder.AddAttribute(336, "class", "form-check-label");
        builder.AddAttribute(337, "for", "escrow-direct-enabled");
        builder.AddAttribute(338, "title", L("Enable direct P2P VND contracts with VietQR & optional seller webhooks", "Bật hợp đồng VND trực tiếp giữa người chơi"));
        builder.AddContent(339, L("Enable Direct P2P VND", "Bật VND P2P trực tiếp"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Payment window in minutes; the browser range is 5 to 240.
        builder.OpenElement(341, "div");
        builder.AddAttribute(342, "class", "col-md-2");
        builder.OpenElement(343, "label");
        builder.AddAttribute(344, "class", "form-label");
        builder.AddAttribute(345, "for", "escrow-dv-win");
        builder.AddAttribute(346, "title", L("Buyer transfer window minutes (extendable once)", "Thời hạn chuyển khoản (phút), gia hạn tối đa 1 lần"));
        builder.AddContent(347, L("Pay window (m)", "Hạn CK (phút)"));
        builder.CloseElement();
        builder.OpenElement(349, "input");
        builder.AddAttribute(350, "class", "form-control form-control-sm");
        builder.AddAttribute(351, "id", "escrow-dv-win");
        builder.AddAttribute(352, "type", "number");
        builder.AddAttribute(353, "min", "5");
        builder.AddAttribute(354, "max", "240");
        builder.AddAttribute(355, "value", BindConverter.FormatValue(cfg.DirectVndPaymentWindowMinutes, invariant));
        builder.AddAttribute(356, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => cfg.DirectVndPaymentWindowMinutes = value, cfg.DirectVndPaymentWindowMinutes, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Minutes added by the one-time extension; the browser range is 5 to 120.
        builder.OpenElement(358, "div");
        builder.AddAttribute(359, "class", "col-md-2");
        builder.OpenElement(360, "label");
        builder.AddAttribute(361, "class", "form-label");
        builder.AddAttribute(362, "for", "escrow-dv-ext");
        builder.AddAttribute(363, "title", L("Minutes added on one-time extension", "Số phút thêm khi gia hạn 1 lần"));
        builder.AddContent(364, L("Extend (m)", "Gia hạn (phút)"));
        builder.CloseElement();
        builder.OpenElement(366, "input");
        builder.AddAttribute(367, "class", "form-control form-control-sm");
        builder.AddAttribute(368, "id", "escrow-dv-ext");
        builder.AddAttribute(369, "type", "number");
        builder.AddAttribute(370, "min", "5");
        builder.AddAttribute(371, "max", "120");
        builder.AddAttribute(372, "value", BindConverter.FormatValue(cfg.DirectVndExtendMinutes, invariant));
        builder.AddAttribute(373, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => cfg.DirectVndExtendMinutes = value, cfg.DirectVndExtendMinutes, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Hours before an unconfirmed payment claim turns into a dispute; the browser range is 1
        // to 72.
        builder.OpenElement(375, "div");
        builder.AddAttribute(376, "class", "col-md-2");
        builder.OpenElement(377, "label");
        builder.AddAttribute(378, "class", "form-label");
        builder.AddAttribute(379, "for", "escrow-dv-disp");
        builder.AddAttribute(380, "title", L("Hours before unconfirmed 'I paid' auto-disputes", "Số giờ tự mở tranh chấp nếu chưa xác nhận"));
        builder.AddContent(381, L("Auto-dispute (h)", "Tự tranh chấp (h)"));
        builder.CloseElement();
        builder.OpenElement(383, "input");
        builder.AddAttribute(384, "class", "form-control form-control-sm");
        builder.AddAttribute(385, "id", "escrow-dv-disp");
        builder.AddAttribute(386, "type", "number");
        builder.AddAttribute(387, "min", "1");
        builder.AddAttribute(388, "max", "72");
        builder.AddAttribute(389, "value", BindConverter.FormatValue(cfg.DirectVndAutoDisputeHours, invariant));
        builder.AddAttribute(390, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => cfg.DirectVndAutoDisputeHours = value, cfg.DirectVndAutoDisputeHours, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Flat coin fee for Direct VND contracts, bound as a long.
        builder.OpenElement(392, "div");
        builder.AddAttribute(393, "class", "col-md-3");
        builder.OpenElement(394, "label");
        builder.AddAttribute(395, "class", "form-label");
        builder.AddAttribute(396, "for", "escrow-dv-fee");
        builder.AddAttribute(397, "title", L("Flat service fee in coins charged on Direct P2P VND contracts", "Phí dịch vụ tính bằng Xu cho hợp đồng VND"));
        builder.AddContent(398, L("Service fee (coins)", "Phí dịch vụ (Xu)"));
        builder.CloseElement();
        builder.OpenElement(400, "input");
        builder.AddAttribute(401, "class", "form-control form-control-sm");
        builder.AddAttribute(402, "id", "escrow-dv-fee");
        builder.AddAttribute(403, "type", "number");
        builder.AddAttribute(404, "min", "0");
        builder.AddAttribute(405, "value", BindConverter.FormatValue(cfg.DirectVndServiceFeeCoins, invariant));
        builder.AddAttribute(406, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => cfg.DirectVndServiceFeeCoins = value, cfg.DirectVndServiceFeeCoins, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // A separate payer choice for the Direct VND service fee, set apart from the general fee
        // payer above.
        builder.OpenElement(408, "div");
        builder.AddAttribute(409, "class", "col-md-3");
        builder.OpenElement(410, "label");
        builder.AddAttribute(411, "class", "form-label");
        builder.AddAttribute(412, "for", "escrow-dv-feeper");
        builder.AddAttribute(413, "title", L("Who pays the Direct P2P coin service fee", "Bên chịu phí dịch vụ Xu"));
        builder.AddContent(414, L("Service fee payer", "Bên trả phí DV"));
        builder.CloseElement();
        builder.OpenElement(416, "select");
        builder.AddAttribute(417, "class", "form-select form-select-sm");
        builder.AddAttribute(418, "id", "escrow-dv-feeper");
        builder.AddAttribute(419, "value", BindConverter.FormatValue(cfg.DirectVndFeePayer));
        builder.AddAttribute(420, "onchange", EventCallback.Factory.CreateBinder(this, (EscrowFeePayer value) => cfg.DirectVndFeePayer = value, cfg.DirectVndFeePayer));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(421, "option");
        builder.AddAttribute(422, "value", EscrowFeePayer.Seller);
        builder.AddContent(423, L("Seller", "Người bán"));
        builder.CloseElement();
        builder.OpenElement(425, "option");
        builder.AddAttribute(426, "value", EscrowFeePayer.Buyer);
        builder.AddContent(427, L("Buyer", "Người mua"));
        builder.CloseElement();
        builder.OpenElement(429, "option");
        builder.AddAttribute(430, "value", EscrowFeePayer.Split);
        builder.AddContent(431, L("Split 50/50", "Chia đôi"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Largest coin bond a seller may post; the label states 0 disables bonds, and the page
        // passes the number on unchanged.
        builder.OpenElement(433, "div");
        builder.AddAttribute(434, "class", "col-md-3");
        builder.OpenElement(435, "label");
        builder.AddAttribute(436, "class", "form-label");
        builder.AddAttribute(437, "for", "escrow-dv-bond");
        builder.AddAttribute(438, "title", L("Maximum optional seller coin bond (0 = disable bonds)", "Tiền cọc tối đa của người bán (Xu)"));
        builder.AddContent(439, L("Max seller bond", "Cọc tối đa (Xu)"));
        builder.CloseElement();
        builder.OpenElement(441, "input");
        builder.AddAttribute(442, "class", "form-control form-control-sm");
        builder.AddAttribute(443, "id", "escrow-dv-bond");
        builder.AddAttribute(444, "type", "number");
        builder.AddAttribute(445, "min", "0");
        builder.AddAttribute(446, "value", BindConverter.FormatValue(cfg.DirectVndMaxSellerBondCoins, invariant));
        // Bound as int, so the browser can only submit whole numbers of coins here.
        builder.AddAttribute(447, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => cfg.DirectVndMaxSellerBondCoins = value, cfg.DirectVndMaxSellerBondCoins, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        // Closes the Direct VND row and its section div, which sits inside the settings row.
        builder.CloseElement();
        builder.CloseElement();

        // Host-mediated VND
        builder.OpenElement(449, "div");
        // Host VND section, built like the Direct VND one: a warning with its acknowledgement,
        // then a row of fields.
        builder.AddAttribute(450, "class", "col-12 border-top pt-3 mt-2");
        builder.AddAttribute(451, "id", "escrow-host-vnd-config");
        builder.OpenElement(452, "h3");
        builder.AddAttribute(453, "class", "h6 text-danger mb-2");
        builder.AddContent(454, L("Host-Mediated VND Contracts (Host Collects & Pays Out)", "Hợp đồng VND qua Chủ Server (Chủ nhận & trả tiền)"));
        builder.CloseElement();
        builder.OpenElement(456, "div");
        builder.AddAttribute(457, "class", "alert alert-warning small mb-2");
        builder.AddAttribute(458, "role", "alert");
        builder.AddAttribute(459, "id", "escrow-host-vnd-warning");
        builder.OpenElement(460, "strong");
        builder.AddContent(461, L("Legal compliance check required (Vietnam):", "Cảnh báo tuân thủ pháp luật Việt Nam:"));
        builder.CloseElement();
        builder.AddMarkupContent(462, " ");
        builder.AddContent(463, L("Before enabling host-mediated real-money (VND) settlement, the host must verify Vietnamese regulations on online games and licensed payment intermediaries / e-wallets. Keep this OFF unless legally permitted.", "Trước khi bật chế độ chủ server giữ tiền VNĐ trung gian, chủ server phải kiểm tra kỹ quy định pháp luật Việt Nam về trò chơi điện tử trên mạng và dịch vụ trung gian thanh toán / ví điện tử. Chỉ bật khi được phép hợp pháp."));
        builder.OpenElement(465, "div");
        builder.AddAttribute(466, "class", "form-check mt-2");
        builder.OpenElement(467, "input");
        builder.AddAttribute(468, "class", "form-check-input");
        builder.AddAttribute(469, "id", "escrow-host-understand");
        builder.AddAttribute(470, "type", "checkbox");
        builder.AddAttribute(471, "checked", BindConverter.FormatValue(cfg.HostVndComplianceAcknowledged));
        builder.AddAttribute(472, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => cfg.HostVndComplianceAcknowledged = value, cfg.HostVndComplianceAcknowledged));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(474, "label");
        builder.AddAttribute(475, "class", "form-check-label fw-semibold");
        builder.AddAttribute(476, "for", "escrow-host-understand");
        builder.AddContent(477, L("I understand and take full legal responsibility as host", "Tôi hiểu và tự chịu trách nhiệm pháp lý với tư cách chủ server"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(479, "div");
        builder.AddAttribute(480, "class", "row g-2 align-items-end");
        builder.OpenElement(481, "div");
        builder.AddAttribute(482, "class", "col-md-3");
        builder.OpenElement(483, "div");
        builder.AddAttribute(484, "class", "form-check");
        builder.OpenElement(485, "input");
        builder.AddAttribute(486, "class", "form-check-input");
        builder.AddAttribute(487, "id", "escrow-host-enabled");
        builder.AddAttribute(488, "type", "checkbox");
        // Gated in the same way as the Direct VND switch. SaveAsync checks the acknowledgement
        // again.
        builder.AddAttribute(489, "disabled", !cfg.HostVndComplianceAcknowledged);
        builder.AddAttribute(490, "checked", BindConverter.FormatValue(cfg.HostVndEnabled));
        builder.AddAttribute(491, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => cfg.HostVndEnabled = value, cfg.HostVndEnabled));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(493, "label");
        builder.AddAttribute(494, "class", "form-check-label");
        builder.AddAttribute(495, "for", "escrow-host-enabled");
        builder.AddAttribute(496, "title", L("Enable host-mediated VND contracts with Host VietQR & Casso/SePay webhook", "Bật hợp đồng VND trung gian qua VietQR chủ server"));
        builder.AddContent(497, L("Enable Host VND", "Bật VND qua chủ"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The bank BIN is a plain text field with no format check on this page; whatever is typed
        // is stored on Save.
        builder.OpenElement(499, "div");
        builder.AddAttribute(500, "class", "col-md-2");
        builder.OpenElement(501, "label");
        builder.AddAttribute(502, "class", "form-label");
        builder.AddAttribute(503, "for", "escrow-hv-bin");
        builder.AddAttribute(504, "title", L("Host 6-digit NAPAS BIN", "Mã BIN NAPAS ngân hàng chủ"));
        builder.AddContent(505, L("Host BIN", "BIN chủ"));
        builder.CloseElement();
        builder.OpenElement(507, "input");
        builder.AddAttribute(508, "class", "form-control form-control-sm");
        builder.AddAttribute(509, "id", "escrow-hv-bin");
        builder.AddAttribute(510, "type", "text");
        builder.AddAttribute(511, "value", BindConverter.FormatValue(cfg.HostVndBankBin));
        builder.AddAttribute(512, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => cfg.HostVndBankBin = value, cfg.HostVndBankBin));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Bank name, account number and holder name are bound as plain strings and stored as
        // typed.
        builder.OpenElement(514, "div");
        builder.AddAttribute(515, "class", "col-md-2");
        builder.OpenElement(516, "label");
        builder.AddAttribute(517, "class", "form-label");
        builder.AddAttribute(518, "for", "escrow-hv-bname");
        builder.AddContent(519, L("Host bank", "Ngân hàng chủ"));
        builder.CloseElement();
        builder.OpenElement(521, "input");
        builder.AddAttribute(522, "class", "form-control form-control-sm");
        builder.AddAttribute(523, "id", "escrow-hv-bname");
        builder.AddAttribute(524, "type", "text");
        builder.AddAttribute(525, "value", BindConverter.FormatValue(cfg.HostVndBankName));
        builder.AddAttribute(526, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => cfg.HostVndBankName = value, cfg.HostVndBankName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(528, "div");
        builder.AddAttribute(529, "class", "col-md-2");
        builder.OpenElement(530, "label");
        builder.AddAttribute(531, "class", "form-label");
        builder.AddAttribute(532, "for", "escrow-hv-acct");
        builder.AddContent(533, L("Host account", "STK nhận tiền"));
        builder.CloseElement();
        builder.OpenElement(535, "input");
        builder.AddAttribute(536, "class", "form-control form-control-sm");
        builder.AddAttribute(537, "id", "escrow-hv-acct");
        builder.AddAttribute(538, "type", "text");
        builder.AddAttribute(539, "value", BindConverter.FormatValue(cfg.HostVndBankAccountNumber));
        builder.AddAttribute(540, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => cfg.HostVndBankAccountNumber = value, cfg.HostVndBankAccountNumber));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(542, "div");
        builder.AddAttribute(543, "class", "col-md-3");
        builder.OpenElement(544, "label");
        builder.AddAttribute(545, "class", "form-label");
        builder.AddAttribute(546, "for", "escrow-hv-holder");
        builder.AddContent(547, L("Host holder name", "Chủ tài khoản"));
        builder.CloseElement();
        builder.OpenElement(549, "input");
        builder.AddAttribute(550, "class", "form-control form-control-sm");
        builder.AddAttribute(551, "id", "escrow-hv-holder");
        builder.AddAttribute(552, "type", "text");
        builder.AddAttribute(553, "value", BindConverter.FormatValue(cfg.HostVndBankAccountName));
        builder.AddAttribute(554, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => cfg.HostVndBankAccountName = value, cfg.HostVndBankAccountName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Host VND fee percentage, bound as a double like the general fee.
        builder.OpenElement(556, "div");
        builder.AddAttribute(557, "class", "col-md-2");
        builder.OpenElement(558, "label");
        builder.AddAttribute(559, "class", "form-label");
        builder.AddAttribute(560, "for", "escrow-hv-pct");
        builder.AddContent(561, L("Fee %", "Phí %"));
        builder.CloseElement();
        builder.OpenElement(563, "input");
        builder.AddAttribute(564, "class", "form-control form-control-sm");
        builder.AddAttribute(565, "id", "escrow-hv-pct");
        builder.AddAttribute(566, "type", "number");
        builder.AddAttribute(567, "step", "0.1");
        builder.AddAttribute(568, "min", "0");
        builder.AddAttribute(569, "max", "25");
        builder.AddAttribute(570, "value", BindConverter.FormatValue(cfg.HostVndFeePercent, invariant));
        builder.AddAttribute(571, "onchange", EventCallback.Factory.CreateBinder(this, (double value) => cfg.HostVndFeePercent = value, cfg.HostVndFeePercent, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Minimum and maximum Host VND fees are whole VND amounts bound as longs.
        builder.OpenElement(573, "div");
        builder.AddAttribute(574, "class", "col-md-2");
        builder.OpenElement(575, "label");
        builder.AddAttribute(576, "class", "form-label");
        builder.AddAttribute(577, "for", "escrow-hv-min");
        builder.AddContent(578, L("Min fee (VND)", "Phí tối thiểu"));
        builder.CloseElement();
        builder.OpenElement(580, "input");
        builder.AddAttribute(581, "class", "form-control form-control-sm");
        builder.AddAttribute(582, "id", "escrow-hv-min");
        builder.AddAttribute(583, "type", "number");
        builder.AddAttribute(584, "min", "0");
        builder.AddAttribute(585, "value", BindConverter.FormatValue(cfg.HostVndMinFeeVnd, invariant));
        builder.AddAttribute(586, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => cfg.HostVndMinFeeVnd = value, cfg.HostVndMinFeeVnd, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(588, "div");
        builder.AddAttribute(589, "class", "col-md-2");
        builder.OpenElement(590, "label");
        builder.AddAttribute(591, "class", "form-label");
        builder.AddAttribute(592, "for", "escrow-hv-max");
        builder.AddContent(593, L("Max fee (0=uncap)", "Phí tối đa"));
        builder.CloseElement();
        builder.OpenElement(595, "input");
        builder.AddAttribute(596, "class", "form-control form-control-sm");
        builder.AddAttribute(597, "id", "escrow-hv-max");
        builder.AddAttribute(598, "type", "number");
        builder.AddAttribute(599, "min", "0");
        builder.AddAttribute(600, "value", BindConverter.FormatValue(cfg.HostVndMaxFeeVnd, invariant));
        builder.AddAttribute(601, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => cfg.HostVndMaxFeeVnd = value, cfg.HostVndMaxFeeVnd, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Days within which a seller payout is due; the browser range is 0 to 30.
        builder.OpenElement(603, "div");
        builder.AddAttribute(604, "class", "col-md-3");
        builder.OpenElement(605, "label");
        builder.AddAttribute(606, "class", "form-label");
        builder.AddAttribute(607, "for", "escrow-hv-pdays");
        builder.AddContent(608, L("Payout SLA (days)", "Hạn trả tiền (ngày)"));
        builder.CloseElement();
        builder.OpenElement(610, "input");
        builder.AddAttribute(611, "class", "form-control form-control-sm");
        builder.AddAttribute(612, "id", "escrow-hv-pdays");
        builder.AddAttribute(613, "type", "number");
        builder.AddAttribute(614, "min", "0");
        builder.AddAttribute(615, "max", "30");
        builder.AddAttribute(616, "value", BindConverter.FormatValue(cfg.HostVndPayoutDays, invariant));
        builder.AddAttribute(617, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => cfg.HostVndPayoutDays = value, cfg.HostVndPayoutDays, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Dispute window in hours; the browser range is 1 to 168, one week.
        builder.OpenElement(619, "div");
        builder.AddAttribute(620, "class", "col-md-3");
        builder.OpenElement(621, "label");
        builder.AddAttribute(622, "class", "form-label");
        builder.AddAttribute(623, "for", "escrow-hv-dhrs");
        builder.AddContent(624, L("Dispute window (h)", "Hạn khiếu nại (h)"));
        builder.CloseElement();
        builder.OpenElement(626, "input");
        builder.AddAttribute(627, "class", "form-control form-control-sm");
        builder.AddAttribute(628, "id", "escrow-hv-dhrs");
        builder.AddAttribute(629, "type", "number");
        builder.AddAttribute(630, "min", "1");
        builder.AddAttribute(631, "max", "168");
        builder.AddAttribute(632, "value", BindConverter.FormatValue(cfg.HostVndDisputeWindowHours, invariant));
        builder.AddAttribute(633, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => cfg.HostVndDisputeWindowHours = value, cfg.HostVndDisputeWindowHours, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        // Closes the Host VND field row, then its section div, returning to the settings row.
        builder.CloseElement();
        builder.CloseElement();

        // Trade credit
        builder.OpenElement(635, "div");
        // Trade credit section, laid out like the two VND sections.
        builder.AddAttribute(636, "class", "col-12 border-top pt-3 mt-2");
        builder.AddAttribute(637, "id", "escrow-trade-credit-config");
        builder.OpenElement(638, "h3");
        builder.AddAttribute(639, "class", "h6 text-danger mb-2");
        builder.AddContent(640, L("Convertible Trade Credit Currency (HIGHEST REGULATORY RISK)", "Tiền Tín Dụng Giao Dịch Quy Đổi (RỦI RO PHÁP LÝ CAO NHẤT)"));
        builder.CloseElement();
        builder.OpenElement(642, "div");
        // This warning uses the danger style, while the two VND warnings use the warning style.
        builder.AddAttribute(643, "class", "alert alert-danger small mb-2");
        builder.AddAttribute(644, "role", "alert");
        builder.AddAttribute(645, "id", "escrow-trade-credit-warning");
        builder.OpenElement(646, "strong");
        builder.AddContent(647, L("Highest legal warning (Vietnam):", "Cảnh báo pháp lý mức cao nhất (Việt Nam):"));
        builder.CloseElement();
        builder.AddMarkupContent(648, " ");
        builder.AddContent(649, L("Operating an internal stored-value currency redeemable for VND carries strict licensing risks in Vietnam (intermediary payment / e-wallet / virtual currency & online-game prize rules). Keep OFF by default unless formally licensed.", "Vận hành đơn vị tín dụng nội bộ có thể rút ra VNĐ tiềm ẩn rủi ro pháp lý cao nhất tại Việt Nam (quy định ví điện tử, trung gian thanh toán, đổi thưởng). Mặc định TẮT nếu không có giấy phép hợp pháp."));
        builder.OpenElement(651, "div");
        builder.AddAttribute(652, "class", "form-check mt-2");
        builder.OpenElement(653, "input");
        builder.AddAttribute(654, "class", "form-check-input");
        builder.AddAttribute(655, "id", "escrow-tc-understand");
        builder.AddAttribute(656, "type", "checkbox");
        builder.AddAttribute(657, "checked", BindConverter.FormatValue(cfg.TradeCreditComplianceAcknowledged));
        builder.AddAttribute(658, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => cfg.TradeCreditComplianceAcknowledged = value, cfg.TradeCreditComplianceAcknowledged));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(660, "label");
        builder.AddAttribute(661, "class", "form-check-label fw-semibold");
        builder.AddAttribute(662, "for", "escrow-tc-understand");
        builder.AddContent(663, L("I understand the highest legal risks and take full responsibility", "Tôi hiểu rủi ro pháp lý cao nhất và tự chịu trách nhiệm hoàn toàn"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(665, "div");
        builder.AddAttribute(666, "class", "row g-2 align-items-end");
        builder.OpenElement(667, "div");
        builder.AddAttribute(668, "class", "col-md-3");
        builder.OpenElement(669, "div");
        builder.AddAttribute(670, "class", "form-check");
        builder.OpenElement(671, "input");
        builder.AddAttribute(672, "class", "form-check-input");
        builder.AddAttribute(673, "id", "escrow-tc-enabled");
        builder.AddAttribute(674, "type", "checkbox");
        // Gated in the same way as the other real-money switches. SaveAsync checks the
        // acknowledgement again.
        builder.AddAttribute(675, "disabled", !cfg.TradeCreditComplianceAcknowledged);
        builder.AddAttribute(676, "checked", BindConverter.FormatValue(cfg.TradeCreditEnabled));
        builder.AddAttribute(677, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => cfg.TradeCreditEnabled = value, cfg.TradeCreditEnabled));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(679, "label");
        builder.AddAttribute(680, "class", "form-check-label");
        builder.AddAttribute(681, "for", "escrow-tc-enabled");
        builder.AddContent(682, L("Enable Trade Credit", "Bật Tín dụng GD"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // VND value of one credit unit, bound as a long; the browser minimum is 100.
        builder.OpenElement(684, "div");
        builder.AddAttribute(685, "class", "col-md-2");
        builder.OpenElement(686, "label");
        builder.AddAttribute(687, "class", "form-label");
        builder.AddAttribute(688, "for", "escrow-tc-rate");
        builder.AddContent(689, L("VND / credit", "VNĐ / tín dụng"));
        builder.CloseElement();
        builder.OpenElement(691, "input");
        builder.AddAttribute(692, "class", "form-control form-control-sm");
        builder.AddAttribute(693, "id", "escrow-tc-rate");
        builder.AddAttribute(694, "type", "number");
        builder.AddAttribute(695, "min", "100");
        builder.AddAttribute(696, "value", BindConverter.FormatValue(cfg.TradeCreditVndPerUnit, invariant));
        builder.AddAttribute(697, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => cfg.TradeCreditVndPerUnit = value, cfg.TradeCreditVndPerUnit, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Coin conversion rate per credit unit, bound as an int.
        builder.OpenElement(699, "div");
        builder.AddAttribute(700, "class", "col-md-2");
        builder.OpenElement(701, "label");
        builder.AddAttribute(702, "class", "form-label");
        builder.AddAttribute(703, "for", "escrow-tc-coinrate");
        builder.AddContent(704, L("WCoinC / credit", "Xu / tín dụng"));
        builder.CloseElement();
        builder.OpenElement(706, "input");
        builder.AddAttribute(707, "class", "form-control form-control-sm");
        builder.AddAttribute(708, "id", "escrow-tc-coinrate");
        builder.AddAttribute(709, "type", "number");
        builder.AddAttribute(710, "min", "0");
        builder.AddAttribute(711, "value", BindConverter.FormatValue(cfg.TradeCreditToCoinRate, invariant));
        builder.AddAttribute(712, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => cfg.TradeCreditToCoinRate = value, cfg.TradeCreditToCoinRate, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Hours that proceeds are held before cash-out; the browser range is 0 to 720.
        builder.OpenElement(714, "div");
        builder.AddAttribute(715, "class", "col-md-2");
        builder.OpenElement(716, "label");
        builder.AddAttribute(717, "class", "form-label");
        builder.AddAttribute(718, "for", "escrow-tc-hold");
        builder.AddContent(719, L("Proceeds hold (h)", "Giữ tiền bán (giờ)"));
        builder.CloseElement();
        builder.OpenElement(721, "input");
        builder.AddAttribute(722, "class", "form-control form-control-sm");
        builder.AddAttribute(723, "id", "escrow-tc-hold");
        builder.AddAttribute(724, "type", "number");
        builder.AddAttribute(725, "min", "0");
        builder.AddAttribute(726, "max", "720");
        builder.AddAttribute(727, "value", BindConverter.FormatValue(cfg.TradeCreditCashOutHoldHours, invariant));
        builder.AddAttribute(728, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => cfg.TradeCreditCashOutHoldHours = value, cfg.TradeCreditCashOutHoldHours, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Cash-out fee percentage, bound as a double with the same 0 to 25 browser range as the
        // other fees.
        builder.OpenElement(730, "div");
        builder.AddAttribute(731, "class", "col-md-3");
        builder.OpenElement(732, "label");
        builder.AddAttribute(733, "class", "form-label");
        builder.AddAttribute(734, "for", "escrow-tc-fee");
        builder.AddContent(735, L("Cash-out fee %", "Phí rút %"));
        builder.CloseElement();
        builder.OpenElement(737, "input");
        builder.AddAttribute(738, "class", "form-control form-control-sm");
        builder.AddAttribute(739, "id", "escrow-tc-fee");
        builder.AddAttribute(740, "type", "number");
        builder.AddAttribute(741, "step", "0.1");
        builder.AddAttribute(742, "min", "0");
        builder.AddAttribute(743, "max", "25");
        builder.AddAttribute(744, "value", BindConverter.FormatValue(cfg.TradeCreditCashOutFeePercent, invariant));
        builder.AddAttribute(745, "onchange", EventCallback.Factory.CreateBinder(this, (double value) => cfg.TradeCreditCashOutFeePercent = value, cfg.TradeCreditCashOutFeePercent, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // The minimum cash-out fee and the daily and monthly caps are counted in credit units,
        // each bound as a long.
        builder.OpenElement(747, "div");
        builder.AddAttribute(748, "class", "col-md-2");
        builder.OpenElement(749, "label");
        builder.AddAttribute(750, "class", "form-label");
        builder.AddAttribute(751, "for", "escrow-tc-minfee");
        builder.AddContent(752, L("Min cash-out fee", "Phí rút tối thiểu"));
        builder.CloseElement();
        builder.OpenElement(754, "input");
        builder.AddAttribute(755, "class", "form-control form-control-sm");
        builder.AddAttribute(756, "id", "escrow-tc-minfee");
        builder.AddAttribute(757, "type", "number");
        builder.AddAttribute(758, "min", "0");
        builder.AddAttribute(759, "value", BindConverter.FormatValue(cfg.TradeCreditCashOutMinFeeUnits, invariant));
        builder.AddAttribute(760, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => cfg.TradeCreditCashOutMinFeeUnits = value, cfg.TradeCreditCashOutMinFeeUnits, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(762, "div");
        builder.AddAttribute(763, "class", "col-md-2");
        builder.OpenElement(764, "label");
        builder.AddAttribute(765, "class", "form-label");
        builder.AddAttribute(766, "for", "escrow-tc-dcap");
        builder.AddContent(767, L("Daily cash-out cap", "Hạn rút ngày"));
        builder.CloseElement();
        builder.OpenElement(769, "input");
        builder.AddAttribute(770, "class", "form-control form-control-sm");
        builder.AddAttribute(771, "id", "escrow-tc-dcap");
        builder.AddAttribute(772, "type", "number");
        builder.AddAttribute(773, "min", "0");
        builder.AddAttribute(774, "value", BindConverter.FormatValue(cfg.TradeCreditCashOutDailyLimitUnits, invariant));
        builder.AddAttribute(775, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => cfg.TradeCreditCashOutDailyLimitUnits = value, cfg.TradeCreditCashOutDailyLimitUnits, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(777, "div");
        builder.AddAttribute(778, "class", "col-md-2");
        builder.OpenElement(779, "label");
        builder.AddAttribute(780, "class", "form-label");
        builder.AddAttribute(781, "for", "escrow-tc-mcap");
        builder.AddContent(782, L("Monthly cap", "Hạn rút tháng"));
        builder.CloseElement();
        builder.OpenElement(784, "input");
        builder.AddAttribute(785, "class", "form-control form-control-sm");
        builder.AddAttribute(786, "id", "escrow-tc-mcap");
        builder.AddAttribute(787, "type", "number");
        builder.AddAttribute(788, "min", "0");
        builder.AddAttribute(789, "value", BindConverter.FormatValue(cfg.TradeCreditCashOutMonthlyLimitUnits, invariant));
        builder.AddAttribute(790, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => cfg.TradeCreditCashOutMonthlyLimitUnits = value, cfg.TradeCreditCashOutMonthlyLimitUnits, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        // Closes the trade-credit field row and its section div, returning to the settings row.
        builder.CloseElement();
        builder.CloseElement();

        // Save and Refresh sit at the end of the settings row, after all three money sections.
        builder.OpenElement(792, "div");
        builder.AddAttribute(793, "class", "col-12 d-flex gap-2");
        builder.OpenElement(794, "button");
        builder.AddAttribute(795, "type", "button");
        builder.AddAttribute(796, "class", "btn btn-primary btn-sm");
        builder.AddAttribute(797, "id", "escrow-save");
        // Disabled while SaveAsync runs so the same form is not submitted twice.
        builder.AddAttribute(798, "disabled", _isSaving);
        // The method group is wrapped in an EventCallback; the framework awaits SaveAsync and
        // renders again when it finishes.
        builder.AddAttribute(799, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddAttribute(800, "title", Resources.PageHelpHintSave);
        builder.AddContent(801, Resources.Save);
        builder.CloseElement();
        builder.OpenElement(803, "button");
        builder.AddAttribute(804, "type", "button");
        builder.AddAttribute(805, "class", "btn btn-outline-secondary btn-sm");
        builder.AddAttribute(806, "id", "escrow-refresh");
        // Refresh reruns LoadAsync, which replaces the working configuration and discards unsaved
        // form edits.
        builder.AddAttribute(807, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
        builder.AddAttribute(808, "title", Resources.PageHelpHintRefresh);
        builder.AddContent(809, L("Refresh", "Làm mới"));
        builder.CloseElement();
        builder.CloseElement();
        // These close the settings row, the card body and the section. Every settings block above
        // is nested inside that row.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Contracts and reputation
        builder.OpenElement(810, "div");
        builder.AddAttribute(811, "class", "row g-3");
        builder.OpenElement(812, "div");
        builder.AddAttribute(813, "class", "col-lg-8");
        builder.OpenElement(814, "section");
        builder.AddAttribute(815, "class", "card mb-3");
        builder.AddAttribute(816, "id", "escrow-contracts-card");
        builder.OpenElement(817, "div");
        builder.AddAttribute(818, "class", "card-body");
        builder.OpenElement(819, "h2");
        builder.AddAttribute(820, "class", "h5");
        builder.AddContent(821, L("Contracts", "Danh sách hợp đồng"));
        builder.AddContent(822, " (");
        builder.AddContent(823, _contracts.Count);
        // The count is the number of loaded rows, at most 100, not the total in the store.
        builder.AddContent(824, ")");
        builder.CloseElement();
        builder.OpenElement(826, "div");
        builder.AddAttribute(827, "class", "input-group input-group-sm mb-2");
        builder.OpenElement(828, "span");
        builder.AddAttribute(829, "class", "input-group-text");
        // This note supplies the reason for freeze, cancel and both kinds of dispute ruling. It is
        // not cleared after use or by reloads.
        builder.AddContent(830, L("Admin note", "Ghi chú QTV"));
        builder.CloseElement();
        builder.OpenElement(832, "input");
        builder.AddAttribute(833, "class", "form-control");
        // Bound through onchange, so the value is taken when the field loses focus or Enter is
        // pressed, which happens before a following button click.
        builder.AddAttribute(834, "id", "escrow-admin-note");
        builder.AddAttribute(835, "type", "text");
        builder.AddAttribute(836, "placeholder", L("Reason shown when freezing or cancelling", "Lý do khi đóng băng hoặc hủy"));
        builder.AddAttribute(837, "value", BindConverter.FormatValue(_adminReason));
        builder.AddAttribute(838, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _adminReason = value, _adminReason));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(840, "div");
        builder.AddAttribute(841, "class", "table-responsive");
        // Striped contract table with a fixed id, inside a wrapper that scrolls sideways on narrow
        // screens.
        builder.OpenElement(842, "table");
        builder.AddAttribute(843, "class", "table table-sm table-striped mb-0");
        builder.AddAttribute(844, "id", "escrow-contracts-table");
        builder.OpenElement(845, "thead");
        builder.OpenElement(846, "tr");
        // The ID header is fixed markup and reads the same in both languages.
        builder.AddMarkupContent(847, "<th>ID</th>");
        builder.OpenElement(848, "th");
        builder.AddContent(849, L("Seller", "Người bán"));
        builder.CloseElement();
        builder.OpenElement(851, "th");
        builder.AddContent(852, L("Target / Buyer", "Người nhận / Mua"));
        builder.CloseElement();
        builder.OpenElement(854, "th");
        builder.AddContent(855, L("Price", "Giá"));
        builder.CloseElement();
        builder.OpenElement(857, "th");
        builder.AddContent(858, L("Status", "Trạng thái"));
        builder.CloseElement();
        builder.OpenElement(860, "th");
        builder.AddContent(861, L("Expires (Sydney)", "Hết hạn (Sydney)"));
        builder.CloseElement();
        builder.OpenElement(863, "th");
        builder.AddContent(864, L("Actions", "Thao tác"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(866, "tbody");
        // Rows follow the order of _contracts, newest first. No key is set on rows, so after a
        // reload the diff pairs rows by position and updates their contents.
        foreach (var contract in _contracts)
        {
            builder.OpenElement(867, "tr");
            builder.OpenElement(868, "td");
            builder.OpenElement(869, "code");
            builder.AddContent(870, contract.ContractId);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(872, "td");
            // Seller login followed by the character name in parentheses.
            builder.AddContent(873, contract.SellerLogin);
            builder.AddContent(874, " (");
            builder.AddContent(875, contract.SellerCharacter);
            builder.AddContent(876, ")");
            builder.CloseElement();
            builder.OpenElement(878, "td");
            // Shows the accepting account and character once the contract is accepted. Before that
            // it shows the targeted buyer, or "Open" for a public contract.
            builder.AddContent(879, string.IsNullOrEmpty(contract.AcceptedByLogin)
                ? (string.IsNullOrEmpty(contract.TargetBuyer) ? L("Open", "Công khai") : contract.TargetBuyer)
                : contract.AcceptedByLogin + " (" + contract.AcceptedByCharacter + ")");
            builder.CloseElement();
            builder.OpenElement(881, "td");
            // N0 with the invariant culture groups thousands with commas and drops decimals, so
            // 1500000 shows as "1,500,000".
            builder.AddContent(882, contract.PriceAmount.ToString("N0", invariant));
            builder.AddContent(883, " ");
            // The currency is the enum value, rendered by its name after the formatted amount.
            builder.AddContent(884, contract.PriceCurrency);
            builder.CloseElement();
            builder.OpenElement(886, "td");
            builder.OpenElement(887, "span");
            // The frozen flag takes precedence over status for the badge colour: frozen is amber,
            // Open is green, and everything else is grey.
            builder.AddAttribute(888, "class", "badge " + (contract.FrozenByAdmin ? "bg-warning text-dark" : contract.Status == EscrowContractStatus.Open ? "bg-success" : "bg-secondary"));
            // The badge text is the status name, whichever colour the frozen flag picked.
            builder.AddContent(889, contract.Status);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(891, "td");
            builder.AddAttribute(892, "class", "small");
            // The expiry is the pre-formatted string stored on the contract; the page does no
            // time-zone conversion.
            builder.AddContent(893, contract.ExpiresAtSydney);
            builder.CloseElement();
            builder.OpenElement(895, "td");
            // The actions cell always renders, even when no button ends up in it.
            builder.AddAttribute(896, "class", "d-flex gap-1");
            // Open contracts offer Freeze, Frozen ones offer Unfreeze, and both offer Cancel.
            // Every other status gets an empty actions cell.
            if (contract.Status == EscrowContractStatus.Open)
            {
                builder.OpenElement(897, "button");
                builder.AddAttribute(898, "type", "button");
                builder.AddAttribute(899, "class", "btn btn-sm py-0 px-1 btn-outline-warning");
                builder.AddAttribute(900, "title", L("Freeze contract", "Đóng băng hợp đồng"));
                // The lambda captures this pass's contract, so each button acts on its own row.
                builder.AddAttribute(901, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => FreezeAsync(contract.ContractId, true)));
                builder.AddContent(902, L("Freeze", "Đóng băng"));
                builder.CloseElement();
            }
            else if (contract.Status == EscrowContractStatus.Frozen)
            {
                builder.OpenElement(903, "button");
                builder.AddAttribute(904, "type", "button");
                builder.AddAttribute(905, "class", "btn btn-sm py-0 px-1 btn-outline-info");
                builder.AddAttribute(906, "title", L("Unfreeze contract", "Mở khóa hợp đồng"));
                builder.AddAttribute(907, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => FreezeAsync(contract.ContractId, false)));
                builder.AddContent(908, L("Unfreeze", "Mở khóa"));
                builder.CloseElement();
            }

            // Cancel is offered for both Open and Frozen contracts, so a frozen contract can be
            // cancelled without unfreezing it first.
            if (contract.Status is EscrowContractStatus.Open or EscrowContractStatus.Frozen)
            {
                builder.OpenElement(909, "button");
                builder.AddAttribute(910, "type", "button");
                builder.AddAttribute(911, "class", "btn btn-sm py-0 px-1 btn-outline-danger");
                builder.AddAttribute(912, "title", L("Force cancel & return goods", "Hủy & hoàn hàng"));
                builder.AddAttribute(913, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AdminCancelAsync(contract.ContractId)));
                builder.AddContent(914, L("Cancel", "Hủy"));
                builder.CloseElement();
            }

            // Closes the actions cell and the row.
            builder.CloseElement();
            builder.CloseElement();
        }
        // These close the tbody, table, table wrapper, card body, section and left column. The
        // outer row stays open for the reputation column.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Reputation column, filling the rest of the row beside the contracts card.
        builder.OpenElement(916, "div");
        builder.AddAttribute(917, "class", "col-lg-4");
        builder.OpenElement(918, "section");
        builder.AddAttribute(919, "class", "card mb-3");
        builder.AddAttribute(920, "id", "escrow-reputation-card");
        builder.OpenElement(921, "div");
        builder.AddAttribute(922, "class", "card-body");
        builder.OpenElement(923, "h2");
        builder.AddAttribute(924, "class", "h5");
        builder.AddContent(925, L("Account reputation", "Uy tín tài khoản"));
        builder.CloseElement();
        builder.OpenElement(927, "div");
        builder.AddAttribute(928, "class", "table-responsive");
        builder.OpenElement(929, "table");
        builder.AddAttribute(930, "class", "table table-sm mb-0");
        builder.AddAttribute(931, "id", "escrow-reputation-table");
        builder.OpenElement(932, "thead");
        builder.OpenElement(933, "tr");
        builder.OpenElement(934, "th");
        builder.AddContent(935, L("Account", "Tài khoản"));
        builder.CloseElement();
        builder.OpenElement(937, "th");
        builder.AddAttribute(938, "class", "text-end");
        builder.AddContent(939, L("Score", "Điểm"));
        builder.CloseElement();
        builder.OpenElement(941, "th");
        builder.AddAttribute(942, "class", "text-end");
        builder.AddContent(943, L("Done/Cancel", "Xong/Hủy"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(945, "tbody");
        // Rows are the 50 highest scores, with ties ordered by login name.
        foreach (var reputation in _reputations)
        {
            builder.OpenElement(946, "tr");
            builder.OpenElement(947, "td");
            builder.AddContent(948, reputation.LoginName);
            builder.CloseElement();
            builder.OpenElement(950, "td");
            builder.AddAttribute(951, "class", "text-end fw-semibold");
            // The score is rendered as is, right-aligned and bold.
            builder.AddContent(952, reputation.Score);
            builder.CloseElement();
            builder.OpenElement(954, "td");
            builder.AddAttribute(955, "class", "text-end");
            // Completed and cancelled counts side by side, separated by a slash.
            builder.AddContent(956, reputation.Completed);
            builder.AddContent(957, " / ");
            builder.AddContent(958, reputation.Cancelled);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        // The last close ends the row shared by the contracts and reputation columns.
        builder.CloseElement();

        // Direct VND disputes
        builder.OpenElement(959, "section");
        builder.AddAttribute(960, "class", "card mb-3");
        builder.AddAttribute(961, "id", "escrow-disputes-card");
        builder.OpenElement(962, "div");
        builder.AddAttribute(963, "class", "card-body");
        builder.OpenElement(964, "div");
        builder.AddAttribute(965, "class", "d-flex justify-content-between align-items-center mb-2");
        builder.OpenElement(966, "h2");
        builder.AddAttribute(967, "class", "h5 mb-0");
        builder.AddContent(968, L("Direct VND Disputes & Evidence Review", "Tranh chấp VND trực tiếp & Bằng chứng"));
        builder.CloseElement();
        builder.OpenElement(970, "div");
        builder.AddAttribute(971, "class", "form-check");
        builder.OpenElement(972, "input");
        builder.AddAttribute(973, "class", "form-check-input");
        builder.AddAttribute(974, "type", "checkbox");
        // The ban box is a page field that reloads do not reset, so it stays ticked for later
        // rulings until the admin clears it.
        builder.AddAttribute(975, "id", "escrow-ban-loser");
        builder.AddAttribute(976, "checked", BindConverter.FormatValue(_banLosingAccount));
        builder.AddAttribute(977, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _banLosingAccount = value, _banLosingAccount));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(979, "label");
        builder.AddAttribute(980, "class", "form-check-label text-danger small");
        builder.AddAttribute(981, "for", "escrow-ban-loser");
        builder.AddAttribute(982, "title", L("Ban the losing party account upon dispute ruling", "Khóa tài khoản bên thua tranh chấp khi phán quyết"));
        builder.AddContent(983, L("Also ban losing account", "Khóa luôn tài khoản bên thua"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // PaymentClaimed contracts are listed with their evidence alongside Disputed ones. The
        // ruling buttons further down appear only once a contract is Disputed.
        var directDisputes = _contracts
            .Where(x => x.DirectVnd != null && x.Status is EscrowContractStatus.BuyerMarkedPaid or EscrowContractStatus.Disputed)
            .ToList();
        // With no matching rows, a fixed message replaces the list.
        if (directDisputes.Count == 0)
        {
            builder.OpenElement(984, "p");
            builder.AddAttribute(985, "class", "text-muted mb-0");
            builder.AddAttribute(986, "id", "escrow-no-disputes");
            builder.AddContent(987, L("No Direct VND disputes or pending evidence reviews.", "Không có tranh chấp VND trực tiếp nào."));
            builder.CloseElement();
        }
        else
        {
            // One bordered block per contract, in the same newest-first order as the contract
            // list.
            foreach (var dispute in directDisputes)
            {
                // The filter above guarantees DirectVnd is set for every row here.
                var direct = dispute.DirectVnd;
                builder.OpenElement(988, "div");
                builder.AddAttribute(989, "class", "border rounded p-2 mb-2");
                // Each block's id includes the contract id, so ids stay distinct per contract.
                builder.AddAttribute(990, "id", "escrow-dispute-" + dispute.ContractId);
                builder.OpenElement(991, "div");
                builder.AddAttribute(992, "class", "d-flex justify-content-between align-items-center mb-1");
                builder.OpenElement(993, "strong");
                builder.AddContent(994, dispute.ContractId);
                builder.AddContent(995, " [");
                builder.AddContent(996, dispute.Status);
                // Fixed markup holding the closing bracket and a dash separator.
                builder.AddMarkupContent(997, "] — ");
                // The amount is printed with a fixed VND label; PriceCurrency is not read here.
                builder.AddContent(998, dispute.PriceAmount.ToString("N0", invariant));
                builder.AddContent(999, " VND (");
                builder.AddContent(1000, L("Ref", "ND"));
                builder.AddContent(1001, ": ");
                builder.OpenElement(1002, "code");
                // The payment reference appears in code style inside the heading.
                builder.AddContent(1003, direct.PaymentReference);
                builder.CloseElement();
                builder.AddContent(1004, ")");
                builder.CloseElement();
                builder.OpenElement(1006, "span");
                builder.AddAttribute(1007, "class", "small text-muted");
                builder.AddContent(1008, L("Seller", "Bán"));
                builder.AddContent(1009, ": ");
                builder.AddContent(1010, dispute.SellerLogin);
                builder.AddContent(1011, " | ");
                builder.AddContent(1012, L("Buyer", "Mua"));
                builder.AddContent(1013, ": ");
                // The buyer shown is the accepting account, not the targeted buyer.
                builder.AddContent(1014, dispute.AcceptedByLogin);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(1016, "div");
                builder.AddAttribute(1017, "class", "small mb-1");
                // The seller's bank details are shown in full in this admin view: bank name, BIN,
                // account number and holder name.
                builder.AddContent(1018, L("Seller Bank (Admin dispute view)", "TK ngân hàng người bán"));
                builder.AddContent(1019, ": ");
                builder.OpenElement(1020, "code");
                builder.AddContent(1021, direct.BankName);
                builder.AddContent(1022, " (");
                builder.AddContent(1023, direct.BankBin);
                builder.AddContent(1024, ") - ");
                builder.AddContent(1025, direct.BankAccountNumber);
                builder.AddContent(1026, " - ");
                builder.AddContent(1027, direct.BankAccountName);
                builder.CloseElement();
                // The bond badge appears only for a positive bond.
                if (direct.SellerBondCoins > 0)
                {
                    builder.OpenElement(1028, "span");
                    builder.AddAttribute(1029, "class", "badge bg-info text-dark ms-2");
                    builder.AddContent(1030, L("Bond", "Cọc"));
                    builder.AddContent(1031, ": ");
                    builder.AddContent(1032, direct.SellerBondCoins);
                    builder.AddContent(1033, " ");
                    // The bond is shown with the currency stored alongside it, not a fixed unit.
                    builder.AddContent(1034, direct.SellerBondCurrency);
                    builder.CloseElement();
                }
                builder.CloseElement();
                // Dispute reason and buyer note are joined with one space, and either may be
                // blank.
                if (!string.IsNullOrWhiteSpace(direct.DisputeReason) || !string.IsNullOrWhiteSpace(direct.BuyerNote))
                {
                    builder.OpenElement(1035, "div");
                    builder.AddAttribute(1036, "class", "small text-muted mb-1");
                    builder.AddContent(1037, direct.DisputeReason);
                    builder.AddContent(1038, " ");
                    builder.AddContent(1039, direct.BuyerNote);
                    builder.CloseElement();
                }
                // A receipt image renders only when base64 text is present; the MIME type is used
                // as stored.
                if (!string.IsNullOrWhiteSpace(direct.ReceiptBase64))
                {
                    builder.OpenElement(1040, "div");
                    builder.AddAttribute(1041, "class", "mb-2");
                    builder.OpenElement(1042, "img");
                    // The receipt is inlined as a data URL built from the stored MIME type and
                    // base64 text, so showing it needs no further request.
                    builder.AddAttribute(1043, "src", "data:" + direct.ReceiptMime + ";base64," + direct.ReceiptBase64);
                    builder.AddAttribute(1044, "alt", "Receipt");
                    // Inline style caps the image at 180 pixels high and at the block's width.
                    builder.AddAttribute(1045, "style", "max-height:180px;max-width:100%;border:1px solid #666;border-radius:4px;");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                // Ruling buttons appear only for Disputed contracts; PaymentClaimed ones are shown
                // for information.
                if (dispute.Status == EscrowContractStatus.Disputed)
                {
                    builder.OpenElement(1046, "div");
                    builder.AddAttribute(1047, "class", "d-flex gap-2");
                    builder.OpenElement(1048, "button");
                    builder.AddAttribute(1049, "type", "button");
                    builder.AddAttribute(1050, "class", "btn btn-sm btn-success");
                    // Both ruling buttons capture this pass's contract, so each acts on its own
                    // block.
                    builder.AddAttribute(1051, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ResolveDisputeAsync(dispute.ContractId, true)));
                    builder.AddAttribute(1052, "title", Resources.PageHelpHintAction);
                    builder.AddContent(1053, L("Release item to buyer (forfeit seller bond)", "Giao đồ cho người mua (tịch thu cọc người bán)"));
                    builder.CloseElement();
                    builder.OpenElement(1055, "button");
                    builder.AddAttribute(1056, "type", "button");
                    builder.AddAttribute(1057, "class", "btn btn-sm btn-warning");
                    builder.AddAttribute(1058, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ResolveDisputeAsync(dispute.ContractId, false)));
                    builder.AddAttribute(1059, "title", Resources.PageHelpHintAction);
                    builder.AddContent(1060, L("Return item & bond to seller", "Hoàn đồ & cọc về người bán"));
                    builder.CloseElement();
                    builder.CloseElement();
                }
                // Closes the block for this contract.
                builder.CloseElement();
            }
        }
        // Closes the card body and section of the disputes card.
        builder.CloseElement();
        builder.CloseElement();

        // Host VND payouts
        builder.OpenElement(1061, "section");
        builder.AddAttribute(1062, "class", "card mb-3");
        builder.AddAttribute(1063, "id", "escrow-host-payouts-card");
        builder.OpenElement(1064, "div");
        builder.AddAttribute(1065, "class", "card-body");
        builder.OpenElement(1066, "h2");
        builder.AddAttribute(1067, "class", "h5 mb-2");
        builder.AddContent(1068, L("Host VND Payouts to Make & Disputes", "Hàng chờ trả tiền VND & Khiếu nại"));
        builder.CloseElement();
        builder.OpenElement(1070, "div");
        builder.AddAttribute(1071, "class", "input-group input-group-sm mb-2");
        builder.OpenElement(1072, "span");
        builder.AddAttribute(1073, "class", "input-group-text");
        builder.AddContent(1074, L("Payout / Bank Ref", "Mã giao dịch trả"));
        builder.CloseElement();
        // This one reference field feeds manual payment confirmation, Host VND payout marking and
        // Trade Credit cash-out marking.
        builder.OpenElement(1076, "input");
        builder.AddAttribute(1077, "class", "form-control");
        builder.AddAttribute(1078, "id", "escrow-payout-ref");
        builder.AddAttribute(1079, "type", "text");
        builder.AddAttribute(1080, "placeholder", L("Bank transfer reference when marking paid", "Mã bút toán ngân hàng khi trả người bán"));
        builder.AddAttribute(1081, "value", BindConverter.FormatValue(_hostPayoutRef));
        builder.AddAttribute(1082, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _hostPayoutRef = value, _hostPayoutRef));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // A Host VND contract stays listed while it awaits payment, while it is disputed, or once
        // its payout status is anything other than "None". Payouts already marked paid therefore
        // remain visible among the 100 loaded contracts.
        var hostPayouts = _contracts
            .Where(x => x.HostVnd != null
                        && (x.Status is EscrowContractStatus.ReservedForPayment or EscrowContractStatus.Disputed
                            || x.HostVnd.PayoutStatus != "None"))
            .ToList();
        // With no matching contracts, a fixed message replaces the table.
        if (hostPayouts.Count == 0)
        {
            builder.OpenElement(1083, "p");
            builder.AddAttribute(1084, "class", "text-muted mb-0");
            builder.AddAttribute(1085, "id", "escrow-no-host-payouts");
            builder.AddContent(1086, L("No Host VND payouts queued or pending.", "Chưa có yêu cầu chi trả VND nào."));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(1087, "div");
            builder.AddAttribute(1088, "class", "table-responsive");
            builder.OpenElement(1089, "table");
            builder.AddAttribute(1090, "class", "table table-sm mb-0");
            builder.AddAttribute(1091, "id", "escrow-host-payouts-table");
            builder.OpenElement(1092, "thead");
            builder.OpenElement(1093, "tr");
            builder.OpenElement(1094, "th");
            builder.AddContent(1095, L("Contract", "Hợp đồng"));
            builder.CloseElement();
            builder.OpenElement(1097, "th");
            builder.AddContent(1098, L("Seller Bank (Payout)", "TK nhận người bán"));
            builder.CloseElement();
            builder.OpenElement(1100, "th");
            builder.AddAttribute(1101, "class", "text-end");
            builder.AddContent(1102, L("Net Payout", "Thực trả"));
            builder.CloseElement();
            builder.OpenElement(1104, "th");
            builder.AddAttribute(1105, "class", "text-end");
            builder.AddContent(1106, L("Host Fee", "Phí chủ"));
            builder.CloseElement();
            builder.OpenElement(1108, "th");
            builder.AddContent(1109, L("Status / Due", "Trạng thái / Hạn"));
            builder.CloseElement();
            builder.OpenElement(1111, "th");
            builder.AddContent(1112, L("Actions", "Thao tác"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(1114, "tbody");
            // Rows follow the same newest-first order as the contract list.
            foreach (var hostContract in hostPayouts)
            {
                // The filter above guarantees HostVnd is set for every row here.
                var host = hostContract.HostVnd;
                builder.OpenElement(1115, "tr");
                builder.OpenElement(1116, "td");
                builder.OpenElement(1117, "code");
                builder.AddContent(1118, hostContract.ContractId);
                builder.CloseElement();
                builder.OpenElement(1119, "div");
                builder.AddAttribute(1120, "class", "small text-muted");
                // The payment reference sits under the contract id in muted text.
                builder.AddContent(1121, host.PaymentReference);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(1123, "td");
                builder.AddAttribute(1124, "class", "small");
                builder.AddContent(1125, hostContract.SellerLogin);
                builder.AddContent(1126, ": ");
                // Seller bank name and BIN, then on a new line the account number and holder name.
                builder.AddContent(1127, host.SellerBankName);
                builder.AddContent(1128, " (");
                builder.AddContent(1129, host.SellerBankBin);
                // AddMarkupContent inserts raw HTML, so only fixed strings are passed to it.
                // Account and bank values go through AddContent, which encodes them.
                builder.AddMarkupContent(1130, ")<br>");
                builder.OpenElement(1131, "code");
                builder.AddContent(1132, host.SellerBankAccountNumber);
                builder.CloseElement();
                builder.AddMarkupContent(1133, " — ");
                builder.AddContent(1134, host.SellerBankAccountName);
                builder.CloseElement();
                builder.OpenElement(1136, "td");
                builder.AddAttribute(1137, "class", "text-end fw-semibold");
                // Net payout and host fee are VND amounts formatted with N0 and the invariant
                // culture.
                builder.AddContent(1138, host.NetSellerPayoutVnd.ToString("N0", invariant));
                builder.AddContent(1139, " VND");
                builder.CloseElement();
                builder.OpenElement(1141, "td");
                builder.AddAttribute(1142, "class", "text-end");
                builder.AddContent(1143, host.HostFeeVnd.ToString("N0", invariant));
                builder.AddContent(1144, " VND");
                builder.CloseElement();
                builder.OpenElement(1146, "td");
                builder.AddAttribute(1147, "class", "small");
                builder.OpenElement(1148, "span");
                builder.AddAttribute(1149, "class", "badge bg-secondary");
                // PayoutStatus is a string shown as is in a grey badge, with the due-time string
                // below it.
                builder.AddContent(1150, host.PayoutStatus);
                builder.CloseElement();
                builder.OpenElement(1151, "div");
                builder.AddContent(1152, host.PayoutDueAtSydney);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(1154, "td");
                builder.AddAttribute(1155, "class", "d-flex flex-wrap gap-1");
                // Manual confirmation is offered only while the contract awaits payment.
                if (hostContract.Status == EscrowContractStatus.ReservedForPayment)
                {
                    builder.OpenElement(1156, "button");
                    builder.AddAttribute(1157, "type", "button");
                    builder.AddAttribute(1158, "class", "btn btn-sm py-0 px-1 btn-outline-primary");
                    // Passes the whole contract, since confirmation needs its payment reference
                    // and price, not only its id.
                    builder.AddAttribute(1159, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ConfirmHostPaymentManualAsync(hostContract)));
                    builder.AddAttribute(1160, "title", Resources.PageHelpHintAction);
                    builder.AddContent(1161, L("Confirm Buyer Paid", "Xác nhận đã thu"));
                    builder.CloseElement();
                }
                // Mark Paid needs a "Queued" payout and no open dispute. A disputed contract gets
                // only the Release and Refund buttons.
                if (host.PayoutStatus == "Queued" && hostContract.Status != EscrowContractStatus.Disputed)
                {
                    builder.OpenElement(1162, "button");
                    builder.AddAttribute(1163, "type", "button");
                    builder.AddAttribute(1164, "class", "btn btn-sm py-0 px-1 btn-success");
                    builder.AddAttribute(1165, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MarkHostPayoutPaidAsync(hostContract.ContractId)));
                    builder.AddAttribute(1166, "title", Resources.PageHelpHintAction);
                    builder.AddContent(1167, L("Mark Payout Paid", "Đã chuyển trả"));
                    builder.CloseElement();
                }
                // A disputed contract gets Release and Refund, and the flag passed selects the
                // ruling.
                if (hostContract.Status == EscrowContractStatus.Disputed)
                {
                    builder.OpenElement(1168, "button");
                    builder.AddAttribute(1169, "type", "button");
                    builder.AddAttribute(1170, "class", "btn btn-sm py-0 px-1 btn-success");
                    builder.AddAttribute(1171, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ResolveHostDisputeAsync(hostContract.ContractId, true)));
                    builder.AddAttribute(1172, "title", Resources.PageHelpHintAction);
                    builder.AddContent(1173, L("Release to Seller", "Trả tiền người bán"));
                    builder.CloseElement();
                    builder.OpenElement(1175, "button");
                    builder.AddAttribute(1176, "type", "button");
                    builder.AddAttribute(1177, "class", "btn btn-sm py-0 px-1 btn-warning");
                    builder.AddAttribute(1178, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ResolveHostDisputeAsync(hostContract.ContractId, false)));
                    builder.AddAttribute(1179, "title", Resources.PageHelpHintAction);
                    builder.AddContent(1180, L("Refund Buyer", "Hoàn tiền người mua"));
                    builder.CloseElement();
                }
                // Closes the actions cell and the row.
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the tbody, the table and its wrapper.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        // Closes the card body and section of the payouts card.
        builder.CloseElement();
        builder.CloseElement();

        // Trade credit reconciliation, top-ups and cash-outs
        builder.OpenElement(1181, "section");
        builder.AddAttribute(1182, "class", "card mb-3");
        builder.AddAttribute(1183, "id", "escrow-tc-card");
        builder.OpenElement(1184, "div");
        builder.AddAttribute(1185, "class", "card-body");
        builder.OpenElement(1186, "div");
        builder.AddAttribute(1187, "class", "d-flex justify-content-between align-items-center mb-2");
        builder.OpenElement(1188, "h2");
        builder.AddAttribute(1189, "class", "h5 mb-0");
        builder.AddContent(1190, L("Trade Credit Reconciliation, Cash-Outs & Ledger", "Đối soát Tín Dụng, Rút Tiền & Sổ Cái"));
        builder.CloseElement();
        builder.OpenElement(1192, "div");
        builder.AddAttribute(1193, "class", "d-flex gap-2");
        builder.OpenElement(1194, "button");
        builder.AddAttribute(1195, "type", "button");
        builder.AddAttribute(1196, "class", "btn btn-sm btn-outline-primary");
        builder.AddAttribute(1197, "id", "escrow-tc-reconcile");
        builder.AddAttribute(1198, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReconcileTradeCreditAsync));
        builder.AddAttribute(1199, "title", Resources.PageHelpHintEdit);
        builder.AddContent(1200, L("Reconcile now", "Đối soát ngay"));
        builder.CloseElement();
        builder.OpenElement(1202, "a");
        builder.AddAttribute(1203, "class", "btn btn-sm btn-outline-secondary");
        builder.AddAttribute(1204, "id", "escrow-tc-export");
        // A plain link rather than an event handler, so the browser fetches the file directly. The
        // relative path resolves against the page's base address.
        builder.AddAttribute(1205, "href", "api/website/escrow/trade-credit/export.csv");
        builder.AddContent(1206, L("Export CSV", "Xuất CSV"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Read once into a local so the checks and figures below all use the same report.
        var report = _tcReconciliation;
        if (report != null)
        {
            builder.OpenElement(1207, "div");
            // An unbalanced report switches both the alert colour and the element id, so the alarm
            // id is present only on a mismatch.
            builder.AddAttribute(1208, "class", "alert " + (report.IsBalanced ? "alert-success" : "alert-danger") + " small mb-2");
            builder.AddAttribute(1209, "id", report.IsBalanced ? "escrow-tc-reconciliation" : "escrow-tc-reconciliation-alarm");
            // The bold alarm label appears only for an unbalanced report.
            if (!report.IsBalanced)
            {
                builder.OpenElement(1210, "strong");
                builder.AddContent(1211, L("MISMATCH ALARM:", "CẢNH BÁO LỆCH SỔ:"));
                builder.CloseElement();
            }
            builder.AddContent(1212, L("Circulating", "Đang lưu hành"));
            builder.AddContent(1213, ": ");
            builder.OpenElement(1214, "strong");
            // Circulating and expected figures are formatted with N0 and the invariant culture.
            builder.AddContent(1215, report.ActualCirculatingUnits.ToString("N0", invariant));
            builder.CloseElement();
            // Markup holding a separator bar and whitespace; the browser collapses the line break
            // and spaces into one space.
            builder.AddMarkupContent(1216, " |\n                    ");
            // The label states how the expected figure is made up. The figures themselves come
            // from the report unchanged.
            builder.AddContent(1217, L("Expected (TopUps - Conversions - CashOuts - Fees)", "Kỳ vọng (Nạp - Đổi Xu - Rút - Phí)"));
            builder.AddContent(1218, ": ");
            builder.OpenElement(1219, "strong");
            builder.AddContent(1220, report.ExpectedCirculatingUnits.ToString("N0", invariant));
            builder.CloseElement();
            builder.AddMarkupContent(1221, " |\n                    ");
            builder.AddContent(1222, L("Variance", "Chênh lệch"));
            builder.AddContent(1223, ": ");
            builder.OpenElement(1224, "strong");
            // The variance is rendered as is, without number grouping.
            builder.AddContent(1225, report.VarianceUnits);
            builder.CloseElement();
            builder.AddMarkupContent(1226, "\n                    ");
            builder.OpenElement(1227, "span");
            builder.AddAttribute(1228, "class", "ms-2 text-muted");
            builder.AddContent(1229, "(");
            // The check time is the report's pre-formatted string.
            builder.AddContent(1230, report.CheckedAtSydney);
            builder.AddContent(1231, ")");
            builder.CloseElement();
            builder.CloseElement();
        }

        // Top-up form row: login, units and reference, then the issue button.
        builder.OpenElement(1232, "div");
        builder.AddAttribute(1233, "class", "row g-2 align-items-end mb-3");
        builder.OpenElement(1234, "div");
        builder.AddAttribute(1235, "class", "col-md-3");
        builder.OpenElement(1236, "label");
        builder.AddAttribute(1237, "class", "form-label small");
        builder.AddAttribute(1238, "for", "tc-topup-login");
        builder.AddContent(1239, L("Account login", "Tài khoản"));
        builder.CloseElement();
        builder.OpenElement(1241, "input");
        builder.AddAttribute(1242, "class", "form-control form-control-sm");
        builder.AddAttribute(1243, "id", "tc-topup-login");
        builder.AddAttribute(1244, "type", "text");
        builder.AddAttribute(1245, "value", BindConverter.FormatValue(_tcTopUpLogin));
        builder.AddAttribute(1246, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _tcTopUpLogin = value, _tcTopUpLogin));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(1248, "div");
        builder.AddAttribute(1249, "class", "col-md-2");
        builder.OpenElement(1250, "label");
        builder.AddAttribute(1251, "class", "form-label small");
        builder.AddAttribute(1252, "for", "tc-topup-units");
        builder.AddContent(1253, L("Credit units", "Số tín dụng"));
        builder.CloseElement();
        builder.OpenElement(1255, "input");
        builder.AddAttribute(1256, "class", "form-control form-control-sm");
        builder.AddAttribute(1257, "id", "tc-topup-units");
        builder.AddAttribute(1258, "type", "number");
        // Units are bound as a long; the browser minimum is 1 and the starting value is 10.
        builder.AddAttribute(1259, "min", "1");
        builder.AddAttribute(1260, "value", BindConverter.FormatValue(_tcTopUpUnits, invariant));
        builder.AddAttribute(1261, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => _tcTopUpUnits = value, _tcTopUpUnits, invariant));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(1263, "div");
        builder.AddAttribute(1264, "class", "col-md-3");
        builder.OpenElement(1265, "label");
        builder.AddAttribute(1266, "class", "form-label small");
        builder.AddAttribute(1267, "for", "tc-topup-ref");
        builder.AddContent(1268, L("Reference", "Mã tham chiếu"));
        builder.CloseElement();
        builder.OpenElement(1270, "input");
        builder.AddAttribute(1271, "class", "form-control form-control-sm");
        builder.AddAttribute(1272, "id", "tc-topup-ref");
        builder.AddAttribute(1273, "type", "text");
        builder.AddAttribute(1274, "value", BindConverter.FormatValue(_tcTopUpRef));
        builder.AddAttribute(1275, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _tcTopUpRef = value, _tcTopUpRef));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(1277, "div");
        builder.AddAttribute(1278, "class", "col-md-4");
        builder.OpenElement(1279, "button");
        builder.AddAttribute(1280, "type", "button");
        builder.AddAttribute(1281, "class", "btn btn-sm btn-outline-success");
        builder.AddAttribute(1282, "id", "tc-topup-btn");
        // The handler reads the three fields at click time, each already updated by its own change
        // binder.
        builder.AddAttribute(1283, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IssueTradeCreditTopUpAsync));
        builder.AddAttribute(1284, "title", Resources.PageHelpHintEdit);
        builder.AddContent(1285, L("Issue Fixed-Rate Top-Up", "Nạp Tín dụng (cố định)"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The list holds at most the 100 newest cash-out requests.
        if (_tcCashOuts.Count == 0)
        {
            // Shown when no cash-out requests were loaded.
            builder.OpenElement(1286, "p");
            builder.AddAttribute(1287, "class", "text-muted mb-0");
            builder.AddAttribute(1288, "id", "escrow-tc-no-cashouts");
            builder.AddContent(1289, L("No Trade Credit cash-out requests yet.", "Chưa có yêu cầu rút Tín dụng nào."));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(1290, "div");
            builder.AddAttribute(1291, "class", "table-responsive");
            builder.OpenElement(1292, "table");
            builder.AddAttribute(1293, "class", "table table-sm mb-0");
            builder.AddAttribute(1294, "id", "escrow-tc-cashouts-table");
            builder.OpenElement(1295, "thead");
            builder.OpenElement(1296, "tr");
            // Fixed markup header, the same in both languages.
            builder.AddMarkupContent(1297, "<th>ID</th>");
            builder.OpenElement(1298, "th");
            builder.AddContent(1299, L("Seller Bank", "Ngân hàng người bán"));
            builder.CloseElement();
            builder.OpenElement(1301, "th");
            builder.AddAttribute(1302, "class", "text-end");
            builder.AddContent(1303, L("Gross / Fee", "Yêu cầu / Phí"));
            builder.CloseElement();
            builder.OpenElement(1305, "th");
            builder.AddAttribute(1306, "class", "text-end");
            builder.AddContent(1307, L("Net VND", "Thực trả VNĐ"));
            builder.CloseElement();
            builder.OpenElement(1309, "th");
            builder.AddContent(1310, L("Status", "Trạng thái"));
            builder.CloseElement();
            builder.OpenElement(1312, "th");
            builder.AddContent(1313, L("Action", "Thao tác"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(1315, "tbody");
            // One row per loaded request, newest first.
            foreach (var request in _tcCashOuts)
            {
                builder.OpenElement(1316, "tr");
                builder.OpenElement(1317, "td");
                builder.OpenElement(1318, "code");
                builder.AddContent(1319, request.RequestId);
                builder.CloseElement();
                builder.OpenElement(1320, "div");
                builder.AddAttribute(1321, "class", "small text-muted");
                builder.AddContent(1322, request.CreatedAtSydney);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(1324, "td");
                builder.AddAttribute(1325, "class", "small");
                // The account and bank fields come straight from the request.
                builder.AddContent(1326, request.AccountLogin);
                builder.AddContent(1327, ": ");
                builder.AddContent(1328, request.BankName);
                builder.AddContent(1329, " (");
                builder.AddContent(1330, request.BankBin);
                builder.AddContent(1331, ") ");
                builder.OpenElement(1332, "code");
                builder.AddContent(1333, request.BankAccountNumber);
                builder.CloseElement();
                builder.AddMarkupContent(1334, " — ");
                builder.AddContent(1335, request.BankAccountName);
                builder.CloseElement();
                builder.OpenElement(1337, "td");
                builder.AddAttribute(1338, "class", "text-end");
                // Gross and fee are shown in credit units as raw numbers; only the net VND amount
                // is formatted.
                builder.AddContent(1339, request.GrossUnits);
                builder.AddContent(1340, " / ");
                builder.AddContent(1341, request.FeeUnits);
                builder.CloseElement();
                builder.OpenElement(1343, "td");
                builder.AddAttribute(1344, "class", "text-end fw-semibold");
                // Net VND is formatted with N0 and the invariant culture.
                builder.AddContent(1345, request.NetVnd.ToString("N0", invariant));
                builder.AddContent(1346, " VND");
                builder.CloseElement();
                builder.OpenElement(1348, "td");
                builder.OpenElement(1349, "span");
                // The badge is green only for "Paid"; any other status is amber.
                builder.AddAttribute(1350, "class", "badge " + (request.Status == "Paid" ? "bg-success" : "bg-warning text-dark"));
                builder.AddContent(1351, request.Status);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(1353, "td");
                // Only "Queued" requests get the Mark Paid button.
                if (request.Status == "Queued")
                {
                    builder.OpenElement(1354, "button");
                    builder.AddAttribute(1355, "type", "button");
                    builder.AddAttribute(1356, "class", "btn btn-sm py-0 px-1 btn-success");
                    // The lambda captures this pass's request, so each button marks its own row.
                    builder.AddAttribute(1357, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MarkTradeCreditCashOutPaidAsync(request.RequestId)));
                    builder.AddAttribute(1358, "title", Resources.PageHelpHintEdit);
                    builder.AddContent(1359, L("Mark Paid", "Đã chi"));
                    builder.CloseElement();
                }
                // Closes the action cell and the row.
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        // Closes the trade-credit card body and section, the last open elements, so the open and
        // close calls balance when the method returns.
        builder.CloseElement();
        builder.CloseElement();
    }
}
