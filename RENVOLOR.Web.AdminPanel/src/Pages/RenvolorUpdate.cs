using System.Globalization;
using System.Net.Http.Json;
using System.Text.Json;
using RENVOLOR.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Admin panel card that checks for a newer RENVOLOR release and installs it.
///
/// RENVOLOR cannot replace its own files while it runs, so the work is done by the
/// launcher, which stays up while RENVOLOR restarts. The launcher is reached on the
/// loopback port taken from the host settings (default 8080). The request
/// carries the setup token when one is set in the environment.
/// </summary>
[Authorize]
public partial class RenvolorUpdate : IDisposable
{
    /// <summary>
    /// Overrides the launcher's base address, for tests.
    /// </summary>
    internal static Func<string?>? LauncherUrlForTests { get; set; }

    /// <summary>
    /// Matches any Vietnamese UI culture, for example vi-VN.
    /// </summary>
    private static bool IsVietnamese => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi";
    private static string LauncherUrl =>
        LauncherUrlForTests?.Invoke()
        ?? $"http://127.0.0.1:{HostSettingsStore.TryLoad(HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory))?.WebPort ?? 8080}";

    private readonly CancellationTokenSource _stop = new();
    /// <summary>
    /// Shared by every open page. A timeout surfaces as TaskCanceledException, which the callers
    /// catch.
    /// </summary>
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(20) };
    private Status? _status;
    private string? _error;
    // Ask before starting: the update stops the game for everyone connected, so
    // it is a two-step button rather than a single click.
    private bool _confirm;
    public void Dispose()
    {
        _stop.Cancel();
        _stop.Dispose();
    }

    protected override async Task OnInitializedAsync()
    {
        // The first load asks the launcher to look for a newer release.
        await RefreshAsync(check: true);
        // Not awaited: the loop runs for the page's lifetime and ends when Dispose cancels _stop.
        _ = PollAsync();
    }

    private static string L(string en, string vi) => IsVietnamese ? vi : en;

    private async Task PollAsync()
    {
        try
        {
            while (!_stop.IsCancellationRequested)
            {
                await Task.Delay(TimeSpan.FromSeconds(3), _stop.Token);
                // Only while work is in flight; an idle page does not phone home.
                if (_status?.State is "downloading" or "installing")
                {
                    // Without check, this only reads progress and does not ask the launcher to
                    // look for a newer release.
                    await RefreshAsync(check: false);
                }
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    /// <summary>
    /// Builds a request to the launcher's control endpoint, carrying the setup
    /// token from the environment variable when one is set.
    /// </summary>
    private static HttpRequestMessage CreateControlRequest(HttpMethod method, string uri)
    {
        var request = new HttpRequestMessage(method, new Uri(uri));
        var token = Environment.GetEnvironmentVariable("RENVOLOR_HOST_SETUP_TOKEN");
        if (!string.IsNullOrEmpty(token))
        {
            request.Headers.TryAddWithoutValidation("X-RENVOLOR-Host-Token", token);
        }
        return request;
    }

    private async Task RefreshAsync(bool check)
    {
        try
        {
            using var request = CreateControlRequest(
                HttpMethod.Get,
                $"{LauncherUrl}/api/control/update{(check ? "?check=1" : string.Empty)}");
            using var response = await Http.SendAsync(request, _stop.Token);
            // A non-success status becomes HttpRequestException and lands in the catch below.
            response.EnsureSuccessStatusCode();
            _status = await response.Content.ReadFromJsonAsync<Status>(_stop.Token);
            _error = null;
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or JsonException)
        {
            // While RENVOLOR is restarting the launcher is unreachable for a few
            // seconds — that is expected, not an error to show.
            if (_status?.State != "installing")
            {
                _error = L(
                    "The launcher doesn't answer (is RENVOLOR started from its folder?).",
                    "Chương trình khởi động không trả lời (RENVOLOR có được mở từ thư mục của nó không?).");
            }
        }

        // PollAsync calls this outside the renderer's context, so the re-render must be marshalled
        // through InvokeAsync.
        await InvokeAsync(StateHasChanged);
    }

    private async Task StartAsync()
    {
        // Cleared first so the confirm buttons go away whether the request succeeds or fails.
        _confirm = false;
        try
        {
            using var request = CreateControlRequest(HttpMethod.Post, $"{LauncherUrl}/api/control/update");
            using var response = await Http.SendAsync(request, _stop.Token);
            if (!response.IsSuccessStatusCode)
            {
                // The launcher's response body is shown to the admin as the error text.
                _error = await response.Content.ReadAsStringAsync(_stop.Token);
                return;
            }
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            _error = ex.Message;
        }

        // Without check, so the card quickly shows the launcher's new state, such as
        // "downloading".
        await RefreshAsync(check: false);
    }

    /// <summary>
    /// What the admin panel needs to know about the update, from the launcher's
    /// <c>/api/control/update</c>. <c>OfferProblem</c> is set when the launcher
    /// refused the offered release: the page says "refused" and keeps showing
    /// the current version, since an update that would not be installed is not
    /// an "already up to date".
    /// <c>OfferSigned</c>: a valid signature came with it, so the page shows a
    /// "signed" badge.
    /// </summary>
    internal sealed record Status(
        string Current,
        string Latest,
        string Notes,
        bool Available,
        string State,
        int Percent,
        string? Message,
        long DownloadBytes,
        int ChangedFiles,
        string? OfferProblem = null,
        bool OfferSigned = false);
}
