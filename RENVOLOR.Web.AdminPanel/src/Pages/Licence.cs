/*
 * Renders the admin page for the server plan: this server's licence status and, once the plans are
 * shown, the hub's catalogue with card, PayOS and bank-transfer buttons, the free trial and the
 * add-ons. On start, Reload reads the host settings, the licence status at the licence path those
 * settings name and the hub client's stored state; then the catalogue is fetched unless the hub
 * URL is empty, and a waiting purchase is checked once. Each action that changes the plan first
 * passes AllowedAsync and then talks to DeveloperHub. Any licence text the hub returns goes to
 * UseAsync, which validates it, writes the licence file and applies it without a restart. The
 * fields _hub, _status, _bank, _catalogue and _message hold what the render tree reads, _busy
 * turns away a checkout or trial request made while one is running, and _closing cancels pending
 * browser calls when the page is disposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.BugReports;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

using QRCoder;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Shows the server's plan and the limits in force, and sells paid plans, add-ons and the free trial
/// through the developer's hub. The licence the hub returns is saved to the licence file and used at once.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/server-plan")]
[Route("/licence")]
public class Licence : ComponentBase, IDisposable
{
    /// <summary>The currency of the prices shown; "vnd" until the visitor picks another.</summary>
    private string _currency = "vnd";

    /// <summary>The billing plan: "month", "year" (the default) or "lifetime".</summary>
    private string _billing = "year";

    /// <summary>The package an "Upgrade existing" add-on raises the current licence to.</summary>
    private string _upgradeTo = string.Empty;

    /// <summary>The other computer's fingerprint, for the move-licence and second-machine add-ons.</summary>
    private string _toMachine = string.Empty;

    /// <summary>Closed when the page closes, so an unfinished wait in the page ends with it.</summary>
    private readonly CancellationTokenSource _closing = new ();

    /// <summary>
    /// A checkout this visit started: where the payment page opens, and what it says
    /// until the licence arrives and the page leaves it.
    /// </summary>
    private string? _payUrl;

    /// <summary>The local host settings — the licence file path, the rest sent along as they are.</summary>
    private HostSettings? _settings;

    /// <summary>The licence status of this server now.</summary>
    private LicenseStatusInfo? _status;

    /// <summary>The hub's catalogue, or <c>null</c> before it was fetched.</summary>
    private HubLicenceCatalogue? _catalogue;

    /// <summary>The paid hub, the purchase, the trial.</summary>
    private DeveloperHubState _hub = new ();

    /// <summary>The bank transfer of the waiting purchase: the account and the note to transfer.</summary>
    private HubBankTransfer? _bank;

    /// <summary>The QR code of <see cref="_bank"/>, as a picture.</summary>
    private string? _bankQrSvg;

    /// <summary>A question, a problem, a result; empty when none.</summary>
    private string? _message;

    /// <summary>Whether <see cref="_message"/> says "nothing happened".</summary>
    private bool _messageIsError;

    /// <summary>Whether a checkout is being started right now.</summary>
    private bool _busy;

    /// <summary>Whether the paid plans were asked for with the "Upgrade" button.</summary>
    private bool _showPlans;

    /// <summary>The local settings service.</summary>
    [Inject]
    private IHostSettingsService SettingsService { get; set; } = default!;

    /// <summary>The admin role guard, applied to this server's settings actions.</summary>
    [Inject]
    private AdminPolicyGuard PolicyGuard { get; set; } = default!;

    /// <summary>The shared page notifications.</summary>
    [Inject]
    private IToastService ToastService { get; set; } = default!;

    /// <summary>The browser.</summary>
    [Inject]
    private IJSRuntime JsRuntime { get; set; } = default!;

    /// <summary>The logger.</summary>
    [Inject]
    private ILogger<Licence> Logger { get; set; } = default!;

    /// <summary>The browser navigation.</summary>
    [Inject]
    private NavigationManager Navigation { get; set; } = default!;

    /// <summary>A server whose host settings say the hub cannot be talked to buys nothing.</summary>
    private static bool HubOff => DeveloperHub.Url.Length == 0;

    /// <summary>Whether the vietnamese is shown (and a VND price too).</summary>
    private static bool IsVi =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);

    /// <summary>Whether a checkout from this visit is still waiting for the hub.</summary>
    private bool Waiting => _hub.Purchase is not null;

    /// <summary>Whether this server has only the free plan: no licence file, or one that has expired or was disabled.</summary>
    private bool IsFree => _status is not { IsValid: true };

    /// <summary>Whether the paid plans are shown (paid server, a waiting checkout, or asked for).</summary>
    private bool ShowPlans => !IsFree || Waiting || _showPlans;

    /// <summary>Whether the folder limit is on now.</summary>
    private bool FolderLimitOn => DeveloperHub.FolderLimitEnforced(DateTime.UtcNow);

    /// <summary>
    /// Ends the page's lifetime token so browser calls still running (window.open in BuyAsync, the
    /// clipboard write in CopyAsync) are cancelled instead of outliving the component.
    /// </summary>
    public void Dispose()
    {
        // Cancel has to come before Dispose; cancelling a CancellationTokenSource that is already
        // disposed throws ObjectDisposedException.
        _closing.Cancel();
        _closing.Dispose();
        // Follows the usual dispose pattern; the class declares no finalizer of its own.
        GC.SuppressFinalize(this);
    }

    /// <summary>A price in its currency: "99.000 ₫" (VND, period), "A$4.99", "US$4.99".</summary>
    internal static string PriceText(string currency, long amount) => currency switch
    {
        "vnd" => string.Format(CultureInfo.GetCultureInfo("vi-VN"), "{0:N0} ₫", amount),
        "aud" => string.Format(CultureInfo.InvariantCulture, "A${0:0.00}", amount / 100m),
        _ => string.Format(CultureInfo.InvariantCulture, "US${0:0.00}", amount / 100m),
    };

    /// <summary>An old link to this page (it used to live at /licence) is redirected to "Server plan".</summary>
    protected override void OnParametersSet()
    {
        // Runs on every parameter set, not only the first. When the normalized base-relative path
        // is "licence" (the older of the two routes), the browser is sent to "server-plan".
        // Because replace is true, the old entry is overwritten in history, so Back does not land
        // on the redirect again. Because forceLoad is false, the move stays inside the running
        // app.
        if (AdminNavigationPreferences.NormalizeRoute(Navigation.ToBaseRelativePath(Navigation.Uri)) == "licence")
        {
            // Both routes point at this same component, so the navigation re-renders it under the
            // new address rather than loading a different page.
            Navigation.NavigateTo("server-plan", forceLoad: false, replace: true);
        }
    }

    /// <summary>
    /// Loads local state first and hub data second, so the current-plan card never depends on the
    /// hub being reachable.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Runs before the first await, so the first render, which happens while the catalogue
        // request is pending, already shows the right plan, status and any stored bank transfer.
        Reload();
        // With no hub URL, _catalogue stays null; the render tree shows the hub-off notice before
        // it would reach the "Loading the packages" text.
        if (HubOff)
        {
            return;
        }

        // ConfigureAwait(true) keeps the continuation on the renderer's context, because the lines
        // after it mutate component fields the render tree reads.
        _catalogue = await DeveloperHub.GetPackagesAsync().ConfigureAwait(true);
        // The default currency only stands while at least one package has a price in it; otherwise
        // Plans() and AddOns() would filter every card out.
        if (!_catalogue.Packages.Any(p => p.Prices.ContainsKey(_currency)))
        {
            // Picks the first price key of the first package that has any prices, in catalogue
            // order, not the vnd/aud order of Currencies(). Example: if every package is priced
            // only in "usd" and "aud", with "usd" listed first, the page switches to "usd". If no
            // package has a price at all, the result is null and "vnd" is kept.
            _currency = _catalogue.Packages.SelectMany(p => p.Prices.Keys).FirstOrDefault() ?? "vnd";
        }

        // Paying on another page sends the browser away; coming back to the page checks for the plan.
        if (Waiting)
        {
            // fromButton: false skips the administrator check and the "Not here yet" message, so
            // this automatic check on arrival stays silent unless a licence actually comes back.
            await CheckNowAsync(fromButton: false).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Re-reads everything the page knows about local state; it is called after a trial, a check
    /// and a cancel so the render tree never works from stale status or hub state.
    /// </summary>
    private void Reload()
    {
        // Settings are read first because the licence status on the next line is looked up at the
        // licence file path they contain.
        _settings = SettingsService.Load();
        _status = SettingsService.GetLicenseStatus(_settings.LicenseFilePath);
        // Replaces the hub snapshot whole, so Waiting, TrialUsed, HostName and LastHubReachUtc all
        // come from the same read.
        _hub = DeveloperHub.ReadState();
        // The QR code is only rebuilt when no transfer is shown yet, so repeated reloads while
        // waiting reuse the SVG already made. After CancelWait or UseAsync clears _bank, a
        // purchase that still carries bank details would have its QR built again here.
        if (_hub.Purchase?.Bank is { } bank && _bank is null)
        {
            ShowBank(bank);
        }
    }

    /// <summary>The plans of the chosen billing and currency, from the catalogue.</summary>
    private IEnumerable<HubLicencePackage> Plans()
    {
        // A catalogue not yet fetched, or never fetched because the hub is off, yields no plans
        // rather than throwing.
        var all = _catalogue?.Packages ?? Array.Empty<HubLicencePackage>();
        // Keeping only packages priced in _currency is what lets the plan cards index
        // Prices[_currency] without a missing key. Example: with billing "year" and currency
        // "aud", a yearly plan priced only in "vnd" is left out.
        return all.Where(p => p.Kind == "plan" && p.Billing == _billing && p.Prices.ContainsKey(_currency));
    }

    /// <summary>The English or the Vietnamese text, by locale.</summary>
    private static string L(string en, string vi)
        => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
            ? vi
            : en;

    /// <summary>Whichever of the two texts has a translation in this locale (English as the fallback).</summary>
    private static string Localized(string en, string vi) => L(en, vi.Length > 0 ? vi : en);

    /// <summary>"Season 6.3" from the candidate key the catalogue uses.</summary>
    private static string SeasonText(string season) => season switch
    {
        "s9" => "Season 9",
        "arena" => "Arena",
        _ => "Season 6.3",
    };

    /// <summary>An add-on or shorter plan's period: "a month", "30 days"...</summary>
    private static string BillingText(HubLicencePackage p) => p.Billing switch
    {
        "month" => L("a month", "một tháng"),
        "year" => L("a year", "một năm"),
        "lifetime" => L("for good", "vĩnh viễn"),
        _ => p.DurationDays is { } d ? L($"{d} days", $"{d} ngày") : L("once", "một lần"),
    };

    /// <summary>The add-ons of the chosen currency.</summary>
    private IEnumerable<HubLicencePackage> AddOns()
        => (_catalogue?.Packages ?? Array.Empty<HubLicencePackage>()).Where(p => p.Kind == "addon" && p.Prices.ContainsKey(_currency));

    /// <summary>How many more RENVOLOR folders the current server plan can add before hitting the 50-folder cap.</summary>
    private int RemainingFolders => Math.Max(0, 50 - (_status?.Folders ?? 1));

    /// <summary>Whether the chosen add-on would push the server past the 50-folder cap.</summary>
    private bool ExceedsFolders(HubLicencePackage package) => package.Addon == "folders" && (package.AddFolders < 1 || package.AddFolders > RemainingFolders);

    /// <summary>What the purchase banner says right now.</summary>
    private string PurchaseStatusText() => _hub.Purchase?.HubStatus switch
    {
        "needs-review" => L(
            "Your payment was received, but the plan could not be changed automatically (for example the plan changed meanwhile). The RENVOLOR developer will review this order; by default it is refunded by hand. Nothing was added to your plan.",
            "Đã nhận thanh toán nhưng gói chưa tự đổi được (ví dụ gói đã thay đổi trong lúc đó). Nhà phát triển RENVOLOR sẽ xem lại đơn này; mặc định là hoàn tiền thủ công. Gói của bạn chưa được thêm gì."),
        "paid" => L(
            "The hub is confirming your payment.",
            "Hub đang xác nhận thanh toán của bạn."),
        "awaiting-transfer" => L(
            "Waiting for your transfer to be confirmed by the RENVOLOR developer.",
            "Đang chờ nhà phát triển RENVOLOR xác nhận chuyển khoản."),
        _ => L(
            "Waiting for the hub to confirm the payment. The plan arrives here by itself.",
            "Đang chờ hub xác nhận thanh toán. Gói sẽ tự về đây."),
    };

    /// <summary>The paid plans an "Upgrade existing" add-on may raise this server's licence to.</summary>
    private IEnumerable<HubLicencePackage> UpgradeTargets()
        => (_catalogue?.Packages ?? Array.Empty<HubLicencePackage>())
            .Where(p => p.Kind == "plan" && p.MaxPlayers > (_status?.MaximumPlayers ?? 0))
            .GroupBy(p => p.Id)
            .Select(g => g.First());

    /// <summary>The trial card, if this server has no valid licence and the trial hasn't been used here.</summary>
    private HubLicencePackage? Trial()
        => _hub.TrialUsed || _status?.IsValid == true ? null : _catalogue?.Packages.FirstOrDefault(p => p.Kind == "trial");

    /// <summary>The currencies every package could be sold in, in a stable order.</summary>
    private IEnumerable<string> Currencies()
        => (_catalogue?.Packages ?? Array.Empty<HubLicencePackage>())
            .SelectMany(p => p.Prices.Keys)
            .Distinct()
            .OrderBy(c => c == "vnd" ? 0 : c == "aud" ? 1 : 2);

    /// <summary>Whether the signed-in operator may change the server plan; says so when not.</summary>
    private async Task<bool> AllowedAsync()
    {
        // The page attributes already require the administrator policy to open the page. This
        // check runs again through the guard for each action that changes the plan, at the moment
        // it is taken.
        if (await PolicyGuard.IsAuthorizedAsync("RENVOLOR.Administrator").ConfigureAwait(true))
        {
            return true;
        }

        // Refusal is shown in the page's single alert, marked as an error, and the caller stops on
        // the false result.
        Say(L("Only an administrator can change the server plan.", "Chỉ quản trị viên mới đổi được gói máy chủ."), error: true);
        return false;
    }

    /// <summary>Asks the hub for a checkout of <paramref name="package"/>; the payment page opens in a new tab.</summary>
    private async Task BuyAsync(HubLicencePackage package, string provider)
    {
        // A request made while another checkout or trial is running returns without a message. The
        // buy and trial buttons also render disabled while _busy is set, and the authorization
        // check is skipped in that case because of the short-circuit.
        if (_busy || !await AllowedAsync().ConfigureAwait(true))
        {
            return;
        }

        // Set only after authorization passes; the finally block clears it on every path,
        // including the validation returns below.
        _busy = true;
        try
        {
            // A bank transfer is always quoted in VND whatever currency the visitor picked. This
            // is why the bank buttons only render for packages that have a "vnd" price.
            string currency = provider == "bank" ? "vnd" : _currency;
            // Only an "Upgrade existing" add-on sends the target package id chosen in the upgrade
            // drop-down (_upgradeTo); every other package sends null.
            string? upgradeFrom = package.Addon == "upgrade" ? _upgradeTo : null;
            // The machine id is trimmed before checking and sending; for packages other than move
            // and second-machine, null is sent.
            string? toMachine = package.Addon is "move" or "second-machine" ? _toMachine.Trim() : null;

            // Upgrade needs a target picked, and move or second-machine needs an id of 8 to 64
            // characters, every one an ASCII letter or digit. Examples: "  a1b2c3  " trims to 6
            // characters and is refused; "A1B2C3D4" passes; "abcd-1234" is refused for the hyphen.
            if ((package.Addon == "upgrade" && string.IsNullOrEmpty(upgradeFrom)) ||
                (package.Addon is "move" or "second-machine" && (toMachine is not { Length: >= 8 and <= 64 } || !toMachine.All(char.IsAsciiLetterOrDigit))))
            {
                // The message names whichever input was missing: the upgrade target or the other
                // computer's id.
                Say(package.Addon == "upgrade" ? L("Pick the package to move up to.", "Hãy chọn gói muốn nâng lên.") : L("Enter the other computer's id (on its Host settings page, \"Copy\").", "Hãy nhập mã máy kia (ở trang Host settings của máy đó, nút \"Copy\")."), error: true);
                // Returning here still runs the finally block, which clears _busy and re-reads the
                // hub state.
                return;
            }

            // The hub stops the process the same way; this refuses before the checkout is opened.
            if (ExceedsFolders(package))
            {
                // RemainingFolders is 50 minus the licence's folder count, counting a missing
                // status as 1 folder, and never goes below 0. Example: Folders = 48 gives 2
                // remaining, so an add-on adding 5 is refused here. An add-on adding 0 is refused
                // too, because ExceedsFolders also rejects AddFolders below 1.
                Say(L(
                    $"This plan can add {RemainingFolders} more folder(s) at most (the limit is 50); this package adds {package.AddFolders}.",
                    $"Gói này chỉ thêm được tối đa {RemainingFolders} folder nữa (giới hạn 50); gói này thêm {package.AddFolders}."),
                    error: true);
                // Refused before any hub call, so no checkout is opened for a package that cannot
                // fit.
                return;
            }

            // The host name and contact sent with the checkout come from the stored hub state, not
            // from anything typed on this page.
            var checkout = await DeveloperHub
                .StartCheckoutAsync(package.Id, currency, provider, _hub.HostName, _hub.HostContact, upgradeFrom, toMachine)
                .ConfigureAwait(true);
            // The hub supplies the wording in both languages; the alert is styled as an error when
            // the checkout did not start.
            Say(L(checkout.En, checkout.Vi), error: !checkout.Started);
            // Assigned even when null, so a failed checkout drops the link to an earlier payment
            // page. The field lives only in this component instance, so coming back to the page
            // later shows no "Open the payment page again" link.
            _payUrl = checkout.Url;
            // A bank-transfer checkout returns the account details, and the QR code is built for
            // them at once.
            if ((checkout.Bank) is { } bank)
            {
                ShowBank(bank);
            }

            // Card and PayOS checkouts return a URL. It opens through the browser's window.open in
            // a new tab, with "noopener" so the new tab gets no handle back to this page.
            if (checkout.Url is { } url)
            {
                // The call is tied to _closing.Token, so it is cancelled if the page is disposed
                // while the browser has not yet answered.
                await JsRuntime.InvokeVoidAsync("open", _closing.Token, url, "_blank", "noopener").ConfigureAwait(true);
            }
        }
        catch (JSException ex)
        {
            // Failing to open the tab is only logged at debug level. While a purchase is waiting,
            // the waiting card still offers the same URL as a link.
            Logger.LogDebug(ex, "The payment page couldn't be opened in a new tab.");
        }
        finally
        {
            // Cleared in finally so a thrown hub or browser error cannot leave every buy and trial
            // button disabled.
            _busy = false;
            // Re-reads the hub client's state so Waiting and the purchase banner follow whatever
            // the client holds after the checkout attempt.
            _hub = DeveloperHub.ReadState();
        }
    }

    /// <summary>Starts the free trial the hub grants once per machine; the hub returns the licence.</summary>
    private async Task StartTrialAsync()
    {
        // Same guard as BuyAsync: a running request or a refused authorization ends the call
        // before the hub is asked.
        if (_busy || !await AllowedAsync().ConfigureAwait(true))
        {
            return;
        }

        _busy = true;
        try
        {
            // The hub returns either a licence text or a notice in both languages explaining why
            // none was granted.
            var (licence, noticeEn, noticeVi) = await DeveloperHub
                .StartTrialAsync(_hub.HostName, _hub.HostContact)
                .ConfigureAwait(true);
            // No licence means the trial was refused. The notices are treated as present in that
            // case and shown as an error.
            if (licence is null)
            {
                // Returning here still runs the finally block, so the trial state is re-read and
                // the card can disappear if the hub recorded the trial as used.
                Say(L(noticeEn!, noticeVi!), error: true);
                return;
            }

            // UseAsync's result is not needed here, because it reports its own failure in the
            // alert and Reload below refreshes the status either way.
            await UseAsync(licence).ConfigureAwait(true);
        }
        finally
        {
            _busy = false;
            // Reload hides the trial card once the server holds a valid licence or the hub state
            // says the trial was used, since Trial() checks both.
            Reload();
        }
    }

    /// <summary>Asks the hub for a waiting order; saves the licence file it returns, or says what's still missing.</summary>
    private async Task CheckNowAsync(bool fromButton)
    {
        // Only a click needs the administrator check; the automatic check from OnInitializedAsync
        // skips it.
        if (fromButton && !await AllowedAsync().ConfigureAwait(true))
        {
            return;
        }

        // Returns the licence text if the waiting order has one ready, otherwise null; the current
        // UTC time is handed to the hub client.
        string? licence = await DeveloperHub.CheckPurchaseNowAsync(DateTime.UtcNow).ConfigureAwait(true);
        if (licence is not null)
        {
            // If MayReplace refuses the returned licence for the current licence file, the
            // purchase is closed without writing anything. If it allows it, the purchase is only
            // closed when UseAsync accepts and saves the licence. A licence that fails validation
            // therefore leaves the purchase waiting, so a later check can try again.
            if (!DeveloperHub.MayReplace(DeveloperHub.LicenceFile, licence) || await UseAsync(licence).ConfigureAwait(true))
            {
                DeveloperHub.CompletePurchase();
            }
        }
        else if (fromButton)
        {
            // Only a click gets this reply; the message is informational, not an error.
            Say(L("Not here yet. RENVOLOR keeps checking by itself; you can close this page.", "Chưa về. RENVOLOR vẫn tự kiểm tra; anh/chị có thể đóng trang này."), error: false);
        }

        // Reloads on every path, so an order completed above turns Waiting off and the waiting
        // card disappears.
        Reload();
    }

    /// <summary>Stops waiting for this checkout.</summary>
    private void CancelWait()
    {
        // Tells the hub client to stop tracking the purchase before the local checkout details are
        // dropped.
        DeveloperHub.StopWaiting();
        // Clears the per-visit payment link and bank details so a later checkout starts with none
        // of this one's details.
        _payUrl = null;
        _bank = null;
        _bankQrSvg = null;
        // Re-reads the hub state so Waiting follows the hub client after StopWaiting; with _bank
        // cleared first, Reload would rebuild the QR only if the stored purchase still carries
        // bank details.
        Reload();
    }

    /// <summary>Fetches the hub's packages again on the operator's request, bypassing the cache.</summary>
    private async Task RefreshPackagesAsync()
    {
        // Passing true asks for a fresh catalogue. Unlike the first load, _currency is not
        // adjusted here, so packages without a price in it are just filtered out of the cards.
        _catalogue = await DeveloperHub.GetPackagesAsync(true).ConfigureAwait(true);
    }

    /// <summary>Saves a licence to the licence file and uses it; <c>false</c> when it does not fit.</summary>
    private async Task<bool> UseAsync(string licence)
    {
        // The same UTF-8 bytes are validated and then written, so what is saved is exactly what
        // was checked.
        byte[] content = System.Text.Encoding.UTF8.GetBytes(licence);
        // Validation runs before the file is touched, so a licence that does not fit never
        // overwrites the current licence file.
        LicenseStatusInfo check = SettingsService.CheckLicense(content);
        if (!check.IsValid)
        {
            // The status check explains why the licence does not fit, in both languages, and the
            // page shows the version for the current locale.
            var (problemEn, problemVi) = ServerPlanText.Problem(check, false);
            Say(L(problemEn, problemVi), error: true);
            return false;
        }

        // Writes to the licence path from the host settings; if settings were never loaded, the
        // null path is passed on as it is.
        await SettingsService.SaveLicenseFileAsync(_settings?.LicenseFilePath, content).ConfigureAwait(true);
        // Applying returns the new status, and that status feeds the toast below and the
        // current-plan card on the next render without a restart.
        _status = SettingsService.ApplyLicense(_settings?.LicenseFilePath);
        // A licence in use ends the checkout shown on this page, so the payment link, bank details
        // and QR code are dropped.
        _payUrl = null;
        _bank = null;
        _bankQrSvg = null;
        // The toast names the new player limit, taken from the status just applied.
        ToastService.ShowSuccess(L(
            $"The plan is in use: up to {_status.MaximumPlayers} players at once.",
            $"Gói đang được dùng: tối đa {_status.MaximumPlayers} người chơi cùng lúc."), null);
        Say(L(
            "The plan arrived and is in use. No restart is needed.",
            "Gói đã về và đang được dùng. Không cần khởi động lại."), error: false);
        // True tells CheckNowAsync that the purchase can be marked complete.
        return true;
    }

    /// <summary>Renders the QR code of a bank transfer: the bank's app can read it.</summary>
    private void ShowBank(HubBankTransfer bank)
    {
        // Stored first, so the waiting card shows the account details even if building the QR
        // picture throws.
        _bank = bank;
        // The VietQR payload carries the bank BIN, account, account name, amount and transfer
        // note, so a banking app that scans it fills in the same values the card lists.
        string payload = VietQr.BuildPayload(bank.Bin, bank.Account, bank.AccountName, bank.Amount, bank.Note);
        // The generator and the QR data are both disposable, and the using declarations release
        // them when the method returns.
        using var generator = new QRCodeGenerator();
        // Error-correction level M lets about 15% of the code be damaged and still read.
        using var data = generator.CreateQrCode(payload, QRCodeGenerator.ECCLevel.M);
        // An SVG string at 4 pixels per module; the waiting card inserts it as raw markup.
        _bankQrSvg = new SvgQRCode(data).GetGraphic(pixelsPerModule: 4);
    }

    /// <summary>Copies <paramref name="text"/> to the clipboard; says so when no clipboard is reachable.</summary>
    private async Task CopyAsync(string text)
    {
        // Cancelled through _closing.Token if the page closes first; a cancellation is not caught
        // here.
        try
        {
            // Uses the browser's asynchronous Clipboard API through JS interop.
            await JsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", _closing.Token, text).ConfigureAwait(true);
            ToastService.ShowSuccess(L("Copied.", "Đã copy."), null);
        }
        catch (JSException)
        {
            // When the browser rejects the write, the text itself is shown in the alert so it can
            // be copied by hand; this is not marked as an error.
            Say(text, error: false);
        }
    }

    /// <summary>
    /// The page has a single message slot, and each call replaces the text and style of the one
    /// before.
    /// </summary>
    private void Say(string message, bool error)
    {
        _message = message;
        _messageIsError = error;
    }

    /// <summary>A time in Sydney, where the hub keeps every time it writes down.</summary>
    private static string BugReportsPlugInTime(DateTime utc) => BugReportsPlugIn.SydneyText(utc);

    /// <summary>The page: the current plan, a waiting payment, the plans, the trial and the add-ons.</summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sets the browser tab title to "RENVOLOR: " plus the page name in the current language.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, ServerPlanText.Name(IsVi));
        }));
        builder.CloseComponent();

        // IsFirstFromRoot marks this page as sitting directly under the root of the breadcrumb
        // trail.
        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", ServerPlanText.Name(IsVi));
        builder.CloseComponent();

        builder.OpenElement(9, "h1");
        builder.AddContent(10, ServerPlanText.Name(IsVi));
        builder.CloseElement();

        // The help text differs for free and paid servers: the free version describes the
        // 10-player limit, the paid one renewing and payment methods.
        builder.OpenComponent<PageHelp>(12);
        builder.AddComponentParameter(13, "Text", IsFree
            ? L(
                "The plan this server runs on and the limits in force. The Free plan lets up to 10 players in at once, in every season, with every RENVOLOR update. If you ever need more players, a paid plan raises the limit; it arrives here by itself and is used at once, without a restart.",
                "Gói máy chủ đang dùng và các giới hạn đang áp dụng. Gói Miễn phí cho tối đa 10 người chơi cùng lúc, mọi season, nhận mọi bản cập nhật RENVOLOR. Khi cần thêm người chơi, gói trả phí nâng giới hạn; gói tự về đây và được dùng ngay, không cần khởi động lại.")
            : L(
                "The plan this server runs on and its limits. Renew or change the plan here and pay by card or bank transfer; the plan arrives here by itself and is used at once, without a restart. Every plan gets every RENVOLOR update.",
                "Gói máy chủ đang dùng và các giới hạn. Gia hạn hoặc đổi gói ở đây, trả bằng thẻ hoặc chuyển khoản; gói tự về đây và được dùng ngay, không cần khởi động lại. Mọi gói đều nhận mọi bản cập nhật RENVOLOR."));
        builder.CloseComponent();

        // The alert only renders when a message is set; warning styling marks errors and info
        // styling marks results.
        if (!string.IsNullOrEmpty(_message))
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "alert " + (_messageIsError ? "alert-warning" : "alert-info"));
            builder.AddAttribute(16, "id", "licence-message");
            builder.AddContent(17, _message);
            builder.CloseElement();
        }

        // The current-plan card always renders, whether the hub is off or the plans are shown.
        builder.OpenElement(18, "section");
        builder.AddAttribute(19, "class", "card mb-3");
        builder.AddAttribute(20, "id", "licence-current");
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "card-body");
        // Only a valid licence counts as a paid plan; a missing, expired or disabled licence file
        // falls to the Free branch below.
        if (_status is { IsValid: true } status)
        {
            builder.OpenElement(23, "h2");
            builder.AddAttribute(24, "class", "h5");
            builder.AddAttribute(25, "id", "server-plan-name");
            builder.AddContent(26, L("Current plan: Paid", "Gói hiện tại: Trả phí"));
            builder.CloseElement();

            builder.OpenElement(28, "ul");
            builder.AddAttribute(29, "class", "mb-2");
            builder.AddAttribute(30, "id", "server-plan-limits");
            // The licensee line is left out when the licence names no one or an empty name.
            if (status.Licensee is { Length: > 0 } licensee)
            {
                builder.OpenElement(31, "li");
                builder.AddContent(32, L("For", "Cho"));
                builder.AddContent(33, ": ");
                builder.OpenElement(34, "strong");
                builder.AddContent(35, licensee);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(36, "li");
            builder.AddContent(37, L($"Up to {status.MaximumPlayers} players at once", $"Tối đa {status.MaximumPlayers} người chơi cùng lúc"));
            builder.CloseElement();

            builder.OpenElement(39, "li");
            builder.AddContent(40, L("Seasons", "Season"));
            builder.AddContent(41, ": ");
            // A licence with no season list, or an empty one, is shown as covering all seasons;
            // keys other than "s9" and "arena" read as Season 6.3.
            builder.AddContent(42, status.Seasons is { Count: > 0 } seasons
                ? string.Join(", ", seasons.Select(SeasonText))
                : L("all", "tất cả"));
            builder.CloseElement();

            builder.OpenElement(44, "li");
            // The end date is written as day/month/year with the invariant culture, the same
            // format in both languages.
            builder.AddContent(45, status.Expires is { } expires
                ? L(
                    "Plan ends on " + expires.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                    "Gói kết thúc ngày " + expires.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture))
                : L("No end date", "Không có ngày kết thúc"));
            builder.CloseElement();

            builder.OpenElement(47, "li");
            builder.AddContent(48, L("Every RENVOLOR update", "Mọi bản cập nhật RENVOLOR"));
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            // The Free plan's limits are written into the page rather than read from the licence
            // status.
            builder.OpenElement(49, "h2");
            builder.AddAttribute(50, "class", "h5");
            builder.AddAttribute(51, "id", "server-plan-name");
            builder.AddContent(52, L("Current plan: Free", "Gói hiện tại: Miễn phí"));
            builder.CloseElement();

            builder.OpenElement(54, "ul");
            builder.AddAttribute(55, "class", "mb-2");
            builder.AddAttribute(56, "id", "server-plan-limits");
            builder.OpenElement(57, "li");
            builder.AddContent(58, L("Up to 10 players at once", "Tối đa 10 người chơi cùng lúc"));
            builder.CloseElement();

            builder.OpenElement(60, "li");
            builder.AddContent(61, L("Seasons: all", "Season: tất cả"));
            builder.CloseElement();
            // The folder-limit line depends on whether DeveloperHub enforces that limit at the
            // current UTC time, so the same page can show it or not depending on when it renders.
            if (FolderLimitOn)
            {
                builder.OpenElement(62, "li");
                builder.AddContent(63, L("One RENVOLOR folder at a time on this computer", "Một thư mục RENVOLOR cùng lúc trên máy này"));
                builder.CloseElement();
            }

            builder.OpenElement(64, "li");
            builder.AddContent(65, L("Every RENVOLOR update", "Mọi bản cập nhật RENVOLOR"));
            builder.CloseElement();
            builder.CloseElement();

            // A licence file that exists but is not valid gets a short line saying why the server
            // is still on Free.
            if (_status is { Exists: true } unusable)
            {
                var (problemEn, problemVi) = ServerPlanText.Problem(unusable, true);
                builder.OpenElement(66, "p");
                builder.AddAttribute(67, "class", "small text-muted mb-1");
                builder.AddAttribute(68, "id", "server-plan-problem");
                builder.AddContent(69, L(problemEn, problemVi));
                builder.CloseElement();
            }
        }

        // Shown only once the hub has been reached at least once, converted to the Sydney time the
        // hub records.
        if (_hub.LastHubReachUtc is { } lastReach)
        {
            builder.OpenElement(70, "p");
            builder.AddAttribute(71, "class", "small text-muted mb-0");
            builder.AddContent(72, L("Last contact with the RENVOLOR hub", "Lần cuối liên lạc hub RENVOLOR"));
            builder.AddContent(73, ": ");
            builder.AddContent(74, BugReportsPlugInTime(lastReach));
            builder.AddContent(75, " (Sydney)");
            builder.CloseElement();
        }

        // With the plans hidden, meaning a free server, no waiting checkout and no earlier click,
        // an Upgrade button reveals them. The event callback re-renders the page after setting
        // _showPlans.
        if (!ShowPlans)
        {
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "text-end mt-2");
            builder.OpenElement(78, "button");
            builder.AddAttribute(79, "type", "button");
            builder.AddAttribute(80, "class", "btn btn-sm btn-outline-primary");
            builder.AddAttribute(81, "id", "server-plan-upgrade");
            builder.AddAttribute(82, "title", L("See the paid plans and what they raise", "Xem các gói trả phí và giới hạn được nâng"));
            builder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _showPlans = true; }));
            builder.AddContent(84, L("Upgrade", "Nâng cấp"));
            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the card body and the card section opened for the current plan.
        builder.CloseElement();
        builder.CloseElement();

        // A free server that has not asked for plans sees nothing beyond the current-plan card.
        if (!ShowPlans)
        {
            return;
        }

        // Placed before the waiting card and the catalogue checks, so with the hub off neither is
        // rendered, even for a purchase stored earlier.
        if (HubOff)
        {
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "alert alert-secondary");
            builder.AddAttribute(87, "id", "licence-hub-off");
            builder.AddContent(88, L(
                "This server doesn't talk to the RENVOLOR developer's hub (it is turned off), so plans can't be bought here. Ask the RENVOLOR developer for a plan file and add it under Host settings.",
                "Server này không liên lạc với hub của nhà phát triển RENVOLOR (đã tắt), nên không mua gói ở đây được. Hãy xin nhà phát triển RENVOLOR tệp gói rồi thêm ở Host settings."));
            builder.CloseElement();
            return;
        }

        // A stored purchase, from this visit or an earlier one, gets its own card above the plans.
        if (Waiting)
        {
            builder.OpenElement(89, "section");
            builder.AddAttribute(90, "class", "card mb-3 border-primary");
            builder.AddAttribute(91, "id", "licence-waiting");
            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "card-body");
            builder.OpenElement(94, "h2");
            builder.AddAttribute(95, "class", "h5");
            builder.AddContent(96, L("Waiting for the payment", "Đang chờ thanh toán"));
            builder.CloseElement();

            builder.OpenElement(98, "p");
            // A "needs-review" order is styled as a warning, since nothing was added to the plan;
            // other states show as muted text.
            builder.AddAttribute(99, "class", _hub.Purchase?.HubStatus == "needs-review" ? "alert alert-warning" : "small text-muted");
            builder.AddAttribute(100, "id", "licence-purchase-status");
            builder.AddContent(101, PurchaseStatusText());
            builder.CloseElement();

            // Bank-transfer purchases show the account details and QR code; card and PayOS
            // purchases show the tab instructions instead.
            if (_bank is { } bank)
            {
                builder.OpenElement(102, "div");
                builder.AddAttribute(103, "class", "row g-3 align-items-start");
                builder.AddAttribute(104, "id", "licence-bank");
                builder.OpenElement(105, "div");
                builder.AddAttribute(106, "class", "col-auto");
                builder.AddAttribute(107, "style", "width: 220px");
                // The SVG from QRCoder is inserted as raw markup; before it is built, an empty
                // string renders nothing.
                builder.AddContent(108, (MarkupString)(_bankQrSvg ?? string.Empty));
                builder.CloseElement();

                builder.OpenElement(110, "div");
                builder.AddAttribute(111, "class", "col");
                builder.OpenElement(112, "dl");
                builder.AddAttribute(113, "class", "mb-2");
                builder.OpenElement(114, "dt");
                builder.AddContent(115, L("Bank", "Ngân hàng"));
                builder.CloseElement();
                builder.OpenElement(116, "dd");
                // When the hub sends no bank name, it is looked up from the BIN.
                builder.AddContent(117, bank.BankName.Length > 0 ? bank.BankName : VietnameseBanks.NameOf(bank.Bin));
                builder.CloseElement();

                builder.OpenElement(119, "dt");
                builder.AddContent(120, L("Account", "Số tài khoản"));
                builder.CloseElement();
                builder.OpenElement(122, "dd");
                builder.OpenElement(123, "code");
                builder.AddAttribute(124, "id", "bank-account");
                builder.AddContent(125, bank.Account);
                builder.CloseElement();
                builder.AddContent(126, " ");
                builder.OpenElement(127, "button");
                builder.AddAttribute(128, "type", "button");
                builder.AddAttribute(129, "class", "btn btn-sm btn-outline-secondary");
                builder.AddAttribute(130, "title", L("Copy the account number", "Copy số tài khoản"));
                // Each copy button captures the pattern variable bank from this render, so it
                // copies the values that were on screen when it was drawn.
                builder.AddAttribute(131, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyAsync(bank.Account)));
                builder.AddContent(132, L("Copy", "Copy"));
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(134, "dt");
                builder.AddContent(135, L("Account name", "Chủ tài khoản"));
                builder.CloseElement();
                builder.OpenElement(136, "dd");
                builder.AddContent(137, bank.AccountName);
                builder.CloseElement();

                builder.OpenElement(139, "dt");
                builder.AddContent(140, L("Exact amount", "Số tiền chính xác"));
                builder.CloseElement();
                builder.OpenElement(142, "dd");
                builder.OpenElement(143, "strong");
                builder.AddAttribute(144, "id", "bank-amount");
                // The amount is shown as VND with a period separator; the copy button next to it
                // copies the plain integer. Example: 99000 shows as "99.000 ₫" and copies as
                // "99000".
                builder.AddContent(145, PriceText("vnd", bank.Amount));
                builder.CloseElement();
                builder.AddContent(146, " ");
                builder.OpenElement(147, "button");
                builder.AddAttribute(148, "type", "button");
                builder.AddAttribute(149, "class", "btn btn-sm btn-outline-secondary");
                builder.AddAttribute(150, "title", L("Copy the amount", "Copy số tiền"));
                builder.AddAttribute(151, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyAsync(bank.Amount.ToString(CultureInfo.InvariantCulture))));
                builder.AddContent(152, L("Copy", "Copy"));
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(154, "dt");
                builder.AddContent(155, L("Transfer note", "Nội dung chuyển khoản"));
                builder.CloseElement();
                builder.OpenElement(157, "dd");
                builder.OpenElement(158, "code");
                builder.AddAttribute(159, "id", "bank-note");
                builder.AddContent(160, bank.Note);
                builder.CloseElement();
                builder.AddContent(161, " ");
                builder.OpenElement(162, "button");
                builder.AddAttribute(163, "type", "button");
                builder.AddAttribute(164, "class", "btn btn-sm btn-outline-secondary");
                builder.AddAttribute(165, "title", L("Copy the transfer note", "Copy nội dung chuyển khoản"));
                builder.AddAttribute(166, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyAsync(bank.Note)));
                builder.AddContent(167, L("Copy", "Copy"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(169, "p");
                builder.AddAttribute(170, "class", "small mb-0");
                builder.AddContent(171, L(
                    "Scan the QR code with your banking app, or type these in. The plan arrives after the RENVOLOR developer confirms the transfer (usually within a few hours).",
                    "Quét mã QR bằng app ngân hàng, hoặc nhập các thông tin trên. Gói sẽ về sau khi nhà phát triển RENVOLOR xác nhận chuyển khoản (thường trong vài giờ)."));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // Shown for card and PayOS checkouts, where payment happens in the tab that
                // BuyAsync opened.
                builder.OpenElement(172, "p");
                builder.AddContent(173, L(
                    "Finish the payment in the tab that opened. The plan arrives here by itself, usually within a minute.",
                    "Hãy hoàn tất thanh toán ở tab vừa mở. Gói sẽ tự về đây, thường trong vòng một phút."));
                builder.CloseElement();
                // The link only exists for a checkout started in this visit, because _payUrl is
                // not stored anywhere else.
                if (_payUrl is { } payUrl)
                {
                    builder.OpenElement(174, "p");
                    builder.OpenElement(175, "a");
                    builder.AddAttribute(176, "href", payUrl);
                    builder.AddAttribute(177, "target", "_blank");
                    builder.AddAttribute(178, "rel", "noopener");
                    builder.AddAttribute(179, "id", "licence-pay-link");
                    builder.AddContent(180, L("Open the payment page again", "Mở lại trang thanh toán"));
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }

            builder.OpenElement(181, "div");
            builder.AddAttribute(182, "class", "d-flex gap-2 mt-2");
            builder.OpenElement(183, "button");
            builder.AddAttribute(184, "type", "button");
            builder.AddAttribute(185, "class", "btn btn-primary btn-sm");
            builder.AddAttribute(186, "id", "licence-check");
            builder.AddAttribute(187, "title", L("Ask the RENVOLOR hub now whether the plan is ready (once in 30 seconds)", "Hỏi hub RENVOLOR ngay xem gói đã có chưa (30 giây một lần)"));
            // The click passes fromButton: true, so the check first requires the administrator
            // policy and says so when nothing has arrived.
            builder.AddAttribute(188, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CheckNowAsync(true)));
            builder.AddContent(189, L("I've paid — check now", "Tôi đã trả — kiểm tra ngay"));
            builder.CloseElement();

            builder.OpenElement(191, "button");
            builder.AddAttribute(192, "type", "button");
            builder.AddAttribute(193, "class", "btn btn-outline-secondary btn-sm");
            builder.AddAttribute(194, "id", "licence-cancel");
            builder.AddAttribute(195, "title", L("Stop waiting for this payment", "Thôi chờ khoản thanh toán này"));
            // Cancel only stops the local wait, through CancelWait; no request to the hub is made
            // from this page.
            builder.AddAttribute(196, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelWait));
            builder.AddContent(197, L("Cancel", "Huỷ"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Shown while the first catalogue request is still pending, since the first render happens
        // during that await.
        if (_catalogue is null)
        {
            builder.OpenElement(198, "p");
            builder.AddContent(199, L("Loading the packages…", "Đang tải các gói…"));
            builder.CloseElement();
            return;
        }

        // The error only replaces the shop when the hub reported a problem and no packages came
        // back at all; packages that did arrive still render.
        if (!_catalogue.Ok && _catalogue.Packages.Count == 0)
        {
            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", "alert alert-warning");
            builder.AddAttribute(202, "id", "licence-hub-error");
            builder.AddContent(203, L("The RENVOLOR hub can't be reached right now; try again later.", "Hiện không kết nối được hub RENVOLOR; hãy thử lại sau."));
            builder.AddContent(204, " ");
            builder.OpenElement(205, "span");
            builder.AddAttribute(206, "class", "small text-muted");
            builder.AddContent(207, _catalogue.Error);
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(208, "h2");
        builder.AddAttribute(209, "class", "h5");
        builder.AddAttribute(210, "id", "server-plan-shop-title");
        // Free servers see "Paid plans"; paid servers see "Renew or change your plan".
        builder.AddContent(211, IsFree ? L("Paid plans", "Các gói trả phí") : L("Renew or change your plan", "Gia hạn hoặc đổi gói"));
        builder.CloseElement();

        builder.OpenElement(213, "div");
        builder.AddAttribute(214, "class", "d-flex flex-wrap gap-2 align-items-center mb-3");
        builder.OpenElement(215, "div");
        builder.AddAttribute(216, "class", "btn-group");
        builder.AddAttribute(217, "role", "group");
        builder.AddAttribute(218, "id", "licence-billing");
        // Each lambda captures its own billing value, because foreach variables are fresh per
        // iteration, so each button selects its own period.
        foreach (var (billing, en, vi) in new[] { ("month", "Monthly", "Theo tháng"), ("year", "Yearly", "Theo năm"), ("lifetime", "For good", "Vĩnh viễn") })
        {
            builder.OpenElement(219, "button");
            builder.AddAttribute(220, "type", "button");
            builder.AddAttribute(221, "class", "btn btn-sm " + (_billing == billing ? "btn-primary" : "btn-outline-primary"));
            builder.AddAttribute(222, "title", L("Show the " + en.ToLowerInvariant() + " packages", "Xem các gói " + vi.ToLowerInvariant()));
            builder.AddAttribute(223, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _billing = billing; }));
            builder.AddContent(224, L(en, vi));
            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenElement(226, "select");
        builder.AddAttribute(227, "class", "form-select form-select-sm w-auto");
        builder.AddAttribute(228, "id", "licence-currency");
        builder.AddAttribute(229, "title", L("The currency of the prices", "Đơn vị tiền của giá"));
        // Value, change binder and SetUpdatesAttributeName together make a two-way binding by
        // hand, the same as @bind on the select.
        builder.AddAttribute(230, "value", BindConverter.FormatValue(_currency));
        builder.AddAttribute(231, "onchange", EventCallback.Factory.CreateBinder(this, value => _currency = value!, _currency));
        builder.SetUpdatesAttributeName("value");
        // OrderBy is stable: vnd first, aud second, the rest in the order they first appear in the
        // catalogue.
        foreach (string currency in Currencies())
        {
            builder.OpenElement(232, "option");
            builder.AddAttribute(233, "value", currency);
            builder.AddContent(234, currency.ToUpperInvariant());
            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenElement(236, "button");
        builder.AddAttribute(237, "type", "button");
        builder.AddAttribute(238, "class", "btn btn-sm btn-outline-secondary ms-auto");
        builder.AddAttribute(239, "id", "licence-refresh");
        // The five-minute rule in the title is a promise of the hub client; this button itself
        // sends the fresh request through RefreshPackagesAsync every time.
        builder.AddAttribute(240, "title", L("Ask the RENVOLOR hub for the packages again (once in 5 minutes)", "Hỏi lại hub RENVOLOR các gói (5 phút một lần)"));
        builder.AddAttribute(241, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshPackagesAsync));
        builder.AddContent(242, L("Refresh", "Làm mới"));
        builder.CloseElement();
        builder.CloseElement();

        // The trial card only appears when the catalogue has a trial package, the server has no
        // valid licence and the hub state does not mark the trial as used.
        if (Trial() is { } trial)
        {
            // The trial length falls back to 14 days when the package gives none, and the same
            // value fills all three texts below.
            int days = trial.DurationDays ?? 14;
            builder.OpenElement(243, "div");
            builder.AddAttribute(244, "class", "alert alert-success d-flex align-items-center gap-2");
            builder.AddAttribute(245, "id", "licence-trial");
            builder.OpenElement(246, "span");
            builder.AddContent(247, L(
                $"Try a paid plan free for {days} days: up to {trial.MaxPlayers} players at once, once per computer. Afterwards the server goes back to the Free plan by itself.",
                $"Trải nghiệm gói trả phí miễn phí {days} ngày: tối đa {trial.MaxPlayers} người chơi cùng lúc, mỗi máy một lần. Sau đó server tự quay về gói Miễn phí."));
            builder.CloseElement();

            builder.OpenElement(249, "button");
            builder.AddAttribute(250, "type", "button");
            builder.AddAttribute(251, "class", "btn btn-success btn-sm ms-auto");
            builder.AddAttribute(252, "id", "licence-trial-start");
            // Disabled while another checkout or trial is running, matching the _busy guard in
            // StartTrialAsync.
            builder.AddAttribute(253, "disabled", _busy);
            builder.AddAttribute(254, "title", L($"Start the {days} free days now (once per computer)", $"Bắt đầu {days} ngày miễn phí ngay (mỗi máy một lần)"));
            builder.AddAttribute(255, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, StartTrialAsync));
            builder.AddContent(256, L($"Try it free for {days} days", $"Trải nghiệm miễn phí {days} ngày"));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(257, "div");
        builder.AddAttribute(258, "class", "row row-cols-1 row-cols-md-3 g-3 mb-4");
        builder.AddAttribute(259, "id", "licence-plans");
        // Only plans of the selected billing period that have a price in the selected currency
        // appear, as filtered by Plans().
        foreach (HubLicencePackage package in Plans())
        {
            builder.OpenElement(260, "div");
            builder.AddAttribute(261, "class", "col");
            builder.OpenElement(262, "div");
            // A highlighted package gets a primary-coloured border and, below, a "Suggested"
            // badge.
            builder.AddAttribute(263, "class", "card h-100 licence-package " + (package.Highlight ? "border-primary" : string.Empty));
            builder.AddAttribute(264, "data-package", package.Id);
            builder.OpenElement(265, "div");
            builder.AddAttribute(266, "class", "card-body d-flex flex-column");
            builder.OpenElement(267, "h3");
            builder.AddAttribute(268, "class", "h5");
            // Localized falls back to the English name when the Vietnamese one is empty.
            builder.AddContent(269, Localized(package.NameEn, package.NameVi));
            if (package.Highlight)
            {
                builder.OpenElement(270, "span");
                builder.AddAttribute(271, "class", "badge bg-primary");
                builder.AddContent(272, L("Suggested", "Nên chọn"));
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.OpenElement(274, "p");
            builder.AddAttribute(275, "class", "display-6 mb-1 licence-price");
            // The key cannot be missing, because Plans() only yields packages priced in _currency.
            builder.AddContent(276, PriceText(_currency, package.Prices[_currency]));
            builder.CloseElement();

            builder.OpenElement(278, "p");
            builder.AddAttribute(279, "class", "small text-muted");
            builder.AddContent(280, BillingText(package));
            builder.CloseElement();

            builder.OpenElement(282, "ul");
            builder.AddAttribute(283, "class", "small");
            builder.OpenElement(284, "li");
            builder.AddContent(285, L($"Up to {package.MaxPlayers} players at once", $"Tối đa {package.MaxPlayers} người chơi cùng lúc"));
            builder.CloseElement();
            builder.OpenElement(287, "li");
            // Each season key goes through SeasonText, so unknown keys read as Season 6.3.
            builder.AddContent(288, string.Join(" + ", package.Seasons.Select(SeasonText)));
            builder.CloseElement();
            builder.OpenElement(290, "li");
            builder.AddContent(291, L("Every RENVOLOR update", "Mọi bản cập nhật RENVOLOR"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(293, "p");
            builder.AddAttribute(294, "class", "small");
            builder.AddContent(295, Localized(package.DescriptionEn, package.DescriptionVi));
            builder.CloseElement();

            builder.OpenElement(297, "div");
            builder.AddAttribute(298, "class", "mt-auto d-grid gap-2");
            // Each payment button only renders when the catalogue says that provider is available.
            if (_catalogue.Stripe)
            {
                builder.OpenElement(299, "button");
                builder.AddAttribute(300, "type", "button");
                builder.AddAttribute(301, "class", "btn btn-primary btn-sm licence-buy-card");
                builder.AddAttribute(302, "disabled", _busy);
                builder.AddAttribute(303, "title", L("Pay by card on a secure payment page", "Trả bằng thẻ trên trang thanh toán an toàn"));
                builder.AddAttribute(304, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BuyAsync(package, "stripe")));
                builder.AddContent(305, L("Buy with card", "Mua bằng thẻ"));
                builder.CloseElement();
            }

            // PayOS needs a VND price on the package, because it pays by bank transfer through
            // VietQR.
            if (_catalogue.PayOs && package.Prices.ContainsKey("vnd"))
            {
                builder.OpenElement(306, "button");
                builder.AddAttribute(307, "type", "button");
                builder.AddAttribute(308, "class", "btn btn-outline-primary btn-sm licence-buy-payos");
                builder.AddAttribute(309, "disabled", _busy);
                builder.AddAttribute(310, "title", L("Pay by bank transfer through PayOS (confirmed at once)", "Chuyển khoản qua PayOS (xác nhận ngay)"));
                builder.AddAttribute(311, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BuyAsync(package, "payos")));
                builder.AddContent(312, L("Pay by bank transfer (VietQR)", "Chuyển khoản (VietQR)"));
                builder.CloseElement();
            }

            // The bank button needs a VND price, because BuyAsync always asks for a bank checkout
            // in VND.
            if (_catalogue.Bank && package.Prices.ContainsKey("vnd"))
            {
                builder.OpenElement(313, "button");
                builder.AddAttribute(314, "type", "button");
                builder.AddAttribute(315, "class", "btn btn-outline-secondary btn-sm licence-buy-bank");
                builder.AddAttribute(316, "disabled", _busy);
                builder.AddAttribute(317, "title", L("Transfer to the RENVOLOR developer's bank account; the plan comes once the transfer is confirmed", "Chuyển khoản tới tài khoản của nhà phát triển RENVOLOR; gói về khi chuyển khoản được xác nhận"));
                builder.AddAttribute(318, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BuyAsync(package, "bank")));
                builder.AddContent(319, L("Bank transfer (VietQR)", "Chuyển khoản ngân hàng (VietQR)"));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();

        // A free server sees this note instead of the add-on cards and nothing else is rendered,
        // since add-ons are for servers on a paid plan.
        if (AddOns().Any() && IsFree)
        {
            builder.OpenElement(320, "p");
            builder.AddAttribute(321, "class", "small text-muted");
            builder.AddAttribute(322, "id", "licence-addons-need");
            builder.AddContent(323, L(
                "Add-ons (more players, a bigger plan, moving or a second computer) are for servers on a paid plan.",
                "Gói thêm (thêm người chơi, gói lớn hơn, chuyển máy, máy thứ hai) dành cho server đang dùng gói trả phí."));
            builder.CloseElement();
            return;
        }

        // A paid server with no add-ons in the current currency ends the page after the plans.
        if (!AddOns().Any())
        {
            return;
        }

        builder.OpenElement(324, "h2");
        builder.AddAttribute(325, "class", "h5");
        builder.AddContent(326, L("Add-ons", "Gói thêm"));
        builder.CloseElement();

        builder.OpenElement(328, "div");
        builder.AddAttribute(329, "class", "row row-cols-1 row-cols-md-3 g-3");
        builder.AddAttribute(330, "id", "licence-addons");
        // AddOns() is evaluated again here; it re-filters the catalogue by kind and currency each
        // time.
        foreach (HubLicencePackage addOn in AddOns())
        {
            builder.OpenElement(331, "div");
            builder.AddAttribute(332, "class", "col");
            builder.OpenElement(333, "div");
            builder.AddAttribute(334, "class", "card h-100 licence-package");
            builder.AddAttribute(335, "data-package", addOn.Id);
            builder.OpenElement(336, "div");
            builder.AddAttribute(337, "class", "card-body d-flex flex-column");
            builder.OpenElement(338, "h3");
            builder.AddAttribute(339, "class", "h6");
            builder.AddContent(340, Localized(addOn.NameEn, addOn.NameVi));
            builder.CloseElement();

            builder.OpenElement(342, "p");
            builder.AddAttribute(343, "class", "mb-1 licence-price");
            // The key cannot be missing, because AddOns() only yields add-ons priced in _currency.
            builder.AddContent(344, PriceText(_currency, addOn.Prices[_currency]));
            builder.CloseElement();

            builder.OpenElement(346, "p");
            builder.AddAttribute(347, "class", "small");
            builder.AddContent(348, Localized(addOn.DescriptionEn, addOn.DescriptionVi));
            builder.CloseElement();

            // Folder add-ons show how many folders can still be added, the same count BuyAsync
            // checks before opening a checkout.
            if (addOn.Addon == "folders")
            {
                builder.OpenElement(349, "p");
                // Turns red when this add-on would break the cap, which also disables its buy
                // buttons below.
                builder.AddAttribute(350, "class", "small licence-folders-left " + (ExceedsFolders(addOn) ? "text-danger" : "text-muted"));
                builder.AddAttribute(351, "data-remaining", RemainingFolders);
                builder.AddContent(352, L(
                    $"This plan can add {RemainingFolders} more folder(s) (limit 50).",
                    $"Gói này thêm được {RemainingFolders} folder nữa (giới hạn 50)."));
                builder.CloseElement();
            }

            // The first option has an empty value, which leaves _upgradeTo empty; BuyAsync refuses
            // an upgrade in that state.
            if (addOn.Addon == "upgrade")
            {
                builder.OpenElement(353, "select");
                builder.AddAttribute(354, "class", "form-select form-select-sm mb-2 licence-upgrade-to");
                builder.AddAttribute(355, "title", L("The package to move up to", "Gói muốn nâng lên"));
                builder.AddAttribute(356, "value", BindConverter.FormatValue(_upgradeTo));
                builder.AddAttribute(357, "onchange", EventCallback.Factory.CreateBinder(this, value => _upgradeTo = value!, _upgradeTo));
                builder.SetUpdatesAttributeName("value");
                builder.OpenElement(358, "option");
                builder.AddAttribute(359, "value");
                builder.AddContent(360, L("Move up to…", "Nâng lên gói…"));
                builder.CloseElement();
                // Targets are plans with a higher player limit than the current licence, in any
                // billing period or currency, each Id listed once even if the catalogue repeats
                // it.
                foreach (HubLicencePackage target in UpgradeTargets())
                {
                    builder.OpenElement(361, "option");
                    builder.AddAttribute(362, "value", target.Id);
                    builder.AddContent(363, Localized(target.NameEn, target.NameVi));
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            else if (addOn.Addon is "move" or "second-machine")
            {
                // The move and second-machine cards bind to the same _toMachine field, so an id
                // typed in one shows in the other after the next render.
                builder.OpenElement(364, "input");
                builder.AddAttribute(365, "class", "form-control form-control-sm mb-2 licence-to-machine");
                builder.AddAttribute(366, "maxlength", "64");
                builder.AddAttribute(367, "title", L("The other computer's id, from its Host settings page", "Mã máy kia, lấy ở trang Host settings của máy đó"));
                builder.AddAttribute(368, "placeholder", L("Other computer's id", "Mã máy kia"));
                builder.AddAttribute(369, "value", BindConverter.FormatValue(_toMachine));
                builder.AddAttribute(370, "onchange", EventCallback.Factory.CreateBinder(this, value => _toMachine = value!, _toMachine));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
            }

            builder.OpenElement(371, "div");
            builder.AddAttribute(372, "class", "mt-auto d-grid gap-2");
            if (_catalogue.Stripe)
            {
                builder.OpenElement(373, "button");
                builder.AddAttribute(374, "type", "button");
                builder.AddAttribute(375, "class", "btn btn-outline-primary btn-sm licence-buy-card");
                // Disabled while busy or when the add-on breaks the folder cap; BuyAsync repeats
                // the folder check anyway.
                builder.AddAttribute(376, "disabled", _busy || ExceedsFolders(addOn));
                builder.AddAttribute(377, "title", L("Pay by card on a secure payment page", "Trả bằng thẻ trên trang thanh toán an toàn"));
                builder.AddAttribute(378, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BuyAsync(addOn, "stripe")));
                builder.AddContent(379, L("Buy with card", "Mua bằng thẻ"));
                builder.CloseElement();
            }

            // Add-ons offer card and bank transfer only; there is no PayOS button here, and the
            // bank one needs a VND price.
            if (_catalogue.Bank && addOn.Prices.ContainsKey("vnd"))
            {
                builder.OpenElement(380, "button");
                builder.AddAttribute(381, "type", "button");
                builder.AddAttribute(382, "class", "btn btn-outline-secondary btn-sm licence-buy-bank");
                builder.AddAttribute(383, "disabled", _busy || ExceedsFolders(addOn));
                builder.AddAttribute(384, "title", L("Transfer to the RENVOLOR developer's bank account; the plan comes once the transfer is confirmed", "Chuyển khoản tới tài khoản của nhà phát triển RENVOLOR; gói về khi chuyển khoản được xác nhận"));
                builder.AddAttribute(385, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BuyAsync(addOn, "bank")));
                builder.AddContent(386, L("Bank transfer (VietQR)", "Chuyển khoản ngân hàng (VietQR)"));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the add-on row.
        builder.CloseElement();
    }
}
