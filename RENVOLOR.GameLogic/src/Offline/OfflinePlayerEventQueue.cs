using System.Threading.Channels;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.Offline;

/// <summary>
/// Runs the work queued for an offline player one after the other, outside of the caller.
/// </summary>
public sealed class OfflinePlayerEventQueue
{
    private readonly Channel<Func<ValueTask>> channel = Channel.CreateUnbounded<Func<ValueTask>>(new UnboundedChannelOptions { SingleReader = true });

    private readonly ILogger logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="OfflinePlayerEventQueue"/> class.
    /// </summary>
    /// <param name="logger">The logger of the player, for failed work.</param>
    public OfflinePlayerEventQueue(ILogger logger)
    {
        this.logger = logger;
        _ = Task.Run(this.RunAsync);
    }

    /// <summary>
    /// Queues the work.
    /// </summary>
    /// <param name="action">The work.</param>
    public void Enqueue(Func<ValueTask> action) => this.channel.Writer.TryWrite(action);

    /// <summary>
    /// Ends the queue; work queued later is dropped.
    /// </summary>
    public void Complete() => this.channel.Writer.TryComplete();

    private async Task RunAsync()
    {
        await foreach (var action in this.channel.Reader.ReadAllAsync().ConfigureAwait(false))
        {
            try
            {
                await action().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex, "Queued work of an offline player failed.");
            }
        }
    }
}
