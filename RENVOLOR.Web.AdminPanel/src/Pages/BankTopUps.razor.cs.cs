/*
 * Backs the admin page where a cash-shop operator works through bank-transfer top-ups and, if also
 * an administrator, edits the bank-transfer settings. On initialization it checks the
 * administrator policy, reads the stored plug-in configuration and active flag into _config and
 * _active, builds a sample QR preview and loads the top-up list. BuildRenderTree draws everything
 * by hand: it shows the settings card only to administrators and always shows the filtered list.
 * Bound inputs change _config in place, and those edits reach storage only through SaveAsync.
 * SaveAsync validates, then replaces the stored configuration and, if it changed, the active flag,
 * each by a preview call followed by a confirming call. The row buttons run ConfirmAsync or
 * RejectAsync through the admin operation executor; both are guarded by the shared _busy flag and
 * both reload the list when done.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.Web.AdminPanel.Pages;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.News;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using QRCoder;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Admin > Bank top-ups (<c>/bank-topups</c>). The settings (the bank accounts, the reception bank,
/// the coin rate and the minimum) and the top-ups waiting, confirmed or rejected.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.CashShop")]
[Route("/bank-topups")]
public class BankTopUps : ComponentBase
{
    /// <summary>Where this plugin's stored configuration is read.</summary>
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;

    /// <summary>The game configuration that names the coin.</summary>
    [Inject] private IDataSource<GameConfiguration> GameConfigurationSource { get; set; } = default!;

    /// <summary>The admin write operation that saves this plugin's configuration.</summary>
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = default!;

    /// <summary>The admin write pipeline.</summary>
    [Inject] private AdminOperationExecutor Executor { get; set; } = default!;

    /// <summary>Authorizes the administrator-only bank-account settings.</summary>
    [Inject] private AdminPolicyGuard PolicyGuard { get; set; } = default!;

    /// <summary>Shows operation feedback.</summary>
    [Inject] private IToastService ToastService { get; set; } = default!;

    /// <summary>The log.</summary>
    [Inject] private ILogger<BankTopUps> Logger { get; set; } = default!;

    /// <summary>
    /// Null until OnInitializedAsync has run, and the render and every handler check it before use.
    /// Inputs write straight into this object, so it holds unsaved edits until SaveAsync stores
    /// them.
    /// </summary>
    private BankTopUpConfiguration? _config;
    /// <summary>
    /// The plug-in's on/off flag, kept apart from _config because it is stored and changed
    /// separately. SaveAsync compares it with the stored flag and calls SetActiveAsync only when
    /// they differ.
    /// </summary>
    private bool _active;
    /// <summary>
    /// True while SaveAsync writes. It disables the Save button, so a second click cannot start an
    /// overlapping save.
    /// </summary>
    private bool _saving;
    /// <summary>
    /// Messages from the last SaveAsync attempt. Each attempt clears them at its start, and they
    /// are shown under the settings inputs.
    /// </summary>
    private readonly List<string> _errors = [];

    /// <summary>
    /// The whole list from the last Reload. Filtering and search are applied at render time in
    /// Shown, so changing them needs no reload.
    /// </summary>
    private List<BankTopUpPending> _topUps = [];
    /// <summary>
    /// Starts true so that a render before OnInitializedAsync finishes shows only the header and a
    /// spinner.
    /// </summary>
    private bool _loading = true;
    /// <summary>
    /// Shared by every row's Received and Reject buttons: while one confirm or reject runs, all of
    /// them are disabled.
    /// </summary>
    private bool _busy;
    /// <summary>
    /// Set once on initialization and used only to decide whether the settings card renders.
    /// SaveAsync checks the policy again on its own.
    /// </summary>
    private bool _isAdministrator;
    /// <summary>
    /// Must equal one of the filter option values or "all". The option values are also the strings
    /// StateOf returns. The default shows waiting top-ups.
    /// </summary>
    private string _filter = "pending";
    /// <summary>
    /// Filled from the search box. Shown trims it and matches it against each top-up's login and
    /// code.
    /// </summary>
    private string _search = string.Empty;

    /// <summary>The bank whose QR code the top-up page would show.</summary>
    private int _previewIndex;

    /// <summary>The SVG markup of the selected bank's sample QR code.</summary>
    private string? _previewSvg;
    /// <summary>
    /// Text under the preview QR code: bank name, account number, holder and the sample transfer
    /// message.
    /// </summary>
    private string _previewCaption = string.Empty;

    /// <summary>The What-this-page-does note.</summary>
    private static string HelpText => L("Add your bank account(s), the coin rate and the minimum, switch it on and save. Players then pick an amount on the top-up page and get a VietQR code with a transfer code. When the money arrives, press Received: the coins are added once (a second click or Casso/SePay reporting the same transfer adds nothing). Reject closes a top-up without coins. Times are Sydney time.", "Thêm tài khoản ngân hàng, tỉ giá coin và mức tối thiểu, bật lên rồi lưu. Người chơi chọn số tiền ở trang nạp và nhận mã VietQR kèm mã chuyển khoản. Khi tiền về, bấm Đã nhận: coin được cộng một lần (bấm lần nữa hay Casso/SePay báo cùng khoản chuyển cũng không cộng thêm). Từ chối đóng lệnh nạp mà không cộng coin. Giờ theo giờ Sydney.");

    /// <summary>The top-up operations.</summary>
    private BankTopUpService Service => new(
        new CashShopCoinService(this.PersistenceContextProvider, this.GameConfigurationSource),
        NullLogger<BankTopUpService>.Instance,
        null);

    /// <summary>
    /// The VietQR code a player in Vietnam scans to transfer to the account shown (the core
    /// converts VND to USD from the current price, so the image has no amount).
    /// </summary>
    public static string VietQrPayload(string bin, string account, string holder, long amount, string message)
        => VietQr.BuildPayload(bin, account, holder, amount, message);

    /// <inheritdoc/>
    protected override async Task OnInitializedAsync()
    {
        // Checked first so the first full render already knows whether to draw the settings card.
        // ConfigureAwait(true) keeps each continuation on the component's synchronization context,
        // which Blazor needs before component state is touched.
        this._isAdministrator = await this.PolicyGuard.IsAuthorizedAsync("RENVOLOR.Administrator").ConfigureAwait(true);
        (var exists, var enabled, this._config) = await PlugInSettings.ReadStoredAsync<BankTopUpConfiguration>(
            this.PersistenceContextProvider,
            typeof(BankTopUpPlugIn),
            CancellationToken.None).ConfigureAwait(true);
        // With no stored configuration, start from the defaults so the settings card can still
        // render and save.
        this._config ??= new BankTopUpConfiguration();

        // An installation set up before the list of accounts kept a single account.
        this._config.MigrateLegacyAccounts();
        // The stored active flag comes back as the second tuple element, separate from the
        // options.
        this._active = enabled;
        // Builds the preview from the first account, since _previewIndex starts at 0. It runs
        // after the migration so migrated accounts are included.
        this.UpdatePreview();

        // Reload fills the list synchronously. Clearing _loading afterwards lets the next render
        // show the page body instead of the spinner.
        this.Reload();
        this._loading = false;
    }

    /// <inheritdoc/>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per position in the code and reused on every render and loop
        // pass, which lets Blazor diff the tree. Any added element needs its own new constant,
        // never a computed one.
        builder.OpenComponent<PageTitle>(0);
        // L returns the Vietnamese text when the current UI culture's two-letter language is "vi"
        // (for example vi-VN), and the English text for any other culture.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, L("Bank top-ups", "Nạp qua ngân hàng"))));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n");
        builder.OpenComponent<Breadcrumb>(4);
        builder.AddComponentParameter(5, "IsFirstFromRoot", true);
        builder.AddComponentParameter(6, "Caption", L("Bank top-ups", "Nạp qua ngân hàng"));
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\n\n");
        builder.OpenElement(8, "h1");
        builder.AddContent(9, L("Bank top-ups", "Nạp qua ngân hàng"));
        builder.CloseElement();
        builder.AddMarkupContent(10, "\n");
        builder.OpenComponent<PageHelp>(11);
        builder.AddComponentParameter(12, "Text", HelpText);
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\n");
        builder.OpenElement(14, "p");
        builder.AddAttribute(15, "class", "text-muted");
        builder.AddContent(16, L("Players transfer to your own bank account from a VietQR code with a transfer code; you see the transfer in your bank app and press Received, or Casso/SePay confirm it for you.", "Người chơi chuyển khoản vào tài khoản ngân hàng của bạn bằng mã VietQR kèm mã chuyển khoản; bạn thấy tiền về trong app ngân hàng rồi bấm Đã nhận, hoặc Casso/SePay tự xác nhận."));
        builder.CloseElement();

        // While loading, only the title, breadcrumb, heading and help are drawn, followed by a
        // spinner. The return skips both the settings and the list.
        if (this._loading)
        {
            // The spinner is fixed markup, so AddMarkupContent inserts it as markup rather than
            // text.
            builder.AddMarkupContent(17, "<span class=\"spinner-border spinner-border-sm\"></span>");
            return;
        }

        // Administrators see the settings card; other users who pass the cash-shop policy see only
        // the list. The pattern match also gives a non-null config to pass on.
        if (this._isAdministrator && this._config is { } config)
        {
            this.BuildSettings(builder, config);
        }

        this.BuildTopUps(builder);
    }

    /// <summary>Renders the administrator's settings card.</summary>
    private void BuildSettings(RenderTreeBuilder builder, BankTopUpConfiguration config)
    {
        // The card has the active switch in its header. Below it, the accounts table and shared
        // settings sit on the left (col-lg-7) and the QR preview on the right (col-lg-5).
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "card mb-4");
        builder.AddAttribute(20, "id", "bank-settings");

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "card-header d-flex align-items-center gap-2");
        builder.OpenElement(23, "strong");
        builder.AddContent(24, L("Settings", "Cài đặt"));
        builder.CloseElement();
        builder.AddMarkupContent(25, "\n");
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "form-check form-switch ms-auto mb-0");
        builder.OpenElement(28, "input");
        builder.AddAttribute(29, "class", "form-check-input");
        builder.AddAttribute(30, "type", "checkbox");
        builder.AddAttribute(31, "id", "bank-active");
        // The switch edits _active only; nothing is stored until Save. SetUpdatesAttributeName
        // tells the renderer that the change event updates "checked", so diffing stays in step
        // with what the browser already shows.
        builder.AddAttribute(32, "checked", BindConverter.FormatValue(this._active));
        builder.AddAttribute(33, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => this._active = value, this._active));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(34, "\n");
        builder.OpenElement(35, "label");
        builder.AddAttribute(36, "class", "form-check-label");
        builder.AddAttribute(37, "for", "bank-active");
        builder.AddContent(38, L("Players can top up by bank transfer", "Cho người chơi nạp qua chuyển khoản"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(39, "\n");

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "card-body");
        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "row g-3");
        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "col-lg-7");

        builder.OpenElement(46, "table");
        builder.AddAttribute(47, "class", "table table-sm align-middle");
        builder.AddAttribute(48, "id", "bank-accounts");
        builder.OpenElement(49, "thead");
        builder.OpenElement(50, "tr");
        builder.OpenElement(51, "th");
        builder.AddContent(52, L("Bank", "Ngân hàng"));
        builder.CloseElement();
        builder.AddMarkupContent(53, "\n");
        builder.OpenElement(54, "th");
        builder.AddContent(55, L("Account number", "Số tài khoản"));
        builder.CloseElement();
        builder.AddMarkupContent(56, "\n");
        builder.OpenElement(57, "th");
        builder.AddContent(58, L("Holder (empty: default)", "Chủ tài khoản (trống: mặc định)"));
        builder.CloseElement();
        builder.AddMarkupContent(59, "\n");
        builder.OpenElement(60, "th");
        builder.AddContent(61, L("Shown", "Hiện"));
        builder.CloseElement();
        builder.AddMarkupContent(62, "\n<th></th>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(63, "\n");
        builder.OpenElement(64, "tbody");
        // Each row edits its account object in the list in place. The row buttons act by index, so
        // after a removal the indices of later rows shift on the next render.
        for (var i = 0; i < config.Accounts.Count; i++)
        {
            // Copied on each pass because the lambdas below capture it. Capturing the for variable
            // i would give every row's handlers its last value, Accounts.Count.
            var index = i;
            var account = config.Accounts[index];
            builder.OpenElement(65, "tr");
            builder.AddAttribute(66, "class", "bank-account");

            builder.OpenElement(67, "td");
            builder.OpenElement(68, "select");
            builder.AddAttribute(69, "class", "form-select form-select-sm bank-pick");
            // IsListed compares the bin with each known bank's bin, and any unlisted bin,
            // including an empty one, selects "other". For example, a saved bin missing from the
            // list shows "other" here, with the free six-digit input below holding that bin.
            builder.AddAttribute(70, "value", IsListed(account.Bin) ? account.Bin : "other");
            builder.AddAttribute(71, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, (ChangeEventArgs e) => this.PickBank(index, e.Value?.ToString())));
            // Each option's value is the bank's bin, so the selected value reaches PickBank
            // unchanged.
            foreach (var (bin, shortName, name) in VietnameseBanks.All)
            {
                builder.OpenElement(72, "option");
                builder.AddAttribute(73, "value", bin);
                builder.AddContent(74, name);
                builder.AddContent(75, " (");
                builder.AddContent(76, shortName);
                builder.AddContent(77, ")");
                builder.CloseElement();
            }

            builder.OpenElement(78, "option");
            builder.AddAttribute(79, "value", "other");
            builder.AddContent(80, L("Other (enter the 6-digit id)", "Khác (nhập mã 6 số)"));
            builder.CloseElement();
            builder.CloseElement();
            // The free input appears only for bins not in the list. That includes the empty bin
            // PickBank sets when "other" is picked.
            if (!IsListed(account.Bin))
            {
                builder.OpenElement(81, "input");
                builder.AddAttribute(82, "class", "form-control form-control-sm mt-1 bank-bin");
                // maxlength only limits typing in the browser. SaveAsync still trims the bin and
                // requires exactly six ASCII digits.
                builder.AddAttribute(83, "maxlength", "6");
                builder.AddAttribute(84, "placeholder", "970xxx");
                builder.AddAttribute(85, "value", BindConverter.FormatValue(account.Bin));
                // The typed bin is written as entered; it is trimmed and checked only when Save
                // runs.
                builder.AddAttribute(86, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => account.Bin = value, account.Bin));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(87, "\n");

            builder.OpenElement(88, "td");
            builder.OpenElement(89, "input");
            builder.AddAttribute(90, "class", "form-control form-control-sm bank-number");
            builder.AddAttribute(91, "maxlength", "30");
            builder.AddAttribute(92, "value", BindConverter.FormatValue(account.Number));
            builder.AddAttribute(93, "onchange", EventCallback.Factory.CreateBinder(
                this,
                (string value) =>
                {
                    // A changed number rebuilds the preview at once, using whichever account
                    // _previewIndex currently selects.
                    account.Number = value;
                    this.UpdatePreview();
                },
                account.Number));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(94, "\n");

            builder.OpenElement(95, "td");
            builder.OpenElement(96, "input");
            builder.AddAttribute(97, "class", "form-control form-control-sm bank-holder");
            builder.AddAttribute(98, "maxlength", "80");
            // An empty holder is accepted; the column header says the default applies then. The
            // preview takes the name through HolderOf.
            builder.AddAttribute(99, "value", BindConverter.FormatValue(account.Holder));
            builder.AddAttribute(100, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => account.Holder = value, account.Holder));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(101, "\n");

            builder.OpenElement(102, "td");
            builder.OpenElement(103, "input");
            builder.AddAttribute(104, "type", "checkbox");
            builder.AddAttribute(105, "class", "form-check-input bank-shown");
            // The Shown flag is stored on the account. SaveAsync refuses to switch the page on
            // while UsableAccounts returns none.
            builder.AddAttribute(106, "checked", BindConverter.FormatValue(account.Active));
            builder.AddAttribute(107, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => account.Active = value, account.Active));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(108, "\n");

            builder.OpenElement(109, "td");
            builder.AddAttribute(110, "class", "text-nowrap");
            builder.OpenElement(111, "button");
            builder.AddAttribute(112, "type", "button");
            builder.AddAttribute(113, "class", "btn btn-sm btn-outline-secondary");
            builder.AddAttribute(114, "title", L("Show this account's QR code on the right", "Xem mã QR của tài khoản này bên phải"));
            // Selects this row for the preview. UpdatePreview clamps the index, so a stale value
            // still lands on an existing row.
            builder.AddAttribute(115, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.Preview(index)));
            builder.AddContent(116, "QR");
            builder.CloseElement();
            builder.AddMarkupContent(117, "\n");
            builder.OpenElement(118, "button");
            builder.AddAttribute(119, "type", "button");
            builder.AddAttribute(120, "class", "btn btn-sm btn-outline-danger");
            builder.AddAttribute(121, "title", L("Remove this account", "Xoá tài khoản này"));
            // Removal changes only _config; it reaches storage on the next Save.
            builder.AddAttribute(122, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.RemoveAccount(index)));
            builder.AddMarkupContent(123, "×");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(124, "\n");

        builder.OpenElement(125, "button");
        builder.AddAttribute(126, "type", "button");
        builder.AddAttribute(127, "class", "btn btn-sm btn-outline-primary mb-3");
        builder.AddAttribute(128, "id", "bank-add");
        builder.AddAttribute(129, "title", L("Add a bank account players can transfer to", "Thêm tài khoản ngân hàng để người chơi chuyển khoản"));
        // AddAccount appends a row with the first listed bank and an empty number. SaveAsync drops
        // that row unless a number has been typed into it.
        builder.AddAttribute(130, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, this.AddAccount));
        builder.AddContent(131, "+ ");
        builder.AddContent(132, L("Add an account", "Thêm tài khoản"));
        builder.CloseElement();
        builder.AddMarkupContent(133, "\n");

        builder.OpenElement(134, "div");
        builder.AddAttribute(135, "class", "row g-2");

        builder.OpenElement(136, "div");
        builder.AddAttribute(137, "class", "col-md-6");
        builder.OpenElement(138, "label");
        builder.AddAttribute(139, "class", "form-label small");
        builder.AddAttribute(140, "for", "bank-holder-default");
        builder.AddContent(141, L("Default account holder (as the bank shows it)", "Chủ tài khoản mặc định (như ngân hàng hiển thị)"));
        builder.CloseElement();
        builder.AddMarkupContent(142, "\n");
        builder.OpenElement(143, "input");
        builder.AddAttribute(144, "class", "form-control form-control-sm");
        builder.AddAttribute(145, "id", "bank-holder-default");
        builder.AddAttribute(146, "maxlength", "80");
        // The holder name for accounts whose own holder is left empty, as the column header
        // describes.
        builder.AddAttribute(147, "value", BindConverter.FormatValue(config.AccountName));
        builder.AddAttribute(148, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => config.AccountName = value, config.AccountName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(149, "\n");

        builder.OpenElement(150, "div");
        builder.AddAttribute(151, "class", "col-md-3");
        builder.OpenElement(152, "label");
        builder.AddAttribute(153, "class", "form-label small");
        builder.AddAttribute(154, "for", "bank-rate");
        builder.AddContent(155, L("VND per coin", "VND cho 1 coin"));
        builder.CloseElement();
        builder.AddMarkupContent(156, "\n");
        builder.OpenElement(157, "input");
        builder.AddAttribute(158, "type", "number");
        builder.AddAttribute(159, "class", "form-control form-control-sm");
        builder.AddAttribute(160, "id", "bank-rate");
        builder.AddAttribute(161, "min", "1");
        // The invariant culture formats and parses this number, so a Vietnamese UI culture's
        // separators don't change what the number input reads.
        builder.AddAttribute(162, "value", BindConverter.FormatValue(config.VndPerCoin, CultureInfo.InvariantCulture));
        builder.AddAttribute(163, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => config.VndPerCoin = value, config.VndPerCoin, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(164, "\n");

        builder.OpenElement(165, "div");
        builder.AddAttribute(166, "class", "col-md-3");
        builder.OpenElement(167, "label");
        builder.AddAttribute(168, "class", "form-label small");
        builder.AddAttribute(169, "for", "bank-minimum");
        builder.AddContent(170, L("Minimum (VND)", "Tối thiểu (VND)"));
        builder.CloseElement();
        builder.AddMarkupContent(171, "\n");
        builder.OpenElement(172, "input");
        builder.AddAttribute(173, "type", "number");
        builder.AddAttribute(174, "class", "form-control form-control-sm");
        builder.AddAttribute(175, "id", "bank-minimum");
        // min and step only guide the browser input. SaveAsync enforces the 1,000 VND floor
        // itself.
        builder.AddAttribute(176, "min", "1000");
        builder.AddAttribute(177, "step", "1000");
        builder.AddAttribute(178, "value", BindConverter.FormatValue(config.MinimumVnd, CultureInfo.InvariantCulture));
        builder.AddAttribute(179, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => config.MinimumVnd = value, config.MinimumVnd, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(180, "\n");

        builder.OpenElement(181, "div");
        builder.AddAttribute(182, "class", "col-md-4");
        builder.OpenElement(183, "label");
        builder.AddAttribute(184, "class", "form-label small");
        builder.AddAttribute(185, "for", "bank-coin");
        builder.AddContent(186, L("Coins", "Loại coin"));
        builder.CloseElement();
        builder.AddMarkupContent(187, "\n");
        builder.OpenElement(188, "select");
        builder.AddAttribute(189, "class", "form-select form-select-sm");
        builder.AddAttribute(190, "id", "bank-coin");
        builder.AddAttribute(191, "value", BindConverter.FormatValue(config.CoinType));
        builder.AddAttribute(192, "onchange", EventCallback.Factory.CreateBinder(this, (CashShopCoinType value) => config.CoinType = value, config.CoinType));
        builder.SetUpdatesAttributeName("value");
        // Distinct drops repeated values where two enum names share one number, so each coin type
        // appears once. Option value and label both come from the enum value's text, which the
        // enum binder parses back on change.
        foreach (var coinType in Enum.GetValues<CashShopCoinType>().Distinct())
        {
            builder.OpenElement(193, "option");
            builder.AddAttribute(194, "value", (object)coinType);
            builder.AddContent(195, (object)coinType);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(196, "\n");

        builder.OpenElement(197, "div");
        builder.AddAttribute(198, "class", "col-md-4");
        builder.OpenElement(199, "label");
        builder.AddAttribute(200, "class", "form-label small");
        builder.AddAttribute(201, "for", "bank-prefix");
        builder.AddContent(202, L("Transfer word", "Tiền tố nội dung"));
        builder.CloseElement();
        builder.AddMarkupContent(203, "\n");
        builder.OpenElement(204, "input");
        builder.AddAttribute(205, "class", "form-control form-control-sm");
        builder.AddAttribute(206, "id", "bank-prefix");
        // SaveAsync accepts 2 to 10 ASCII letters or digits after trimming. The preview
        // upper-cases the word before appending the sample code.
        builder.AddAttribute(207, "maxlength", "10");
        builder.AddAttribute(208, "value", BindConverter.FormatValue(config.TransferPrefix));
        builder.AddAttribute(209, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => config.TransferPrefix = value, config.TransferPrefix));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(210, "\n");

        builder.OpenElement(211, "div");
        builder.AddAttribute(212, "class", "col-md-6");
        builder.OpenElement(213, "label");
        builder.AddAttribute(214, "class", "form-label small");
        builder.AddAttribute(215, "for", "bank-casso");
        builder.AddContent(216, L("Casso secure token (optional, confirms by itself)", "Casso secure token (không bắt buộc, tự xác nhận)"));
        builder.CloseElement();
        builder.AddMarkupContent(217, "\n");
        builder.OpenElement(218, "input");
        builder.AddAttribute(219, "type", "password");
        builder.AddAttribute(220, "class", "form-control form-control-sm");
        builder.AddAttribute(221, "id", "bank-casso");
        builder.AddAttribute(222, "autocomplete", "off");
        builder.AddAttribute(223, "value", BindConverter.FormatValue(config.CassoSecureToken));
        builder.AddAttribute(224, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => config.CassoSecureToken = value, config.CassoSecureToken));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(225, "\n");

        builder.OpenElement(226, "div");
        builder.AddAttribute(227, "class", "col-md-6");
        builder.OpenElement(228, "label");
        builder.AddAttribute(229, "class", "form-label small");
        builder.AddAttribute(230, "for", "bank-sepay");
        builder.AddContent(231, L("SePay API key (optional, confirms by itself)", "SePay API key (không bắt buộc, tự xác nhận)"));
        builder.CloseElement();
        builder.AddMarkupContent(232, "\n");
        builder.OpenElement(233, "input");
        builder.AddAttribute(234, "type", "password");
        builder.AddAttribute(235, "class", "form-control form-control-sm");
        builder.AddAttribute(236, "id", "bank-sepay");
        builder.AddAttribute(237, "autocomplete", "off");
        builder.AddAttribute(238, "value", BindConverter.FormatValue(config.SepayApiKey));
        builder.AddAttribute(239, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => config.SepayApiKey = value, config.SepayApiKey));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        // One line per problem found by the last save attempt. They stay until the next attempt
        // clears them.
        foreach (var error in this._errors)
        {
            builder.OpenElement(240, "div");
            builder.AddAttribute(241, "class", "text-danger small mt-2");
            builder.AddContent(242, error);
            builder.CloseElement();
        }

        builder.OpenElement(243, "button");
        builder.AddAttribute(244, "type", "button");
        builder.AddAttribute(245, "class", "btn btn-primary mt-3");
        builder.AddAttribute(246, "id", "bank-save");
        // Disabled while _saving so the multi-call save sequence cannot be started twice.
        builder.AddAttribute(247, "disabled", this._saving);
        builder.AddAttribute(248, "title", L("Save the bank top-up settings", "Lưu cài đặt nạp qua ngân hàng"));
        builder.AddAttribute(249, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, this.SaveAsync));
        builder.AddContent(250, L("Save", "Lưu"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(251, "\n");

        builder.OpenElement(252, "div");
        builder.AddAttribute(253, "class", "col-lg-5 text-center");
        builder.AddAttribute(254, "id", "bank-preview");
        // UpdatePreview leaves _previewSvg null whenever no account can produce a code, so the
        // hint in the else branch shows instead.
        if (this._previewSvg is not null)
        {
            builder.OpenElement(255, "div");
            builder.AddAttribute(256, "class", "small text-muted mb-1");
            builder.AddContent(257, L("What players scan (50,000 VND example):", "Người chơi quét mã này (ví dụ 50.000 đ):"));
            builder.CloseElement();
            builder.AddMarkupContent(258, "\n");
            builder.OpenElement(259, "div");
            builder.AddAttribute(260, "class", "d-inline-block border p-2 bg-white");
            builder.AddAttribute(261, "style", "max-width:260px");
            // Cast to MarkupString so the SVG from the QR library is inserted as markup instead of
            // escaped text.
            builder.AddContent(262, (MarkupString)this._previewSvg);
            builder.CloseElement();
            builder.AddMarkupContent(263, "\n");
            builder.OpenElement(264, "div");
            builder.AddAttribute(265, "class", "small mt-1");
            builder.AddContent(266, this._previewCaption);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(267, "div");
            builder.AddAttribute(268, "class", "text-muted small");
            builder.AddContent(269, L("Add an account with a bank and a number to see its QR code.", "Thêm tài khoản có ngân hàng và số tài khoản để xem mã QR."));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>Renders the filter bar and the list of top-ups.</summary>
    private void BuildTopUps(RenderTreeBuilder builder)
    {
        // The bar holds the status filter, the search box and a refresh button. The table lists
        // Shown(), and a note follows when nothing matches.
        builder.OpenElement(270, "div");
        builder.AddAttribute(271, "class", "d-flex flex-wrap gap-2 align-items-center mb-2");
        builder.OpenElement(272, "h2");
        builder.AddAttribute(273, "class", "h5 mb-0 me-2");
        builder.AddContent(274, L("Top-ups", "Lệnh nạp"));
        builder.CloseElement();
        builder.AddMarkupContent(275, "\n");

        builder.OpenElement(276, "select");
        builder.AddAttribute(277, "class", "form-select form-select-sm w-auto");
        builder.AddAttribute(278, "id", "bank-filter");
        builder.AddAttribute(279, "value", BindConverter.FormatValue(this._filter));
        // The filter is applied in Shown at render time, so choosing an option re-renders without
        // reloading.
        builder.AddAttribute(280, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => this._filter = value, this._filter));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(281, "option");
        builder.AddAttribute(282, "value", "pending");
        builder.AddContent(283, L("Waiting", "Đang chờ"));
        builder.CloseElement();
        builder.AddMarkupContent(284, "\n");
        builder.OpenElement(285, "option");
        builder.AddAttribute(286, "value", "credited");
        builder.AddContent(287, L("Credited", "Đã cộng"));
        builder.CloseElement();
        builder.AddMarkupContent(288, "\n");
        builder.OpenElement(289, "option");
        builder.AddAttribute(290, "value", "rejected");
        builder.AddContent(291, L("Rejected", "Đã từ chối"));
        builder.CloseElement();
        builder.AddMarkupContent(292, "\n");
        builder.OpenElement(293, "option");
        builder.AddAttribute(294, "value", "expired");
        builder.AddContent(295, L("Expired", "Hết hạn"));
        builder.CloseElement();
        builder.AddMarkupContent(296, "\n");
        builder.OpenElement(297, "option");
        builder.AddAttribute(298, "value", "all");
        builder.AddContent(299, L("All", "Tất cả"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(300, "\n");

        builder.OpenElement(301, "input");
        builder.AddAttribute(302, "class", "form-control form-control-sm w-auto");
        builder.AddAttribute(303, "id", "bank-search");
        builder.AddAttribute(304, "placeholder", L("Account or code", "Tài khoản hoặc mã"));
        builder.AddAttribute(305, "value", BindConverter.FormatValue(this._search));
        // Bound on input rather than change, so the list narrows with every keystroke.
        builder.AddAttribute(306, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => this._search = value, this._search));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(307, "\n");

        builder.OpenElement(308, "button");
        builder.AddAttribute(309, "type", "button");
        builder.AddAttribute(310, "class", "btn btn-sm btn-outline-secondary");
        builder.AddAttribute(311, "id", "bank-refresh");
        builder.AddAttribute(312, "title", L("Load the list again", "Tải lại danh sách"));
        // Reload replaces the list with a fresh one; the filter and search values are kept.
        builder.AddAttribute(313, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, this.Reload));
        builder.AddContent(314, L("Refresh", "Tải lại"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(315, "\n");

        builder.OpenElement(316, "div");
        builder.AddAttribute(317, "class", "table-responsive");
        builder.OpenElement(318, "table");
        builder.AddAttribute(319, "class", "table table-sm align-middle");
        builder.AddAttribute(320, "id", "bank-topups");
        builder.OpenElement(321, "thead");
        builder.OpenElement(322, "tr");
        builder.OpenElement(323, "th");
        builder.AddContent(324, L("Code", "Mã"));
        builder.CloseElement();
        builder.AddMarkupContent(325, "\n");
        builder.OpenElement(326, "th");
        builder.AddContent(327, L("Account", "Tài khoản"));
        builder.CloseElement();
        builder.AddMarkupContent(328, "\n");
        builder.OpenElement(329, "th");
        builder.AddAttribute(330, "class", "text-end");
        builder.AddContent(331, L("Amount", "Số tiền"));
        builder.CloseElement();
        builder.AddMarkupContent(332, "\n");
        builder.OpenElement(333, "th");
        builder.AddAttribute(334, "class", "text-end");
        builder.AddContent(335, L("Coins", "Coin"));
        builder.CloseElement();
        builder.AddMarkupContent(336, "\n");
        builder.OpenElement(337, "th");
        builder.AddContent(338, L("To", "Vào"));
        builder.CloseElement();
        builder.AddMarkupContent(339, "\n");
        builder.OpenElement(340, "th");
        builder.AddContent(341, L("Asked (Sydney)", "Lúc tạo (Sydney)"));
        builder.CloseElement();
        builder.AddMarkupContent(342, "\n");
        builder.OpenElement(343, "th");
        builder.AddContent(344, L("Status", "Trạng thái"));
        builder.CloseElement();
        builder.AddMarkupContent(345, "\n<th></th>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(346, "\n");

        builder.OpenElement(347, "tbody");
        // Shown is a lazy query. It is evaluated here and again for the empty check below, each
        // time against the current list, filter and search.
        foreach (var topUp in this.Shown())
        {
            // StateOf turns a Pending top-up that IsOpen rejects at the current UTC time into
            // "expired". Every other top-up reads as its status name in lower case, matching the
            // filter values and the StateLabel cases. The state is computed once per row so its
            // label and buttons agree.
            var state = this.StateOf(topUp);
            builder.OpenElement(348, "tr");
            builder.AddAttribute(349, "class", "bank-topup");
            builder.AddAttribute(350, "data-code", topUp.Code);

            builder.OpenElement(351, "td");
            builder.OpenElement(352, "code");
            builder.AddContent(353, topUp.Code);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(354, "\n");

            builder.OpenElement(355, "td");
            builder.AddContent(356, topUp.Login);
            builder.CloseElement();
            builder.AddMarkupContent(357, "\n");

            builder.OpenElement(358, "td");
            builder.AddAttribute(359, "class", "text-end");
            // N0 groups thousands with the current culture's separator, so 50000 shows as 50,000
            // under a comma-grouping culture.
            builder.AddContent(360, topUp.AmountVnd.ToString("N0"));
            builder.AddMarkupContent(361, " đ");
            builder.CloseElement();
            builder.AddMarkupContent(362, "\n");

            builder.OpenElement(363, "td");
            builder.AddAttribute(364, "class", "text-end");
            builder.AddContent(365, topUp.Coins.ToString("N0"));
            builder.CloseElement();
            builder.AddMarkupContent(366, "\n");

            builder.OpenElement(367, "td");
            builder.AddAttribute(368, "class", "small");
            // The bin and number come from the top-up itself, not from the current settings, so
            // later edits or removed accounts leave old rows as they were.
            builder.AddContent(369, VietnameseBanks.NameOf(topUp.Bin));
            builder.AddMarkupContent(370, " · ");
            builder.AddContent(371, topUp.Number);
            builder.CloseElement();
            builder.AddMarkupContent(372, "\n");

            builder.OpenElement(373, "td");
            builder.AddAttribute(374, "class", "small");
            // Sydney returns an empty string for a null time. Otherwise it converts the UTC time
            // to the zone NewsStore resolves and formats it as day/month hour:minute with the
            // invariant culture.
            builder.AddContent(375, Sydney(topUp.CreatedUtc));
            builder.CloseElement();
            builder.AddMarkupContent(376, "\n");

            builder.OpenElement(377, "td");
            builder.AddAttribute(378, "class", "small bank-status");
            // StateLabel maps any state other than pending, credited or rejected to Expired. The
            // actor and time follow only when DoneBy is non-empty.
            builder.AddContent(379, StateLabel(state));
            builder.AddContent(380, topUp.DoneBy.Length > 0 ? " · " + topUp.DoneBy + " " + Sydney(topUp.DoneUtc) : string.Empty);
            builder.CloseElement();
            builder.AddMarkupContent(381, "\n");

            builder.OpenElement(382, "td");
            builder.AddAttribute(383, "class", "text-nowrap");
            // Received is offered for waiting, lapsed and rejected top-ups, so money that arrives
            // after a reject or after expiry can still be credited. Credited rows get no buttons.
            if (state is "pending" or "expired" or "rejected")
            {
                builder.OpenElement(384, "button");
                builder.AddAttribute(385, "type", "button");
                builder.AddAttribute(386, "class", "btn btn-sm btn-success bank-received");
                builder.AddAttribute(387, "disabled", this._busy);
                builder.AddAttribute(388, "title", L("The money is in your account: add the coins (once)", "Tiền đã vào tài khoản: cộng coin (một lần)"));
                // The lambda captures this row's topUp, so the click acts on its Id even if the
                // list is reloaded before the click is handled.
                builder.AddAttribute(389, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.ConfirmAsync(topUp.Id)));
                builder.AddContent(390, L("Received", "Đã nhận"));
                builder.CloseElement();
            }

            // Reject is offered only while a top-up is waiting or lapsed, so a rejected or
            // credited one is never rejected again from here.
            if (state is "pending" or "expired")
            {
                builder.OpenElement(391, "button");
                builder.AddAttribute(392, "type", "button");
                builder.AddAttribute(393, "class", "btn btn-sm btn-outline-danger bank-reject");
                builder.AddAttribute(394, "disabled", this._busy);
                builder.AddAttribute(395, "title", L("No such transfer arrived: close it without coins", "Không có khoản chuyển này: đóng lại, không cộng coin"));
                builder.AddAttribute(396, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.RejectAsync(topUp.Id)));
                builder.AddContent(397, L("Reject", "Từ chối"));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Evaluates the query again, so the note appears exactly when the table body is empty
        // under the current filter and search.
        if (!this.Shown().Any())
        {
            builder.OpenElement(398, "p");
            builder.AddAttribute(399, "class", "text-muted");
            builder.AddAttribute(400, "id", "bank-empty");
            builder.AddContent(401, L("Nothing here.", "Không có gì."));
            builder.CloseElement();
        }
    }

    /// <summary>The text for the current culture.</summary>
    private static string L(string en, string vi) => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
        .Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <summary>Whether the bank is one of the major ones in the list.</summary>
    private static bool IsListed(string bin) => VietnameseBanks.All.Any(b => b.Bin == bin);

    /// <summary>When a time last changed, in Sydney.</summary>
    private static string Sydney(DateTime? utc)
        => utc is DateTime value
            ? RenvolorStateStore.ToTimeZone(value, NewsStore.ResolveSydneyZone()).ToString("dd/MM HH:mm", CultureInfo.InvariantCulture)
            : string.Empty;

    /// <summary>The label of a top-up state.</summary>
    private static string StateLabel(string state) => state switch
    {
        "pending" => L("Waiting", "Đang chờ"),
        "credited" => L("Credited", "Đã cộng"),
        "rejected" => L("Rejected", "Đã từ chối"),
        _ => L("Expired", "Hết hạn"),
    };

    /// <summary>The state of a top-up that may lapse: waiting but overdue reads as lapsed.</summary>
    private string StateOf(BankTopUpPending topUp)
        => topUp.Status != BankTopUpPendingStatus.Pending || topUp.IsOpen(DateTime.UtcNow)
            ? topUp.Status.ToString().ToLowerInvariant()
            : "expired";

    /// <summary>The top-ups shown.</summary>
    private IEnumerable<BankTopUpPending> Shown()
    {
        // Search is trimmed, so a box holding only spaces matches every row. A row passes when the
        // filter is "all" or its StateOf equals the filter, and when its login or code contains
        // the search text, ignoring case. At most 300 rows are kept, in the order Reload returned
        // them.
        var search = this._search.Trim();
        return this._topUps
            .Where(t => this._filter == "all" || this.StateOf(t) == this._filter)
            .Where(t => search.Length == 0
                || t.Login.Contains(search, StringComparison.OrdinalIgnoreCase)
                || t.Code.Contains(search, StringComparison.OrdinalIgnoreCase))
            .Take(300);
    }

    /// <summary>
    /// Service builds a new BankTopUpService around a new CashShopCoinService on each access.
    /// Reload stores whatever Pending.All() returns, and the status filter then narrows that list.
    /// </summary>
    private void Reload() => this._topUps = this.Service.Pending.All();

    /// <summary>Adds a bank account.</summary>
    private void AddAccount()
    {
        // The new account starts on the first listed bank, so the select shows it without the free
        // input. The preview then moves to the new last row, which shows the hint until a number
        // is typed. With no configuration, the Add does nothing and the preview index becomes 0.
        this._config?.Accounts.Add(new BankTopUpAccount { Bin = VietnameseBanks.All[0].Bin });
        this.Preview((this._config?.Accounts.Count ?? 1) - 1);
    }

    /// <summary>Deletes a bank account.</summary>
    private void RemoveAccount(int index)
    {
        // The bounds check guards against a click rendered before an earlier removal shrank the
        // list.
        if (this._config is not null && index < this._config.Accounts.Count)
        {
            this._config.Accounts.RemoveAt(index);
            // The preview returns to the first account. With none left, UpdatePreview clears it.
            this.Preview(0);
        }
    }

    /// <summary>Picks a bank, from the list or as another id of 6 digits.</summary>
    private void PickBank(int index, string? bin)
    {
        // The same stale-index guard as in RemoveAccount.
        if (this._config is null || index >= this._config.Accounts.Count)
        {
            return;
        }

        // Choosing "other", or a missing value, empties the bin. IsListed is then false, so the
        // free six-digit input renders on the next pass.
        this._config.Accounts[index].Bin = bin is null or "other" ? string.Empty : bin;
        this.Preview(index);
    }

    /// <summary>Shows a bank's sample QR code (a code belongs to one account).</summary>
    private void Preview(int index)
    {
        // The index is stored as given; UpdatePreview clamps it when reading.
        this._previewIndex = index;
        this.UpdatePreview();
    }

    /// <summary>Builds the selected bank's sample QR-code preview.</summary>
    private void UpdatePreview()
    {
        // Cleared first so every early return below leaves the hint, not an earlier account's
        // code.
        this._previewSvg = null;
        if (this._config is null || this._config.Accounts.Count == 0)
        {
            return;
        }

        // Clamp keeps a stale index in range. For example, with 3 accounts and index 2, removing
        // one leaves 2 accounts and the index reads as 1.
        var selected = this._config.Accounts[Math.Clamp(this._previewIndex, 0, this._config.Accounts.Count - 1)];
        // A code needs a six-character bin and a non-blank number. Only the bin's length is
        // checked here; the digit check happens in SaveAsync.
        if (selected.Bin.Length != 6 || selected.Number.Trim().Length == 0)
        {
            return;
        }

        // The sample message is the trimmed, upper-cased transfer word followed by a fixed sample
        // code. A word entered as "rv" starts the message with "RV".
        var prefix = this._config.TransferPrefix.Trim().ToUpperInvariant();
        var message = prefix + "7K3QX2";
        // 50_000 matches the 50,000 VND example named above the image. VietQrPayload passes bin,
        // number, holder, amount and message on to VietQr.BuildPayload.
        var payload = VietQrPayload(selected.Bin, selected.Number, this._config.HolderOf(selected), 50_000, message);
        using var qrGenerator = new QRCodeGenerator();
        // Error-correction level M. The generator and data are disposed when the method returns,
        // after the SVG string has been taken.
        using var data = qrGenerator.CreateQrCode(payload, QRCodeGenerator.ECCLevel.M);
        // 4 is the pixel size of one module. The code is black on white, with width and height
        // attributes on the svg element, and is shown in a box capped at 260px wide.
        this._previewSvg = new SvgQRCode(data).GetGraphic(
            4,
            "#000000",
            "#ffffff",
            sizingMode: SvgQRCode.SizingMode.WidthHeightAttribute);
        // The caption repeats what the code carries so the administrator can check it by eye.
        this._previewCaption = $"{VietnameseBanks.NameOf(selected.Bin)} · {selected.Number.Trim()} · {this._config.HolderOf(selected)} · {message}";
    }

    /// <summary>Saves the bank top-up settings.</summary>
    private async Task SaveAsync()
    {
        // The policy is checked again here, so hiding the card is not the only gate on saving.
        // Without a configuration there is nothing to save.
        if (this._config is null || !await this.PolicyGuard.IsAuthorizedAsync("RENVOLOR.Administrator").ConfigureAwait(true))
        {
            return;
        }

        // Cleared first so messages from an earlier attempt disappear once their causes are fixed.
        this._errors.Clear();
        // Rows with a blank number are dropped before validation, so an added but unfilled row
        // disappears instead of blocking the save. This happens even if validation then fails.
        this._config.Accounts.RemoveAll(a => a.Number.Trim().Length == 0);
        foreach (var account in this._config.Accounts)
        {
            // Trimmed in place, so the values validated are the values stored.
            account.Bin = account.Bin.Trim();
            account.Number = account.Number.Trim();
            // For example, "970415" passes, "97041" fails on length and "97041A" fails the digit
            // check. Each bad account gets one message, named by its number.
            if (account.Bin.Length != 6 || !account.Bin.All(char.IsAsciiDigit))
            {
                this._errors.Add(L(account.Number + ": the bank id must be 6 digits.", account.Number + ": mã ngân hàng phải có 6 chữ số."));
            }
        }

        // Switching on needs at least one account from UsableAccounts. Switching off, or saving
        // while off, has no such requirement.
        if (this._active && this._config.UsableAccounts().Count == 0)
        {
            this._errors.Add(L("Add at least one shown account before switching it on.", "Hãy thêm ít nhất một tài khoản đang hiện trước khi bật."));
        }

        // For example, rate 25, minimum 10000 and word "NAP" pass, while "N" is too short and "NA
        // P" fails because a space is not a letter or digit. The inputs' min attributes don't stop
        // other values being submitted, so this check is the one that counts.
        if (this._config.VndPerCoin < 1
            || this._config.MinimumVnd < 1000
            || this._config.TransferPrefix.Trim().Length is < 2 or > 10
            || !this._config.TransferPrefix.Trim().All(char.IsAsciiLetterOrDigit))
        {
            this._errors.Add(L("Check the rate (1 or more), the minimum (1,000 VND or more) and the transfer word (2-10 letters or digits).", "Kiểm tra tỉ giá (từ 1), mức tối thiểu (từ 1.000 đ) và tiền tố (2-10 chữ hoặc số)."));
        }

        // Any message stops the save. _config keeps the trimmed and pruned accounts, which the
        // next render shows.
        if (this._errors.Count > 0)
        {
            return;
        }

        this._saving = true;
        try
        {
            // The plug-in id is the GUID of BankTopUpPlugIn's type, used for both the replace and
            // the active-flag calls.
            var pluginId = typeof(BankTopUpPlugIn).GUID;
            var replace = new PlugInConfiguration();
            // SetConfiguration serializes _config into CustomConfiguration. An empty JSON object
            // is sent if that stays null.
            replace.SetConfiguration(this._config);
            var customConfiguration = replace.CustomConfiguration ?? "{}";
            // The first call, with false and no token, returns a JSON preview. If that preview
            // carries a confirmationToken, the same replace is sent again with true and the token
            // to apply it; if it carries none, no second call is made.
            var preview = await this.PluginOperations.ReplaceFromPanelAsync(
                pluginId,
                this._config,
                customConfiguration,
                false,
                null,
                CancellationToken.None).ConfigureAwait(true);
            // A missing or null confirmationToken leaves previewToken null, and the confirming
            // call is skipped.
            var previewToken = preview["confirmationToken"]?.GetValue<string>();
            if (previewToken is not null)
            {
                await this.PluginOperations.ReplaceFromPanelAsync(pluginId, this._config, customConfiguration, true, previewToken, CancellationToken.None).ConfigureAwait(true);
            }

            // The stored active flag is read back after the replace and compared with _active, so
            // a change of the flag is requested only when the two differ.
            var current = await PlugInSettings.ReadStoredAsync<BankTopUpConfiguration>(this.PersistenceContextProvider, typeof(BankTopUpPlugIn), CancellationToken.None).ConfigureAwait(true);
            if (current.IsActive != this._active)
            {
                // The same preview-then-confirm pair as the replace, this time for the active
                // flag.
                var activePreview = await this.PluginOperations.SetActiveAsync(pluginId, this._active, false, null, CancellationToken.None).ConfigureAwait(true);
                var activeToken = activePreview["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await this.PluginOperations.SetActiveAsync(pluginId, this._active, true, activeToken, CancellationToken.None).ConfigureAwait(true);
                }
            }

            // The preview is rebuilt because trimming and dropping blank rows may have changed the
            // accounts.
            this.UpdatePreview();
            this.ToastService.ShowSuccess(L("Saved.", "Đã lưu."));
        }
        catch (Exception ex)
        {
            // A failure anywhere in the sequence is logged with its exception and reported as one
            // generic message. The replace may already have been applied when a later step fails.
            this.Logger.LogError(ex, "The bank top-up settings couldn't be saved.");
            this._errors.Add(L("Could not save. See the server log.", "Không lưu được. Xem nhật ký máy chủ."));
        }
        finally
        {
            // Reset in every case so the Save button is enabled again.
            this._saving = false;
        }
    }

    /// <summary>Adds the coins of a top-up waiting.</summary>
    private async Task ConfirmAsync(string id)
    {
        // Disables every row button until the finally block runs.
        this._busy = true;
        try
        {
            // Reads the stored configuration rather than _config, so unsaved edits in the settings
            // card never affect how a top-up is credited.
            var stored = await PlugInSettings.ReadStoredAsync<BankTopUpConfiguration>(this.PersistenceContextProvider, typeof(BankTopUpPlugIn), CancellationToken.None).ConfigureAwait(true);
            // Null options mean nothing is stored, and the defaults are passed instead.
            var config = stored.Options ?? new BankTopUpConfiguration();
            // The executor runs the delegate under the CashShop role and the operation name
            // bank_topup_confirm, with the id as payload. The actor's Name is passed to
            // ConfirmPendingAsync. The last argument marks Credited and AlreadyCredited as
            // successful results.
            var result = await this.Executor.ExecuteAsync(
                AdminRoles.CashShop,
                "bank_topup_confirm",
                new { id },
                actor => this.Service.ConfirmPendingAsync(id, config, actor.Name),
                default,
                value => value is BankTopUpResult.Credited or BankTopUpResult.AlreadyCredited).ConfigureAwait(true);
            // AlreadyCredited gets an info toast, since nothing was added a second time. Every
            // other result falls through to the error toast.
            switch (result)
            {
                case BankTopUpResult.Credited:
                    this.ToastService.ShowSuccess(L("The coins were added.", "Đã cộng coin."));
                    break;
                case BankTopUpResult.AlreadyCredited:
                    this.ToastService.ShowInfo(L("Already credited: nothing added again.", "Đã cộng trước đó: không cộng thêm."));
                    break;
                default:
                    this.ToastService.ShowError(L("Not credited: the account or the top-up no longer exists.", "Không cộng được: tài khoản hoặc lệnh nạp không còn."));
                    break;
            }
        }
        catch (AdminOperationException ex)
        {
            // Only AdminOperationException is caught here, and its message goes straight to the
            // toast.
            this.ToastService.ShowError(ex.Message);
        }
        finally
        {
            this._busy = false;
            // Reloaded in every case so the row shows its new status, including any change made
            // elsewhere in the meantime.
            this.Reload();
        }
    }

    /// <summary>Closes a top-up waiting without coins.</summary>
    private async Task RejectAsync(string id)
    {
        // The same busy flag as in ConfirmAsync, so confirm and reject cannot run at once from
        // this page.
        this._busy = true;
        try
        {
            // The last argument is true only for Rejected. RejectPending is synchronous, so
            // its result is wrapped in a completed ValueTask.
            var result = await this.Executor.ExecuteAsync(
                AdminRoles.CashShop,
                "bank_topup_reject",
                new { id },
                actor => ValueTask.FromResult(this.Service.RejectPending(id, actor.Name)),
                default,
                value => value == BankTopUpResult.Rejected).ConfigureAwait(true);
            // Rejecting an already credited top-up keeps it credited and says so. A Rejected
            // result shows no toast; the reload shows the new status.
            if (result == BankTopUpResult.AlreadyCredited)
            {
                this.ToastService.ShowInfo(L("It was already credited; it stays credited.", "Lệnh này đã cộng coin; giữ nguyên."));
            }
        }
        catch (AdminOperationException ex)
        {
            this.ToastService.ShowError(ex.Message);
        }
        finally
        {
            this._busy = false;
            // Reload runs after success and failure alike, so the list never keeps a status from
            // before the click.
            this.Reload();
        }
    }
}
