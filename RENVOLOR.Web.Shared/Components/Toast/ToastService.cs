/*
 * Keeps a lock-guarded list of toasts: each Show call adds one, raises ToastsChanged and starts a
 * delay that removes it after Timeout. Disposing cancels pending delays, so those toasts are not
 * removed and no further event is raised for them.
 */
namespace RENVOLOR.Web.Shared.Components.Toast;

/// <summary>
/// Keeps the toasts of one circuit; each toast disappears after <see cref="Timeout"/>.
/// </summary>
public sealed class ToastService : IToastService, IDisposable
{
    private readonly List<ToastMessage> _toasts = new();
    private readonly CancellationTokenSource _disposed = new();

    /// <summary>
    /// Gets or sets how long a toast is shown.
    /// </summary>
    public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(5);

    /// <inheritdoc />
    public event Action? ToastsChanged;

    /// <inheritdoc />
    public IReadOnlyList<ToastMessage> Toasts
    {
        get
        {
            lock (this._toasts)
            {
                // Returns a copy taken under the lock, so callers can enumerate it while timers
                // change the list.
                return this._toasts.ToList();
            }
        }
    }

    /// <inheritdoc />
    public void ShowInfo(string message, string? heading = null) => this.Show(ToastLevel.Info, message, heading ?? "Info");

    /// <inheritdoc />
    public void ShowSuccess(string message, string? heading = null) => this.Show(ToastLevel.Success, message, heading ?? "Success");

    /// <inheritdoc />
    public void ShowWarning(string message, string? heading = null) => this.Show(ToastLevel.Warning, message, heading ?? "Warning");

    /// <inheritdoc />
    public void ShowError(string message, string? heading = null) => this.Show(ToastLevel.Error, message, heading ?? "Error");

    /// <inheritdoc />
    public void Remove(ToastMessage toast)
    {
        bool removed;
        lock (this._toasts)
        {
            // ToastMessage is a record, so removal matches by value: of two toasts with equal
            // level, heading and message, the first one is removed.
            removed = this._toasts.Remove(toast);
        }

        if (removed)
        {
            this.ToastsChanged?.Invoke();
        }
    }

    /// <inheritdoc />
    public void Dispose()
    {
        this._disposed.Cancel();
        this._disposed.Dispose();
    }

    private void Show(ToastLevel level, string message, string heading)
    {
        var toast = new ToastMessage(level, heading, message);
        lock (this._toasts)
        {
            this._toasts.Add(toast);
        }

        this.ToastsChanged?.Invoke();
        _ = this.RemoveLaterAsync(toast);
    }

    private async Task RemoveLaterAsync(ToastMessage toast)
    {
        try
        {
            // Timeout is read when the delay starts. Because of ConfigureAwait(false), Remove and
            // ToastsChanged may run on a thread-pool thread, so subscribers must marshal to their
            // own context.
            await Task.Delay(this.Timeout, this._disposed.Token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return;
        }

        this.Remove(toast);
    }
}
