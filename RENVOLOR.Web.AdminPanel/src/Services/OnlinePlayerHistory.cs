using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Operations;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Samples the number of online players of the game servers at a fixed interval and keeps the samples of
/// the last <see cref="Window"/>, for the dashboard chart.
/// </summary>
public sealed class OnlinePlayerHistory : BackgroundService
{
    /// <summary>The time between two samples.</summary>
    public static readonly TimeSpan SampleInterval = TimeSpan.FromMinutes(5);

    /// <summary>The time span which the kept samples cover.</summary>
    public static readonly TimeSpan Window = TimeSpan.FromHours(24);

    private readonly IServiceProvider _serviceProvider;
    private readonly Queue<PlayerCountSample> _samples = new();
    private readonly object _lock = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="OnlinePlayerHistory"/> class.
    /// </summary>
    /// <param name="serviceProvider">The service provider which holds the list of servers.</param>
    public OnlinePlayerHistory(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    /// <summary>Occurs when a sample was added.</summary>
    public event EventHandler? SampleAdded;

    /// <summary>Gets the kept samples, oldest first.</summary>
    /// <returns>The samples.</returns>
    public IReadOnlyList<PlayerCountSample> GetSamples()
    {
        lock (_lock)
        {
            return _samples.ToArray();
        }
    }

    /// <summary>Adds a sample and drops the ones older than the window.</summary>
    /// <param name="timestamp">The time of the sample, in UTC.</param>
    /// <param name="playerCount">The number of online players.</param>
    public void AddSample(DateTime timestamp, int playerCount)
    {
        lock (_lock)
        {
            _samples.Enqueue(new PlayerCountSample(timestamp, playerCount));
            while (_samples.Peek().Timestamp < timestamp - Window)
            {
                _samples.Dequeue();
            }
        }

        SampleAdded?.Invoke(this, EventArgs.Empty);
    }

    /// <inheritdoc />
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        using var timer = new PeriodicTimer(SampleInterval);
        do
        {
            var servers = _serviceProvider.GetService<IList<IManageableServer>>() ?? [];
            AddSample(DateTime.UtcNow, ServerStatistics.GetOnlinePlayerCount(servers));
        }
        while (await timer.WaitForNextTickAsync(stoppingToken).ConfigureAwait(false));
    }
}
