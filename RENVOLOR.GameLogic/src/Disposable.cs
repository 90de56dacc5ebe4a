namespace RENVOLOR.GameLogic;

/// <summary>
/// Generic class for disposables.
/// </summary>
public class Disposable : IDisposable
{
    #region Destructors.

    /// <summary>
    /// Class <see cref="Disposable"/> destructor.
    /// </summary>
    ~Disposable() => Dispose(false);

    #endregion

    #region Properties.

    /// <summary>
    /// Check if disposed.
    /// </summary>
    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Check if disposing.
    /// </summary>
    public bool IsDisposing { get; private set; }

    #endregion

    #region Methods.

    /// <summary>
    /// Disposes all the unmanaged data.
    /// </summary>
    public void Dispose()
    {
        // Dispose required resourced if not disposed.
        if (!IsDisposed && !IsDisposing)
        {
            // Mark disposing.
            IsDisposing = true;

            // IsDisposing stops a re-entrant Dispose call made from within Dispose(true). If
            // Dispose(true) throws, IsDisposed stays false and the finally block clears
            // IsDisposing, so a later call can retry. Finalization is not suppressed in that case,
            // so the finalizer still calls Dispose(false).
            try
            {
                // Dispose resources.
                Dispose(true);

                // Mark as disposed.
                IsDisposed = true;
            }
            finally
            {
                // Unmark disposing;
                IsDisposing = false;
            }
        }

        // Supress finalization.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Defines how to clean unmanaged resources for inherited classes.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }

    #endregion
}
