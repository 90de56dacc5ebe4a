/*
 * Admin page for the daily lucky number plugin: it loads the stored plugin configuration and
 * active flag, lets the administrator edit the range, draw time, pick limit, Zen cost and prizes,
 * and writes them back through the shared plugin operations. LoadAsync fills the page state from
 * persistence and the round store. SaveAsync clamps the limits, then replaces the configuration
 * and sets the active flag, each through a confirm-by-token exchange. DrawNowAsync draws today's
 * round on demand and pays the winners. BuildRenderTree and its three helpers build the form and
 * the list of recent rounds by hand, and every change is kept in memory until Save.
 */
using System.Globalization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.LuckyNumber;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Administration panel page for managing the Daily Lucky Number plugin configuration.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/lucky-number")]
public class LuckyNumber : ComponentBase
{
    /// <summary>
    /// Working copy edited by the form; LoadAsync replaces it with a detached copy of the stored
    /// configuration, so edits reach storage only through SaveAsync.
    /// </summary>
    private LuckyNumberConfiguration _configuration = new();
    /// <summary>
    /// Up to the 14 most recent rounds read by LoadAsync, newest first.
    /// </summary>
    private List<LuckyNumberRound> _rounds = new();
    /// <summary>
    /// Starts true so the first render shows only the loading text until OnInitializedAsync has
    /// finished LoadAsync.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// True while SaveAsync runs; it disables both action buttons so a save or draw cannot start
    /// during a save.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Active flag, read and written separately from the custom configuration: ReadStoredAsync
    /// returns it on its own and SaveAsync writes it through SetActiveAsync. The switch changes
    /// only this field until Save.
    /// </summary>
    private bool _isActive;

    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;

    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = default!;

    [Inject] private IToastService ToastService { get; set; } = default!;
    [Inject] private ILogger<LuckyNumber> Logger { get; set; } = default!;

    /// <summary>
    /// Picks the Vietnamese text when the current UI culture's two-letter language is "vi" and the
    /// English text for every other culture.
    /// </summary>
    private static string L(string english, string vietnamese) =>
        System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi"
            ? vietnamese
            : english;

    protected override async Task OnInitializedAsync()
    {
        await LoadAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Recomputed on every render from the current, possibly unsaved configuration, so the shown
    /// odds follow the range fields as they are edited. Each call opens the store named by FileName
    /// and builds a new engine, passing true as the third argument.
    /// </summary>
    private double ExactOddsPercent()
    {
        var engine = new LuckyNumberEngine(_configuration, LuckyNumberStore.Open(_configuration.FileName), true);
        return engine.ComputeOddsPercent().ExactPercent;
    }

    /// <summary>
    /// Same as ExactOddsPercent, but returns the last-digit share of the engine's odds. It feeds
    /// the suffix of the last-digit switch.
    /// </summary>
    private double LastDigitOddsPercent()
    {
        var engine = new LuckyNumberEngine(_configuration, LuckyNumberStore.Open(_configuration.FileName), true);
        return engine.ComputeOddsPercent().LastDigitPercent;
    }

    /// <summary>
    /// Called on first load, after a save and after a draw. On failure it logs, shows a toast and
    /// keeps the previous state. The finally block clears _isLoading in every case.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            var pluginType = typeof(LuckyNumberPlugIn);
            var (_, isActive, stored) = await PlugInSettings.ReadStoredAsync<LuckyNumberConfiguration>(
                PersistenceContextProvider,
                pluginType
            ).ConfigureAwait(true);
            _isActive = isActive;
            // A plugin with no stored configuration yet starts from a default
            // LuckyNumberConfiguration.
            var current = stored ?? new LuckyNumberConfiguration();
            // A serialize and deserialize round trip gives a new instance. Form edits therefore
            // never change the object returned from persistence. A null result falls back to
            // defaults.
            _configuration = JsonSerializer.Deserialize<LuckyNumberConfiguration>(
                    JsonSerializer.Serialize(current)
                )
                ?? new LuckyNumberConfiguration();

            // The store is opened from the loaded configuration's FileName, so the rounds shown
            // match the file in the stored settings.
            var store = LuckyNumberStore.Open(_configuration.FileName);
            // Sorts DateKey with ordinal string comparison, descending, and keeps 14 rows.
            _rounds = store.Read(d => d.Rounds
                .OrderByDescending(r => r.DateKey, StringComparer.Ordinal)
                .Take(14)
                .ToList());
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error loading Daily Lucky Number configuration.");
            ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Saves the settings and then the active flag, shows a success toast and reloads so the page
    /// shows what was stored. An AdminOperationException shows its message without logging. Any
    /// other exception is logged and shown with the generic resource text.
    /// </summary>
    private async Task SaveAsync()
    {
        // The limits are clamped before the save so the stored range is never empty. MinNumber is
        // capped at 9998, so MinNumber + 1 is at most 9999 and the bounds given to Math.Clamp on
        // the next line are always in order. Example: Min 50 and Max 20 become Min 50 and Max 51.
        // Min 12000 becomes 9998 and forces Max to 9999.
        _configuration.MinNumber = Math.Clamp(_configuration.MinNumber, 0, 9998);
        _configuration.MaxNumber = Math.Clamp(_configuration.MaxNumber, _configuration.MinNumber + 1, 9999);
        // Picks per account are kept between 1 and 20, so 0 becomes 1 and 35 becomes 20.
        _configuration.MaxPicksPerAccountPerDay = Math.Clamp(_configuration.MaxPicksPerAccountPerDay, 1, 20);
        _isSaving = true;
        try
        {
            // The configuration is serialized through a PlugInConfiguration so the JSON passed
            // along uses the same format the plugin settings store. A null result is sent as "{}".
            var settings = new PlugInConfiguration();
            settings.SetConfiguration(_configuration);
            var json = settings.CustomConfiguration ?? "{}";
            // The plugin is addressed by the GUID of the LuckyNumberPlugIn type for both the
            // replace call and the toggle call.
            var pluginId = typeof(LuckyNumberPlugIn).GUID;
            // The first call is made with false. If its response carries a confirmationToken, the
            // same replacement is sent again with true and that token. Without a token, the first
            // call is the only one.
            var confirmation = await PluginOperations.ReplaceFromPanelAsync(pluginId, _configuration, json, false).ConfigureAwait(true);
            var token = confirmation["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(pluginId, _configuration, json, true, token).ConfigureAwait(true);
            }
            // Toggle on/off via the shared plugin operations (OFF by default).
            var toggle = await PluginOperations.SetActiveAsync(pluginId, _isActive, false).ConfigureAwait(true);
            // The toggle uses the same two-step exchange as the replacement above, with its own
            // token.
            var toggleToken = toggle["confirmationToken"]?.GetValue<string>();
            if (toggleToken is not null)
            {
                await PluginOperations.SetActiveAsync(pluginId, _isActive, true, toggleToken).ConfigureAwait(true);
            }
            ToastService.ShowSuccess(L("Saved Daily Lucky Number settings.", "Đã lưu cài đặt Con số may mắn."));
            // Reloading brings back the stored configuration and active flag, including the values
            // clamped above.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException ex)
        {
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving Daily Lucky Number settings.");
            ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// Used only by DrawNowAsync to reach the running game servers so winners can be paid and
    /// announced.
    /// </summary>
    [Inject]
    private RENVOLOR.Interfaces.IServerProvider ServerProvider { get; set; } = default!;

    /// <summary>
    /// Source of the game configuration passed to the payout in DrawNowAsync.
    /// </summary>
    [Inject]
    private RENVOLOR.Persistence.IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> ConfigurationSource { get; set; } = default!;

    /// <summary>
    /// Builds an engine from the form's current configuration and active flag, draws at the current
    /// UTC time, then pays and announces the result. A null outcome means no draw took place. The
    /// reload after the try block runs whether the draw succeeded or failed, so the rounds table
    /// always shows the store's state.
    /// </summary>
    private async Task DrawNowAsync()
    {
        try
        {
            var engine = new LuckyNumberEngine(_configuration, LuckyNumberStore.Open(_configuration.FileName), _isActive);
            var outcome = engine.DrawNow(DateTime.UtcNow);
            if (outcome is null)
            {
                ToastService.ShowInfo(L("Today's round is already drawn or disabled.", "Kỳ hôm nay đã quay rồi hoặc đang tắt."));
            }
            else
            {
                // The payout is skipped when no configuration source is injected. The success
                // toast is still shown in that case.
                if (ConfigurationSource is not null)
                {
                    // The game configuration is fetched as the owner of Guid.Empty.
                    var conf = await ConfigurationSource.GetOwnerAsync(Guid.Empty).ConfigureAwait(true);
                    // Only servers that implement IGameServerContextProvider contribute a game
                    // context. With no server provider the list is empty and the payout gets no
                    // contexts.
                    var contexts = (ServerProvider?.Servers ?? [])
                        .OfType<RENVOLOR.GameLogic.IGameServerContextProvider>()
                        .Select(s => s.Context)
                        .Cast<RENVOLOR.GameLogic.IGameContext>()
                        .ToList();
                    await LuckyNumberPlugIn.PayAndAnnounceAsync(PersistenceContextProvider, conf, contexts, engine, outcome).ConfigureAwait(true);
                }

                // The "00" format pads the drawn number to two digits, so 7 shows as "07", while
                // 123 stays "123".
                ToastService.ShowSuccess(L(
                    $"Drew number {outcome.DrawnNumber:00} ({outcome.Winners.Count} winners)!",
                    $"Đã quay số {outcome.DrawnNumber:00} ({outcome.Winners.Count} người thắng)!"));
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error drawing Daily Lucky Number round.");
            ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, ex.Message));
        }
        await LoadAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Each element gets a fixed sequence number so Blazor can compare successive renders. The
    /// helpers below wrap their content in regions, which restart numbering at 0 inside them, so
    /// their inner numbers do not clash with the numbers used here. The page title, breadcrumb,
    /// heading and help always render, and the rest waits until _isLoading is false.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(0, "RENVOLOR: ");
            title.AddContent(1, L("Daily Lucky Number", "Con số may mắn"));
        }));
        builder.CloseComponent();

        builder.OpenComponent<Breadcrumb>(2);
        builder.AddComponentParameter(3, "IsFirstFromRoot", true);
        builder.AddComponentParameter(4, "Caption", L("Daily Lucky Number", "Con số may mắn"));
        builder.CloseComponent();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex align-items-center gap-2 mb-2");
        builder.OpenElement(7, "h1");
        builder.AddAttribute(8, "class", "mb-0");
        builder.AddContent(9, L("Daily Lucky Number", "Con số may mắn"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<PageHelp>(10);
        builder.AddComponentParameter(11, "Text", Resources.PageHelpTextLuckyNumber);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(help => help.AddContent(0, L(
            "Configure the daily lucky number draw: range, draw time (Sydney time), daily pick limit, coins and jewel prizes, and winning odds. Players pick in the game (L key) or on the website; winning coins arrive immediately and jewels wait until claimed in-game if bags are full.",
            "Cấu hình quay số may mắn hàng ngày: khoảng số, giờ quay (giờ Sydney), số lượt chọn mỗi ngày, phần thưởng xu/ngọc và tỷ lệ trúng. Người chơi chọn số trong game (phím L) hoặc trên website; xu được cộng ngay và ngọc chờ nhận trong game nếu túi đồ đầy."))));
        builder.CloseComponent();

        // Returns before the settings card and rounds table are built, so ExactOddsPercent and
        // LastDigitOddsPercent are not called while loading.
        if (_isLoading)
        {
            builder.OpenElement(13, "p");
            builder.AddContent(14, Resources.Loading);
            builder.CloseElement();
            return;
        }

        builder.OpenElement(15, "section");
        builder.AddAttribute(16, "class", "card mb-3");
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "card-body");
        builder.OpenElement(19, "h2");
        builder.AddAttribute(20, "class", "h5");
        builder.AddContent(21, L("Rules & Odds", "Luật chơi & Tỷ lệ trúng"));
        builder.CloseElement();

        RenderSwitch(builder, 22, "lucky-active", "form-check form-switch mb-2", _isActive, (bool value) => _isActive = value,
            L("Enable Daily Lucky Number", "Bật Con số may mắn"),
            L("Master toggle (OFF by default).", "Công tắc bật/tắt (mặc định TẮT)."));
        RenderSwitch(builder, 23, "lucky-web", "form-check form-switch mb-3", _configuration.AllowWebsite, (bool value) => _configuration.AllowWebsite = value,
            L("Allow picks on the website", "Cho phép chọn số trên website"));

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "row g-2 mb-3");

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "col-md-2");
        builder.OpenElement(28, "label");
        builder.AddAttribute(29, "class", "form-label");
        builder.AddAttribute(30, "title", L("Daily draw time in Sydney time (HH:mm).", "Giờ quay số mỗi ngày theo giờ Sydney (HH:mm)."));
        builder.AddContent(31, L("Draw time (Sydney)", "Giờ quay (Sydney)"));
        builder.CloseElement();
        builder.OpenElement(32, "input");
        builder.AddAttribute(33, "class", "form-control");
        builder.AddAttribute(34, "value", BindConverter.FormatValue(_configuration.DrawTime));
        // DrawTime is bound as raw text and saved as typed. SaveAsync clamps only the range and
        // the pick limit.
        builder.AddAttribute(35, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _configuration.DrawTime = value, _configuration.DrawTime));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        RenderNumberField(builder, 36, L("Min number", "Số nhỏ nhất"), _configuration.MinNumber, (int value) => _configuration.MinNumber = value, "0", "9998");
        RenderNumberField(builder, 37, L("Max number", "Số lớn nhất"), _configuration.MaxNumber, (int value) => _configuration.MaxNumber = value, "1", "9999");
        RenderNumberField(builder, 38, L("Picks / day", "Lượt / ngày"), _configuration.MaxPicksPerAccountPerDay, (int value) => _configuration.MaxPicksPerAccountPerDay = value, "1", "20");
        RenderNumberField(builder, 39, L("Zen cost", "Phí Zen"), _configuration.EntryCostZen, (int value) => _configuration.EntryCostZen = value, "0");

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "col-md-2");
        builder.OpenElement(42, "label");
        builder.AddAttribute(43, "class", "form-label");
        builder.AddContent(44, L("Exact odds", "Tỷ lệ đúng"));
        builder.CloseElement();
        builder.OpenElement(45, "input");
        builder.AddAttribute(46, "class", "form-control");
        builder.AddAttribute(47, "readonly");
        // Shows the value from the engine's exact odds calculation for the range currently in the
        // form, unsaved edits included.
        builder.AddAttribute(48, "value", $"{ExactOddsPercent()}%");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(49, "h3");
        builder.AddAttribute(50, "class", "h6");
        builder.AddContent(51, L("Exact Match Prize", "Giải Đặc biệt (trùng chính xác)"));
        builder.CloseElement();

        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "row g-2 mb-3");
        RenderNumberField(builder, 54, L("Coins", "Xu"), _configuration.ExactMatchCoins, (int value) => _configuration.ExactMatchCoins = value, "0");
        RenderCoinTypeField(builder, 55, _configuration.ExactMatchCoinType, (CashShopCoinType value) => _configuration.ExactMatchCoinType = value);
        RenderNumberField(builder, 56, L("Jewel group", "Nhóm ngọc"), _configuration.ExactMatchJewelGroup, (int value) => _configuration.ExactMatchJewelGroup = value, "0", "15");
        RenderNumberField(builder, 57, L("Jewel number", "Mã ngọc"), _configuration.ExactMatchJewelNumber, (int value) => _configuration.ExactMatchJewelNumber = value, "0", "511");
        RenderNumberField(builder, 58, L("Jewel count", "Số lượng ngọc"), _configuration.ExactMatchJewelCount, (int value) => _configuration.ExactMatchJewelCount = value, "0", "50");
        builder.CloseElement();

        RenderSwitch(builder, 59, "lucky-lastdigit", "form-check form-switch mb-2", _configuration.EnableLastDigitPrize, (bool value) => _configuration.EnableLastDigitPrize = value,
            L("Enable last-digit consolation prize", "Bật giải khuyến khích (trùng số cuối)"),
            null,
            $" ({LastDigitOddsPercent()}%)");

        // The last-digit prize fields render only while that prize is enabled. Their values stay
        // in the configuration when hidden and are saved with it.
        if (_configuration.EnableLastDigitPrize)
        {
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "row g-2 mb-3");
            RenderNumberField(builder, 62, L("Coins", "Xu"), _configuration.LastDigitCoins, (int value) => _configuration.LastDigitCoins = value, "0");
            RenderCoinTypeField(builder, 63, _configuration.LastDigitCoinType, (CashShopCoinType value) => _configuration.LastDigitCoinType = value);
            RenderNumberField(builder, 64, L("Jewel group", "Nhóm ngọc"), _configuration.LastDigitJewelGroup, (int value) => _configuration.LastDigitJewelGroup = value, "0", "15");
            RenderNumberField(builder, 65, L("Jewel number", "Mã ngọc"), _configuration.LastDigitJewelNumber, (int value) => _configuration.LastDigitJewelNumber = value, "0", "511");
            RenderNumberField(builder, 66, L("Jewel count", "Số lượng ngọc"), _configuration.LastDigitJewelCount, (int value) => _configuration.LastDigitJewelCount = value, "0", "50");
            builder.CloseElement();
        }

        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "d-flex gap-2");
        builder.OpenElement(69, "button");
        builder.AddAttribute(70, "class", "btn btn-primary");
        builder.AddAttribute(71, "disabled", _isSaving);
        builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddAttribute(73, "title", Resources.PageHelpHintSave);
        builder.AddContent(74, L("Save settings", "Lưu cài đặt"));
        builder.CloseElement();
        builder.OpenElement(75, "button");
        builder.AddAttribute(76, "class", "btn btn-outline-warning");
        // Drawing is blocked while the form's active switch is off, even if that change is not yet
        // saved, and while a save is running.
        builder.AddAttribute(77, "disabled", !_isActive || _isSaving);
        builder.AddAttribute(78, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DrawNowAsync));
        builder.AddAttribute(79, "title", Resources.PageHelpHintDisable);
        builder.AddContent(80, L("Draw now", "Quay số ngay"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(81, "section");
        builder.AddAttribute(82, "class", "card");
        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "card-body");
        builder.OpenElement(85, "h2");
        builder.AddAttribute(86, "class", "h5");
        builder.AddContent(87, L("Recent Rounds & Winners", "Các kỳ quay & Người trúng giải gần đây"));
        builder.CloseElement();

        // The store held no rounds when the page last loaded, or loading failed before _rounds was
        // filled.
        if (_rounds.Count == 0)
        {
            builder.OpenElement(88, "p");
            builder.AddAttribute(89, "class", "text-muted mb-0");
            builder.AddContent(90, L("No rounds recorded yet.", "Chưa có dữ liệu kỳ quay."));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "class", "table-responsive");
            builder.OpenElement(93, "table");
            builder.AddAttribute(94, "class", "table table-sm");
            builder.OpenElement(95, "thead");
            builder.OpenElement(96, "tr");
            builder.OpenElement(97, "th");
            builder.AddContent(98, L("Round Date (Sydney)", "Ngày quay (Sydney)"));
            builder.CloseElement();
            builder.OpenElement(99, "th");
            builder.AddContent(100, L("Picks", "Lượt chọn"));
            builder.CloseElement();
            builder.OpenElement(101, "th");
            builder.AddContent(102, L("Winning Number", "Số trúng"));
            builder.CloseElement();
            builder.OpenElement(103, "th");
            builder.AddContent(104, L("Winners", "Người thắng"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(105, "tbody");
            foreach (var round in _rounds)
            {
                builder.OpenElement(106, "tr");
                builder.OpenElement(107, "td");
                builder.AddContent(108, round.DateKey);
                builder.CloseElement();
                builder.OpenElement(109, "td");
                builder.AddContent(110, round.Picks.Count);
                builder.CloseElement();
                builder.OpenElement(111, "td");
                // A round without a drawn number is shown as pending. Otherwise the number is
                // padded to two digits.
                builder.AddContent(112, round.DrawnNumber.HasValue
                    ? round.DrawnNumber.Value.ToString("00")
                    : L("Pending", "Chờ quay"));
                builder.CloseElement();
                builder.OpenElement(113, "td");
                // Each winner is listed as name, picked number padded to two digits, and tier, for
                // example "Name (#07, Tier)". An em dash stands for no winners.
                builder.AddContent(114, round.Winners.Count == 0
                    ? "—"
                    : string.Join(", ", round.Winners.Select(w => $"{w.CharacterName} (#{w.Number:00}, {w.Tier})")));
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a Bootstrap switch bound to a bool through the given setter. The id links the label
    /// to the checkbox. The title is added only when given, and the suffix is appended after the
    /// label, which is how the last-digit odds appear. The caller's sequence opens a region, so the
    /// numbers inside start at 0.
    /// </summary>
    private void RenderSwitch(RenderTreeBuilder builder, int sequence, string id, string containerClass, bool value, Action<bool> setValue, string label, string? title = null, string? suffix = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", containerClass);
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "class", "form-check-input");
        builder.AddAttribute(4, "type", "checkbox");
        builder.AddAttribute(5, "id", id);
        builder.AddAttribute(6, "checked", BindConverter.FormatValue(value));
        // CreateBinder turns the checkbox change into a bool and calls setValue.
        // SetUpdatesAttributeName tells the renderer that "checked" is the attribute the binding
        // keeps in sync.
        builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(8, "label");
        builder.AddAttribute(9, "class", "form-check-label");
        builder.AddAttribute(10, "for", id);
        if (title is not null)
        {
            builder.AddAttribute(11, "title", title);
        }
        builder.AddContent(12, label);
        if (suffix is not null)
        {
            builder.AddContent(13, suffix);
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a labelled number input bound to an int. The min and max attributes are only browser
    /// hints, and the bound value is not limited by them. The max attribute is left out when max is
    /// null.
    /// </summary>
    private void RenderNumberField(RenderTreeBuilder builder, int sequence, string label, int value, Action<int> setValue, string min, string? max = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-2");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "class", "form-control");
        builder.AddAttribute(7, "type", "number");
        builder.AddAttribute(8, "min", min);
        if (max is not null)
        {
            builder.AddAttribute(9, "max", max);
        }
        // Invariant culture is used for both formatting and parsing, so the text in the input is
        // read and written the same way whatever the UI culture is.
        builder.AddAttribute(10, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a select listing the CashShopCoinType values, bound to the given setter by the
    /// enum's text form.
    /// </summary>
    private void RenderCoinTypeField(RenderTreeBuilder builder, int sequence, CashShopCoinType value, Action<CashShopCoinType> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-3");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddContent(4, L("Coin type", "Loại xu"));
        builder.CloseElement();
        builder.OpenElement(5, "select");
        builder.AddAttribute(6, "class", "form-select");
        builder.AddAttribute(7, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        builder.SetUpdatesAttributeName("value");
        // Enum.GetValues returns one entry per declared name, so names sharing a value would
        // repeat. Distinct keeps one option per value.
        foreach (var coinType in Enum.GetValues<CashShopCoinType>().Distinct())
        {
            builder.OpenElement(9, "option");
            // The option's value and its text both come from the enum value's string form, which
            // is what the binder parses back on change.
            builder.AddAttribute(10, "value", coinType);
            builder.AddContent(11, coinType);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
