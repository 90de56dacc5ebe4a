/*
 * Shows one account's VIP state in a header card. On each parameter set, OnParametersSetAsync
 * resolves the host time zone, works out whether the operator may open the VIP page, and then
 * reads the account's status through the injected or the production reader. It fills the private
 * fields _zone, _canManage, _status, _loading and _error, and BuildRenderTree reads them to pick,
 * in order, the loading, error, active VIP or no-VIP text. Times are shown in the host zone with
 * an offset label, and all text is English or Vietnamese depending on the current UI culture.
 */
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using System.Globalization;

namespace RENVOLOR.Web.AdminPanel.Components;

/// <summary>
/// The account's current VIP in the editor header: the definition's name and
/// until, or "no VIP", read through <see cref="VipAdminOperations"/>. A failed read shows an
/// error state; the link to the VIP page shows for operators who may open it.
/// </summary>
[Authorize]
public class AccountVipStatus : ComponentBase
{
    /// <summary>
    /// Null both when the read found no VIP and after a failed read; _error is what tells these two
    /// cases apart.
    /// </summary>
    private VipAdminAccount? _status;
    /// <summary>
    /// Starts true so the first render, before the awaited read completes, shows the loading text
    /// rather than "No VIP".
    /// </summary>
    private bool _loading = true;
    private bool _error;
    private bool _canManage;
    /// <summary>
    /// UTC until OnParametersSetAsync resolves the host zone; Local converts every shown time with
    /// this value.
    /// </summary>
    private TimeZoneInfo _zone = TimeZoneInfo.Utc;

    /// <summary>
    /// The login name of the account to read.
    /// </summary>
    [Parameter, EditorRequired]
    public string LoginName { get; set; } = string.Empty;

    /// <summary>The view read; <see langword="null"/> is the production
    /// <see cref="VipAdminOperations.ReadAccountStatusAsync"/>; tests substitute their fake.</summary>
    [Parameter]
    public Func<string, CancellationToken, ValueTask<VipAdminAccount?>>? Reader { get; set; }

    /// <summary>Operator policies admitted at render; <see langword="null"/> is the production
    /// lookup of the signed-in user's access, tests substitute.</summary>
    [Parameter]
    public IReadOnlySet<string>? AllowedPolicies { get; set; }

    [CascadingParameter]
    private Task<AuthenticationState>? AuthenticationStateTask { get; set; }

    [Inject]
    private IServiceProvider Services { get; set; } = null!;

    protected override async Task OnParametersSetAsync()
    {
        _zone = RENVOLOR.Interfaces.HostSettings.ResolveTimeZone(ReadZoneId());
        var allowed = AllowedPolicies;
        // The lookup runs only when no AllowedPolicies were passed, a cascading authentication
        // state exists and an IAuthorizationService is registered; otherwise allowed stays null
        // and the manage link is hidden.
        if (allowed is null && AuthenticationStateTask is not null &&
            Services.GetService(typeof(IAuthorizationService)) is IAuthorizationService authorization)
        {
            var state = await AuthenticationStateTask.ConfigureAwait(true);
            allowed = await AdminNavAccess.AllowedPoliciesAsync(authorization, state.User)
                .ConfigureAwait(true);
        }
        _canManage = allowed is not null && AdminNavAccess.CanOpenUrl("vip", allowed);

        // Reset on every parameter set, so a changed LoginName shows loading again and clears an
        // earlier error.
        _loading = true;
        _error = false;
        try
        {
            // A supplied Reader wins. Otherwise the operations service is resolved here, so a
            // missing registration throws inside the try and becomes the error state. The default
            // token means this read is never cancelled from here.
            _status = await (Reader ?? Services.GetRequiredService<VipAdminOperations>()
                .ReadAccountStatusAsync)(LoginName, default).ConfigureAwait(true);
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            // Cancellation propagates uncaught; any other failure drops the status and marks the
            // error.
            _status = null;
            _error = true;
        }
        finally
        {
            // Runs on success, failure and cancellation alike, so the loading text never stays
            // after the read ends.
            _loading = false;
        }
    }

    /// <summary>The host's time zone from its persisted settings, or <see langword="null"/> when
    /// unreadable so the clock falls back to UTC.</summary>
    private string? ReadZoneId()
    {
        try
        {
            // A missing settings service also yields null. Only I/O, access and JSON errors are
            // caught here; any other exception escapes into OnParametersSetAsync.
            return (Services.GetService(typeof(IHostSettingsService)) as IHostSettingsService)
                ?.Load().TimeZoneId;
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or
            System.Text.Json.JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Compares only the language part, so "vi-VN" gets the Vietnamese text and any other culture,
    /// such as "fr-FR", gets English.
    /// </summary>
    private static string L(string en, string vi) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            .Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    private string Local(DateTime utc)
    {
        // SpecifyKind marks the value as UTC so the conversion does not reject or reinterpret a
        // value whose Kind is Local or Unspecified. For example, 17:30 UTC in a +07:00 zone prints
        // as 00:30 of the next day.
        var local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), _zone);
        return local.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + " (" +
            RENVOLOR.Web.AdminPanel.Components.Layout.HostClock.OffsetLabel(_zone.GetUtcOffset(utc)) + ")";
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.AddAttribute(2, "id", "account-vip-status");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body d-flex flex-wrap align-items-center gap-2 py-2");
        builder.AddMarkupContent(5, "<strong>VIP:</strong>");

        // Error is checked before status, so a failed read never shows a stale or empty VIP badge.
        if (_loading)
        {
            RenderState(builder, 6, "text-muted", L("Loading...", "Đang tải..."));
        }
        else if (_error)
        {
            RenderState(builder, 7, "text-muted", L("The VIP status could not be read.", "Không đọc được trạng thái VIP."));
        }
        else if (_status is { } status)
        {
            RenderState(builder, 8, "badge text-bg-warning", L(status.NameEn, status.NameVi));
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "id", "account-vip-until");
            builder.AddContent(11, L("until", "đến"));
            builder.AddContent(12, " ");
            builder.AddContent(13, Local(status.UntilUtc));
            builder.CloseElement();
        }
        else
        {
            RenderState(builder, 14, "text-muted", L("No VIP", "Không có VIP"));
        }

        if (_canManage)
        {
            builder.OpenElement(15, "a");
            builder.AddAttribute(16, "class", "btn btn-sm btn-outline-primary ms-auto");
            builder.AddAttribute(17, "href", "vip");
            builder.AddAttribute(18, "id", "account-vip-manage");
            builder.AddAttribute(19, "title", L("Grant, extend or remove VIP on the VIP page", "Cấp, gia hạn hoặc gỡ VIP ở trang VIP"));
            builder.AddContent(20, L("Manage VIP", "Quản lý VIP"));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private static void RenderState(RenderTreeBuilder builder, int sequence, string cssClass, string text)
    {
        // The region gives each call its own sequence space, so the four branches can share the
        // inner numbers 0-3 while the outer sequence tells them apart.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", cssClass);
        // Every state span carries the same id; that is possible because only one branch renders
        // at a time.
        builder.AddAttribute(2, "id", "account-vip-state");
        builder.AddContent(3, text);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
