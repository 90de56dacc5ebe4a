namespace RENVOLOR.Launcher;

/// <summary>
/// Caches the latest release link so repeated lookups do not each reach the
/// release source.
/// </summary>
/// <remarks>
/// <para>
/// A found link is kept for an hour.
/// </para>
/// <para>
/// A failure caches NULL — an honest "no link", never a wrong one — for a
/// much shorter period, so a blocked source is not asked on every request,
/// while a transient outage still recovers without a restart.
/// </para>
/// </remarks>
internal sealed class LatestReleaseCache
{
    public static readonly TimeSpan Fresh = TimeSpan.FromHours(1);
    public static readonly TimeSpan AfterFailure = TimeSpan.FromMinutes(5);

    private readonly SemaphoreSlim _gate = new(1, 1);
    private string? _link;
    private DateTime _until = DateTime.MinValue;

    /// <summary>
    /// The caller supplies the clock, so expiry follows nowUtc and not the system time.
    /// </summary>
    public async Task<string?> GetAsync(Func<Task<string?>> fetch, DateTime nowUtc)
    {
        // Fast path without the gate: a concurrent miss that wins it refreshes
        // the value the losers read, so a burst asks the source once.
        if (nowUtc < _until)
        {
            return _link;
        }

        await _gate.WaitAsync().ConfigureAwait(false);
        try
        {
            // A caller that queued on the gate during a refresh returns the fresh value instead of
            // fetching again.
            if (nowUtc < _until)
            {
                return _link;
            }

            // If fetch throws, nothing is cached and the gate is still released, so the next call
            // fetches again.
            var link = await fetch().ConfigureAwait(false);
            _link = link;
            // Expiry counts from nowUtc as passed in, before the wait and the fetch. A fetch that
            // takes 30 s leaves a found link 59.5 minutes of life.
            _until = nowUtc + (_link is null ? AfterFailure : Fresh);
            return _link;
        }
        finally
        {
            _gate.Release();
        }
    }
}
