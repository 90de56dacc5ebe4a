/*
 * Backs an admin page that edits the reset options plug-in's stored configuration and shows its
 * rankings, log and delegated characters. LoadAsync reads the stored settings and makes two JSON
 * copies. The form edits the first, through _configuration, the _tiers rows and the _relifeItems
 * line. A ResetEngine built on the second feeds the ranking, log and delegated views. SaveAsync
 * runs Validate, which clamps the form's values in place and rebuilds each tier's items from its
 * text line, then writes through the plug-in operations' two-step confirmation and reloads.
 * GiveVipAsync adds a time-limited VIP attribute grant to an offline account while it holds a
 * login reservation on that account.
 */
using System.Text.Json;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.ResetOptions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components.Toast;

#nullable enable
namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// The administration panel's page for the reset options plug-in (tiers, VIP, relife and the
/// delegated reset), plus its ranking and log.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
public partial class ResetsRelife
{
    /// <summary>The most log lines and delegated characters shown.</summary>
    internal const int LogShown = 200;

    /// <summary>
    /// Messages from the last Validate run. The list is cleared on each load and save, and any
    /// entry stops SaveAsync before it writes anything.
    /// </summary>
    private readonly List<string> _errors = new();
    /// <summary>
    /// Rows in display order. After a load, each row's Tier is the same object listed in
    /// _configuration.Tiers. Validate rebuilds that list in row order, which decides which tier is
    /// "first" when two overlap.
    /// </summary>
    private readonly List<TierRow> _tiers = new();

    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider
    {
        get; set;
    } = default!;

    [Inject]
    private IDataSource<GameConfiguration> GameConfigurationSource
    {
        get; set;
    } = default!;

    [Inject]
    private ILoginServer LoginServer
    {
        get; set;
    } = default!;

    [Inject]
    private PluginWriteOperations PluginOperations
    {
        get; set;
    } = default!;

    [Inject]
    private IToastService ToastService
    {
        get; set;
    } = default!;

    [Inject]
    private ILogger<ResetsRelife> Logger
    {
        get; set;
    } = default!;

    /// <summary>
    /// The form's model. It is set to null when the plug-in isn't installed, and SaveAsync then
    /// returns at once.
    /// </summary>
    private ResetOptionsConfiguration? _configuration;
    /// <summary>
    /// Built from its own copy of the configuration, so unsaved form edits never reach the
    /// rankings, log or delegated views. Each load replaces it.
    /// </summary>
    private ResetEngine? _engine;

    /// <summary>
    /// The relife items as an editable line; Validate parses it back into Relife.Items on save.
    /// </summary>
    private string _relifeItems = string.Empty;
    private string _logFilter = string.Empty;
    /// <summary>
    /// Parsed as a ResetSource name by Log(); an empty or unknown value gives no source filter.
    /// </summary>
    private string _logSource = string.Empty;
    private string _vipAccount = string.Empty;
    private int _vipValue = 1;
    private int _vipDays = 30;
    /// <summary>
    /// Result text for the VIP form; GiveVipAsync reports here rather than through a toast.
    /// </summary>
    private string? _vipMessage;
    private bool _isLoading = true;
    private bool _isActive;
    /// <summary>
    /// Set by both SaveAsync and GiveVipAsync while they run, and cleared in their finally blocks.
    /// </summary>
    private bool _isSaving;

    /// <summary>
    /// Evaluated on each call, so it follows the UI culture current at that moment.
    /// </summary>
    private static bool IsVietnamese =>
        System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi";

    /// <summary>One tier, plus its items as a line.</summary>
    private sealed class TierRow
    {
        public TierRow(ResetTier tier, string itemsText)
        {
            Tier = tier;
            ItemsText = itemsText;
        }

        /// <summary>The tier; its items are built from the line when saving.</summary>
        public ResetTier Tier
        {
            get;
        }

        /// <summary>The items as 'group:number:level:count;…'.</summary>
        public string ItemsText
        {
            // Settable because the form edits it. The tier's Items are replaced only when Validate
            // parses this line.
            get; set;
        }
    }

    /// <summary>
    /// Parses 'group:number:level:count;…' into items (a missing level is 0, a missing count is 1);
    /// an empty line is no items.
    /// </summary>
    internal static bool TryParseItems(string? text, out List<ResetItemCost> items)
    {
        // Example: "14:13; 12:15:7:3" yields two items: group 14, number 13, level 0, count 1; and
        // group 12, number 15, level 7, count 3.
        items = new List<ResetItemCost>();
        // Null or blank text gives no parts and returns true with an empty list. Empty pieces
        // between semicolons are skipped.
        foreach (string part in (text ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            string[] fields = part.Split(':', StringSplitOptions.TrimEntries);
            // A part needs two to four integer fields. On failure the method returns false, and
            // items keeps the entries added before the bad part.
            if (fields.Length is < 2 or > 4
                || !fields.All(field => int.TryParse(field, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out _)))
            {
                return false;
            }

            // Cannot throw here, because every field already passed the same TryParse with
            // invariant culture.
            int[] values = fields.Select(field => int.Parse(field, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            var entry = new ResetItemCost
            {
                Group = (short)values[0],
                Number = (short)values[1],
                MinimumLevel = (byte)(values.Length > 2 ? values[2] : 0),
                Count = values.Length > 3 ? values[3] : 1
            };

            // Ranges are checked on the parsed ints: group 0–15, number 0–511, level 0–15, count
            // 1–100. For example "16:0" or "1:2:0:0" is rejected.
            if (values[0] is < 0 or > 15
                || values[1] is < 0 or > 511
                || (values.Length > 2 && values[2] is < 0 or > 15)
                || entry.Count is < 1 or > 100)
            {
                return false;
            }

            items.Add(entry);
        }

        return true;
    }

    /// <summary>The items as the editable line.</summary>
    internal static string ItemsText(IEnumerable<ResetItemCost> items) =>
        string.Join("; ", items.Select(i => string.Create(System.Globalization.CultureInfo.InvariantCulture, $"{i.Group}:{i.Number}:{i.MinimumLevel}:{i.Count}")));

    /// <summary>
    /// Checks and fixes the configuration built from the form (tier lines, counts and the ranges);
    /// returns the errors.
    /// </summary>
    internal static List<string> Validate(ResetOptionsConfiguration configuration, IReadOnlyList<(ResetTier Tier, string Items)> tiers, string relifeItems)
    {
        // Errors are collected rather than thrown, so one call reports every bad row.
        var errors = new List<string>();
        var rebuilt = new List<ResetTier>();

        for (int i = 0; i < tiers.Count; i++)
        {
            (ResetTier tier, string items) = tiers[i];
            int row = i + 1;
            // A parse failure adds an error, but the tier still receives whatever items were
            // parsed before the failure.
            if (!TryParseItems(items, out List<ResetItemCost> parsedItems))
            {
                errors.Add(T($"Tier {row}: the items aren't written as group:number:level:count.", $"Mức {row}: vật phẩm phải viết dạng nhóm:số:cấp:số lượng."));
            }

            // Checked before clamping. A negative "to" means no upper bound, so only a
            // non-negative "to" below "from" is an error.
            if (tier.ToResets >= 0 && tier.ToResets < tier.FromResets)
            {
                errors.Add(T($"Tier {row}: \"to\" is lower than \"from\".", $"Mức {row}: \"đến\" nhỏ hơn \"từ\"."));
            }

            tier.FromResets = Math.Max(0, tier.FromResets);
            // Any negative "to" becomes -1, the open-ended marker that AddTier and the overlap
            // check rely on.
            tier.ToResets = Math.Max(-1, tier.ToResets);
            tier.RequiredLevel = Math.Clamp(tier.RequiredLevel, 1, 2000);
            tier.LevelAfterReset = Math.Clamp(tier.LevelAfterReset, 1, 2000);
            tier.Zen = Math.Max(0, tier.Zen);
            tier.Coins = Math.Clamp(tier.Coins, 0, 1000000);
            tier.Points = Math.Clamp(tier.Points, 0, 100000);
            tier.DailyLimit = Math.Clamp(tier.DailyLimit, 0, 1000);
            tier.Items = parsedItems;
            rebuilt.Add(tier);
        }

        // Pairwise test, with an open end treated as int.MaxValue. Example: tiers 0–49 and 40–open
        // give xTo 49 and yTo MaxValue; 0 ≤ MaxValue and 40 ≤ 49, so they overlap.
        for (int a = 0; a < rebuilt.Count; a++)
        {
            for (int b = a + 1; b < rebuilt.Count; b++)
            {
                ResetTier x = rebuilt[a], y = rebuilt[b];
                int xTo = x.ToResets < 0 ? int.MaxValue : x.ToResets;
                int yTo = y.ToResets < 0 ? int.MaxValue : y.ToResets;
                if (x.FromResets <= yTo && y.FromResets <= xTo)
                {
                    errors.Add(T($"Tiers {a + 1} and {b + 1} overlap: the first one counts.", $"Mức {a + 1} và {b + 1} trùng nhau: mức đầu được dùng."));
                }
            }
        }

        if (!TryParseItems(relifeItems, out List<ResetItemCost> relifeParsed))
        {
            errors.Add(T("Relife: the items aren't written as group:number:level:count.", "Relife: vật phẩm phải viết dạng nhóm:số:cấp:số lượng."));
        }

        // The configuration is changed in place even when errors are returned, so clamped values
        // and rebuilt items show up in the form.
        configuration.Tiers = rebuilt;
        configuration.Relife.Items = relifeParsed;
        configuration.MaximumResets = Math.Max(0, configuration.MaximumResets);
        configuration.DayStartHour = Math.Clamp(configuration.DayStartHour, 0, 23);
        configuration.RankingSize = Math.Clamp(configuration.RankingSize, 5, 500);
        configuration.LogKept = Math.Clamp(configuration.LogKept, 10, 100000);
        configuration.Vip.MinimumVipLevel = Math.Clamp(configuration.Vip.MinimumVipLevel, 1, 100);
        configuration.Vip.ZenDiscountPercent = Math.Clamp(configuration.Vip.ZenDiscountPercent, 0, 100);
        configuration.Vip.CoinsDiscountPercent = Math.Clamp(configuration.Vip.CoinsDiscountPercent, 0, 100);
        configuration.Vip.LevelReduction = Math.Clamp(configuration.Vip.LevelReduction, 0, 1000);
        configuration.Vip.ExtraDailyResets = Math.Clamp(configuration.Vip.ExtraDailyResets, 0, 1000);
        configuration.Vip.ExtraPointsPercent = Math.Clamp(configuration.Vip.ExtraPointsPercent, 0, 1000);
        configuration.Relife.ResetsNeeded = Math.Clamp(configuration.Relife.ResetsNeeded, 1, 100000);
        configuration.Relife.RequiredLevel = Math.Clamp(configuration.Relife.RequiredLevel, 1, 2000);
        configuration.Relife.LevelAfterRelife = Math.Clamp(configuration.Relife.LevelAfterRelife, 1, 2000);
        configuration.Relife.KeepResetsPercent = Math.Clamp(configuration.Relife.KeepResetsPercent, 0, 100);
        configuration.Relife.Zen = Math.Max(0, configuration.Relife.Zen);
        configuration.Relife.Coins = Math.Clamp(configuration.Relife.Coins, 0, 1000000);
        configuration.Relife.PointsPerRelife = Math.Clamp(configuration.Relife.PointsPerRelife, 0, 1000000);
        configuration.Relife.MaximumRelifes = Math.Max(0, configuration.Relife.MaximumRelifes);
        configuration.Relife.DailyLimit = Math.Clamp(configuration.Relife.DailyLimit, 0, 100);
        configuration.Delegated.ExtraZen = Math.Max(0, configuration.Delegated.ExtraZen);
        configuration.Delegated.ExtraCoins = Math.Clamp(configuration.Delegated.ExtraCoins, 0, 1000000);
        configuration.Delegated.DailyLimit = Math.Clamp(configuration.Delegated.DailyLimit, 0, 1000);
        configuration.Delegated.CheckSeconds = Math.Clamp(configuration.Delegated.CheckSeconds, 5, 3600);
        configuration.Website.ClearStatsZen = Math.Max(0, configuration.Website.ClearStatsZen);
        configuration.Website.ClearStatsCoins = Math.Clamp(configuration.Website.ClearStatsCoins, 0, 1000000);
        // A blank time zone falls back to this id, which the engine's clock uses to convert times.
        if (string.IsNullOrWhiteSpace(configuration.TimeZone))
        {
            configuration.TimeZone = "Australia/Sydney";
        }

        // Distinct drops repeated messages, such as one raised by several identical rows.
        return errors.Distinct().ToList();
    }

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // Loads before the base call. ConfigureAwait(true) keeps continuations on the component's
        // synchronization context, where its state is changed.
        await LoadAsync().ConfigureAwait(true);
        await base.OnInitializedAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Picks the Vietnamese text when the current UI language is "vi", otherwise the English.
    /// </summary>
    private static string T(string english, string vietnamese) => IsVietnamese ? vietnamese : english;

    /// <summary>
    /// Any mode other than Total or Add shows as Keep.
    /// </summary>
    private static string ModeCaption(ResetPointsMode mode) => mode switch
    {
        ResetPointsMode.Total => T("Total", "Tổng"),
        ResetPointsMode.Add => T("Add", "Cộng thêm"),
        _ => T("Keep", "Giữ nguyên")
    };

    /// <summary>
    /// Any source other than Game or Website shows as Delegated; "Website" is the same in both
    /// languages.
    /// </summary>
    private static string SourceCaption(ResetSource source) => source switch
    {
        ResetSource.Game => T("Game", "Trong game"),
        ResetSource.Website => "Website",
        _ => T("Delegated", "Ủy thác")
    };

    /// <summary>
    /// Empty until the engine exists; otherwise the engine clock's key for the current UTC time.
    /// </summary>
    private string MonthKey() => _engine?.Clock.MonthKey(DateTime.UtcNow) ?? string.Empty;

    /// <summary>
    /// The top 20 for the current month, or an empty list before the engine exists.
    /// </summary>
    private IReadOnlyList<ResetRankingEntry> Monthly() =>
        _engine is { } e ? e.MonthlyRanking(e.Clock.MonthKey(DateTime.UtcNow), 20) : Array.Empty<ResetRankingEntry>();

    private IReadOnlyList<ResetRankingEntry> Relifes() => _engine?.RelifeRanking(20) ?? Array.Empty<ResetRankingEntry>();

    /// <summary>
    /// Enum.TryParse fails on the empty string, so no source is chosen and null is passed. At most
    /// LogShown entries are asked for.
    /// </summary>
    private IReadOnlyList<ResetLogEntry> Log() =>
        _engine?.Log(LogShown, _logFilter, Enum.TryParse<ResetSource>(_logSource, out ResetSource source) ? source : null) ?? Array.Empty<ResetLogEntry>();

    /// <summary>The characters whose delegated reset is switched on, with their line.</summary>
    private List<(string Name, string Login, string Waiting)> Delegated()
    {
        // Without an engine, for example when the plug-in isn't installed, the list is empty.
        if (_engine is not { } engine)
        {
            return new List<(string Name, string Login, string Waiting)>();
        }

        // The store's lock is held while its character map is read. ToList builds the snapshot
        // inside the lock, so nothing is enumerated after it is released.
        lock (engine.Store.Lock)
        {
            return engine.Store.Data.Characters.Values.Where(r => r.Delegated)
                .OrderBy(r => r.Name, StringComparer.Ordinal)
                .Select(r => (r.Name, r.Login, r.DelegatedBlocked)).Take(LogShown).ToList();
        }
    }

    /// <summary>A time in the reset options' time zone.</summary>
    private string Sydney(DateTime utc) => _engine is null ? string.Empty
        : TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), _engine.Clock.TimeZone)
            .ToString("ddd d MMM yyyy HH:mm", System.Globalization.CultureInfo.CurrentUICulture);

    /// <summary>
    /// Starts the new tier after the last one. If the last tier is open-ended, it is first closed
    /// to a 50-reset span. Example: last 100–open gives from 101, last "to" = max(100, 150) − 1 =
    /// 149, and the new tier runs from 150, open.
    /// </summary>
    private void AddTier()
    {
        ResetTier? last = _tiers.LastOrDefault()?.Tier;
        // A closed last tier 100–149 gives from 150 and is left unchanged.
        int from = last is null ? 0 : (last.ToResets >= 0 ? last.ToResets + 1 : last.FromResets + 1);
        if (last is not null && last.ToResets < 0)
        {
            last.ToResets = Math.Max(last.FromResets, from + 49) - 1;
            from = last.ToResets + 1;
        }

        // The new tier is always open-ended. It copies required level, zen and points from the
        // last tier, or uses 400, 0 and 500 when none exists. Its item line starts empty.
        _tiers.Add(new TierRow(new ResetTier
        {
            FromResets = from,
            ToResets = -1,
            RequiredLevel = last?.RequiredLevel ?? 400,
            Zen = last?.Zen ?? 0,
            Points = last?.Points ?? 500
        }, string.Empty));
    }

    /// <summary>
    /// Resets the form from stored settings and rebuilds the engine; SaveAsync calls it again after
    /// a successful save.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        _errors.Clear();
        try
        {
            (bool isInstalled, bool isActive, ResetOptionsConfiguration? configuration) = await PlugInSettings
                .ReadStoredAsync<ResetOptionsConfiguration>(PersistenceContextProvider, typeof(ResetOptionsPlugIn), default).ConfigureAwait(true);
            // When the plug-in isn't installed only _configuration is cleared; the tiers, relife
            // line and engine keep their earlier values.
            if (!isInstalled)
            {
                _configuration = null;
                return;
            }

            _isActive = isActive;
            // A stored but empty configuration is replaced by a default one.
            ResetOptionsConfiguration copy = Copy(configuration ?? new ResetOptionsConfiguration());
            _configuration = copy;
            _tiers.Clear();
            _tiers.AddRange(copy.Tiers.Select(t => new TierRow(t, ItemsText(t.Items))));
            _relifeItems = ItemsText(copy.Relife.Items);

            // A second, separate copy for the engine, so later form edits don't change the data it
            // reads. Its store is opened from the configured FileName.
            ResetOptionsConfiguration engineCopy = Copy(copy);
            _engine = new ResetEngine(engineCopy, ResetStore.Open(engineCopy.FileName));
        }
        catch (Exception exception)
        {
            // On failure the previous form and engine are kept, and the error is logged and shown
            // in a toast.
            Logger.LogError(exception, "Error loading the reset options.");
            ToastService.ShowError(string.Format(RENVOLOR.Web.AdminPanel.Properties.Resources.UnexpectedErrorOccurred, exception.Message));
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// A JSON round trip gives an independent object graph; members that JsonSerializer doesn't
    /// serialize take their defaults in the copy.
    /// </summary>
    private static ResetOptionsConfiguration Copy(ResetOptionsConfiguration configuration) =>
        JsonSerializer.Deserialize<ResetOptionsConfiguration>(JsonSerializer.Serialize(configuration)) ?? new ResetOptionsConfiguration();

    /// <summary>Saves the configuration to the plug-in's custom configuration.</summary>
    private async Task SaveAsync()
    {
        // Nothing to save when the plug-in isn't installed.
        if (_configuration is null)
        {
            return;
        }

        _errors.Clear();
        // Validate clamps _configuration and the tier objects in place, so the form shows the
        // corrected values even when saving stops on errors.
        _errors.AddRange(Validate(_configuration, _tiers.Select(r => (r.Tier, r.ItemsText)).ToList(), _relifeItems));
        if (_errors.Count > 0)
        {
            return;
        }

        _isSaving = true;
        try
        {
            // The configuration is serialized through PlugInConfiguration into the custom
            // configuration string, or "{}" when that comes back null.
            var plugInConfiguration = new PlugInConfiguration();
            plugInConfiguration.SetConfiguration(_configuration);
            string customConfiguration = plugInConfiguration.CustomConfiguration ?? "{}";

            Guid id = typeof(ResetOptionsPlugIn).GUID;
            // The first call, with apply false, returns a node that may hold a confirmationToken.
            // Only when a token comes back is a second call made with apply true and that token;
            // otherwise nothing is applied.
            string? token = (await PluginOperations.ReplaceFromPanelAsync(id, _configuration, customConfiguration, apply: false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true))["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(id, _configuration, customConfiguration, true, token, cancellationToken: default).ConfigureAwait(true);
            }

            (bool _, bool active, _) = await PlugInSettings
                .ReadStoredAsync<ResetOptionsConfiguration>(PersistenceContextProvider, typeof(ResetOptionsPlugIn), default).ConfigureAwait(true);
            // The stored active flag is read again after the replace, and the same two-step call
            // runs only when it differs from the form's switch.
            if (active != _isActive)
            {
                string? activeToken = (await PluginOperations.SetActiveAsync(id, _isActive, apply: false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true))["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await PluginOperations.SetActiveAsync(id, _isActive, true, activeToken, cancellationToken: default).ConfigureAwait(true);
                }
            }

            Logger.LogInformation("Saved the reset options, active: {Active}.", _isActive);
            ToastService.ShowSuccess(T("The reset options were saved.", "Đã lưu cài đặt reset."));
            // Reloading rebuilds the form and a fresh engine from what was actually stored.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException exception)
        {
            // Operation errors show their own message as a toast; unexpected ones are logged too.
            ToastService.ShowError(exception.Message);
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error saving the reset options.");
            ToastService.ShowError(string.Format(RENVOLOR.Web.AdminPanel.Properties.Resources.UnexpectedErrorOccurred, exception.Message));
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>Gives VIP to an offline account for a number of days.</summary>
    private async Task GiveVipAsync()
    {
        // Days are clamped to 1–3650 and the VIP value to 1–100 before anything is checked.
        string login = _vipAccount.Trim();
        int days = Math.Clamp(_vipDays, 1, 3650);
        int value = Math.Clamp(_vipValue, 1, 100);
        if (login.Length == 0)
        {
            _vipMessage = T("Enter the account name.", "Hãy nhập tên tài khoản.");
            return;
        }

        _isSaving = true;
        // A random reservation id; the same id must be passed to release the reservation in the
        // finally block.
        int reservation = System.Security.Cryptography.RandomNumberGenerator.GetInt32(256, int.MaxValue);
        bool reserved = false;
        try
        {
            // The attribute is looked up by the IsVip stat's id in the game configuration returned
            // for Guid.Empty.
            GameConfiguration configuration = await GameConfigurationSource.GetOwnerAsync(Guid.Empty).ConfigureAwait(true);
            AttributeDefinition? attribute = configuration.Attributes.FirstOrDefault(a => a.Id == Stats.IsVip.Id);
            if (attribute is null)
            {
                _vipMessage = T("The game configuration has no \"Is VIP\" attribute.", "Cấu hình game không có thuộc tính \"Is VIP\".");
                return;
            }

            // Reserving fails when the account is in the game, so the grant is written only while
            // the account is reserved.
            reserved = await LoginServer.TryReserveAccountAsync(login, reservation).ConfigureAwait(true);
            if (!reserved)
            {
                _vipMessage = T("The account is in the game: try again when it's offline.", "Tài khoản đang trong game: hãy thử lại khi tài khoản offline.");
                return;
            }

            using IPlayerContext context = PersistenceContextProvider.CreateNewPlayerContext(configuration);
            // The lookup uses the trimmed login name.
            Account? account = await context.GetAccountByLoginNameAsync(login).ConfigureAwait(true);
            if (account is null)
            {
                _vipMessage = T("There is no such account.", "Không có tài khoản này.");
                return;
            }

            // The grant is created in the player context and added to the account's grants, so
            // SaveChangesAsync stores it with the account.
            var grant = context.CreateNew<AccountAttributeGrant>();
            grant.Attribute = attribute;
            grant.Value = value;
            // Expiry is counted from the current UTC time. Example: 30 days from now, shown
            // converted to the engine's time zone.
            grant.ValidUntil = DateTime.UtcNow.AddDays(days);
            account.AttributeGrants.Add(grant);
            await context.SaveChangesAsync().ConfigureAwait(true);

            Logger.LogInformation("Resets: gave VIP {Value} for {Days} days to {Login}.", value, days, login);
            _vipMessage = T(
                $"{account.LoginName} is VIP {value} until {Sydney(grant.ValidUntil.Value)} (Sydney time).",
                $"{account.LoginName} là VIP {value} đến {Sydney(grant.ValidUntil.Value)} (giờ Sydney).");
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error giving VIP.");
            _vipMessage = string.Format(RENVOLOR.Web.AdminPanel.Properties.Resources.UnexpectedErrorOccurred, exception.Message);
        }
        finally
        {
            // Released only if this call reserved it. Because this is a finally block, the release
            // also runs after the early returns that follow a successful reservation.
            if (reserved)
            {
                await LoginServer.ReleaseAccountReservationAsync(login, reservation).ConfigureAwait(true);
            }

            _isSaving = false;
        }
    }
}
