/*
 * Holds one dialog at a time. ShowAsync stores the title, content and a completion source, then
 * returns a task that Close completes with its argument. The loading indicator is a counter: each
 * ShowLoadingIndicator call adds one, disposing its scope subtracts one, and IsLoading is true
 * while any scope is open.
 */
using Microsoft.AspNetCore.Components;
using RENVOLOR.Web.Shared.Components.Modal;

namespace RENVOLOR.Web.Shared.Services;

/// <summary>
/// The <see cref="IModalService"/> of one circuit.
/// </summary>
public sealed class ModalService : IModalService
{
    private TaskCompletionSource<bool>? _result;
    private int _loadingCount;

    /// <inheritdoc />
    public event Action? Changed;

    /// <inheritdoc />
    public string? Title { get; private set; }

    /// <inheritdoc />
    public RenderFragment? Content { get; private set; }

    /// <inheritdoc />
    public bool IsLoading => Volatile.Read(ref this._loadingCount) > 0;

    /// <inheritdoc />
    public Task<bool> ShowAsync(string title, RenderFragment content)
    {
        // A dialog which is still open counts as cancelled when another one replaces it.
        this._result?.TrySetResult(false);
        // Keeps awaiting code from running inline inside TrySetResult, that is, inside Close or
        // the next ShowAsync.
        var result = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        this._result = result;
        this.Title = title;
        this.Content = content;
        this.Changed?.Invoke();
        return result.Task;
    }

    /// <inheritdoc />
    public void Close(bool confirmed)
    {
        var result = this._result;
        this._result = null;
        this.Title = null;
        this.Content = null;
        this.Changed?.Invoke();
        // Completes only after the state is cleared, so a continuation that opens a new dialog is
        // not wiped out.
        result?.TrySetResult(confirmed);
    }

    /// <inheritdoc />
    public IDisposable ShowLoadingIndicator()
    {
        Interlocked.Increment(ref this._loadingCount);
        this.Changed?.Invoke();
        return new LoadingScope(this);
    }

    private sealed class LoadingScope : IDisposable
    {
        private ModalService? _service;

        public LoadingScope(ModalService service) => this._service = service;

        public void Dispose()
        {
            // Swapping in null makes a second Dispose do nothing, so each scope decrements only
            // once.
            if (Interlocked.Exchange(ref this._service, null) is { } service)
            {
                Interlocked.Decrement(ref service._loadingCount);
                service.Changed?.Invoke();
            }
        }
    }
}
