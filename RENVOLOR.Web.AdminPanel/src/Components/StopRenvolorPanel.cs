/*
 * Renders an admin-panel card that asks the operator to confirm, then POSTs a shutdown request to
 * the launcher and shows the outcome as a toast. Two flags pick what the card shows: the initial
 * button, a confirm/cancel pair, or a final status line once the launcher has accepted.
 * StopRenvolorAsync is the only code that sends the request, and it only runs from the confirm
 * button.
 */
using System.Globalization;
using System.Net.Http;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RENVOLOR.Web.AdminPanel.Components;

/// <summary>
/// The Control page's card that stops the host for good, like closing the
/// console window did before. The operator confirms before the request goes out.
/// </summary>
[Authorize]
public class StopRenvolorPanel : ComponentBase
{
    // Its own client with a short timeout.
    private static readonly HttpClient Http = new()
    {
        Timeout = TimeSpan.FromSeconds(10),
    };

    /// <summary>
    /// Set by the first button and cleared by Cancel or when the request starts; it only matters
    /// while _stopped is false.
    /// </summary>
    private bool _confirmStop;
    /// <summary>
    /// Once set, it is never cleared, so the card keeps showing the stopping message until the
    /// component is torn down.
    /// </summary>
    private bool _stopped;

    /// <summary>Where to send the request; the host's own address when none is given.</summary>
    [Parameter] public Uri? ShutdownAddress { get; set; }

    /// <summary>The launcher's shutdown address on this machine, taken from the host's settings.</summary>
    internal static Uri LocalShutdownAddress =>
        new($"http://127.0.0.1:{HostSettingsStore.TryLoad(HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory))?.WebPort ?? 8080}/api/control/shutdown");

    /// <summary>The HTTP client to use; the shared one when none is given.</summary>
    [Parameter] public HttpClient? Client { get; set; }

    [Inject] private IToastService ToastService { get; set; } = null!;

    /// <summary>Picks the Vietnamese text when the UI culture is Vietnamese, the English one otherwise.</summary>
    private static string L(string en, string vi) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <inheritdoc/>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per call site, and each branch below has its own range, so
        // the renderer's diff can tell the three states apart.
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.AddAttribute(2, "id", "server-control-stop");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");

        builder.OpenElement(5, "h2");
        builder.AddAttribute(6, "class", "h5");
        builder.AddContent(7, L("Stop RENVOLOR", "Tắt RENVOLOR"));
        builder.CloseElement();
        builder.AddMarkupContent(8, "\n        ");

        builder.OpenElement(9, "p");
        builder.AddAttribute(10, "class", "mb-2");
        builder.AddContent(11, L(
            "Stops the game, the database and the launcher of this computer, like closing the old window. Everyone is disconnected. Start RENVOLOR again from its folder.",
            "Tắt game, cơ sở dữ liệu và chương trình khởi động trên máy này, như đóng cửa sổ cũ. Mọi người bị ngắt kết nối. Mở lại RENVOLOR từ thư mục của nó."));
        builder.CloseElement();
        builder.AddMarkupContent(12, "\n        ");

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "d-flex flex-wrap gap-2 align-items-center");
        // _stopped is checked before _confirmStop, so the status line wins even if both flags were
        // somehow set.
        if (_stopped)
        {
            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "class", "text-muted");
            builder.AddAttribute(17, "id", "server-control-stopped");
            builder.AddAttribute(18, "role", "status");
            builder.AddContent(19, L(
                "RENVOLOR is stopping. Start it again from its folder.",
                "RENVOLOR đang tắt. Mở lại từ thư mục của nó."));
            builder.CloseElement();
        }
        else if (_confirmStop)
        {
            builder.OpenElement(20, "span");
            builder.AddContent(21, L("Stop the game for everyone?", "Tắt game cho mọi người?"));
            builder.CloseElement();
            builder.AddMarkupContent(22, "\n                ");

            builder.OpenElement(23, "button");
            builder.AddAttribute(24, "type", "button");
            builder.AddAttribute(25, "class", "btn btn-sm btn-danger");
            builder.AddAttribute(26, "id", "server-control-stop-yes");
            builder.AddAttribute(27, "title", L("Yes, stop RENVOLOR", "Có, tắt RENVOLOR"));
            builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, StopRenvolorAsync));
            builder.AddContent(29, L("Stop", "Tắt"));
            builder.CloseElement();
            builder.AddMarkupContent(30, "\n                ");

            builder.OpenElement(31, "button");
            builder.AddAttribute(32, "type", "button");
            builder.AddAttribute(33, "class", "btn btn-sm btn-secondary");
            builder.AddAttribute(34, "id", "server-control-stop-cancel");
            builder.AddAttribute(35, "title", L("Keep RENVOLOR running", "Giữ RENVOLOR chạy"));
            // Handlers made through EventCallback re-render the component afterwards, so clearing
            // the flag is enough to bring back the first button.
            builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _confirmStop = false; }));
            builder.AddContent(37, L("Cancel", "Huỷ"));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(38, "button");
            builder.AddAttribute(39, "type", "button");
            builder.AddAttribute(40, "class", "btn btn-sm btn-outline-danger");
            builder.AddAttribute(41, "id", "server-control-stop-button");
            builder.AddAttribute(42, "title", L(
                "Stop the game, the database and the launcher",
                "Tắt game, cơ sở dữ liệu và chương trình khởi động"));
            builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _confirmStop = true; }));
            builder.AddContent(44, L("Stop RENVOLOR", "Tắt RENVOLOR"));
            builder.CloseElement();
        }

        // These close, in order, the flex div, the card-body div and the section.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private async Task StopRenvolorAsync()
    {
        // This is cleared before the first await, so the confirm pair is replaced by the initial
        // button while the request is pending and cannot be clicked twice.
        _confirmStop = false;

        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, ShutdownAddress ?? LocalShutdownAddress);
            // If the variable is unset or empty, the request goes out without the token header.
            var hostToken = Environment.GetEnvironmentVariable("RENVOLOR_HOST_SETUP_TOKEN");
            if (!string.IsNullOrEmpty(hostToken))
            {
                request.Headers.TryAddWithoutValidation("X-RENVOLOR-Host-Token", hostToken);
            }

            // Continuing on the captured context keeps the flag change and the toast on the
            // component's renderer context.
            using var response = await (Client ?? Http).SendAsync(request).ConfigureAwait(true);

            // Only a 2xx status counts as accepted. On any other status _stopped stays false, and
            // the initial button is shown again.
            if (response.IsSuccessStatusCode)
            {
                _stopped = true;
                ToastService.ShowSuccess(L(
                    "RENVOLOR is stopping: the game, the database and the launcher.",
                    "RENVOLOR đang tắt: game, cơ sở dữ liệu và chương trình khởi động."));
                return;
            }

            // The numeric status goes into the message; for example, a 403 answer reads "The
            // launcher answered 403."
            ToastService.ShowError(L(
                $"The launcher answered {(int)response.StatusCode}.",
                $"Chương trình khởi động trả lời {(int)response.StatusCode}."));
        }
        catch (Exception exc) when (exc is HttpRequestException or TaskCanceledException)
        {
            // A request that runs past the 10-second limit surfaces as TaskCanceledException and
            // ends here. Any other exception type is not caught by this method.
            ToastService.ShowError(L(
                "The launcher didn't answer (is RENVOLOR started from its folder?).",
                "Chương trình khởi động không trả lời (RENVOLOR có được mở từ thư mục của nó không?)."));
        }
    }
}
