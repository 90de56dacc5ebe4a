using System;
using System.Threading.Tasks;

namespace RENVOLOR.GameLogic;

public class AsyncDisposable : Disposable, IAsyncDisposable
{
    private bool m_IsDisposing = false;
    /// <summary>
    /// Reports true while DisposeAsync is running or whenever the base class reports disposing.
    /// </summary>
    public new bool IsDisposing
    {
        get => m_IsDisposing || base.IsDisposing;
        private set => m_IsDisposing = value;
    }

    public async ValueTask DisposeAsync()
    {
        // Skips work once disposed and blocks re-entrant calls made during cleanup.
        if (!IsDisposed && !IsDisposing)
        {
            IsDisposing = true;

            try
            {
                // Async cleanup runs first, then the synchronous Dispose.
                await DisposeAsyncCore().ConfigureAwait(false);
                Dispose();
            }
            finally
            {
                // Clears the flag even when cleanup throws.
                IsDisposing = false;
            }
        }
    }
    
    /// <summary>
    /// Does nothing by default; subclasses override to add async cleanup.
    /// </summary>
    protected virtual ValueTask DisposeAsyncCore() => ValueTask.CompletedTask;
}
