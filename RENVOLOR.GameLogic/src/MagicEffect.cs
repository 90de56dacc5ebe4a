using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic;

/// <summary>
/// An active magic effect, e.g. a buff, whose power-up elements apply to the attributes of its owner for a duration.
/// </summary>
public class MagicEffect : IAsyncDisposable
{
    private CancellationTokenSource expiration = new();

    private bool disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="MagicEffect"/> class.
    /// </summary>
    /// <param name="duration">The duration; <see cref="Timeout.InfiniteTimeSpan"/> for no end.</param>
    /// <param name="definition">The definition.</param>
    /// <param name="powerUpElements">The power-up elements with their target attributes.</param>
    public MagicEffect(TimeSpan duration, MagicEffectDefinition definition, IEnumerable<ElementWithTarget> powerUpElements)
    {
        this.Duration = duration;
        this.Definition = definition;
        this.PowerUpElements = powerUpElements.ToList();
    }

    /// <summary>
    /// Is raised when the effect ended, by its time running out or by being disposed.
    /// </summary>
    public event Func<MagicEffect, ValueTask>? EffectTimeOut;

    /// <summary>
    /// Gets the definition.
    /// </summary>
    public MagicEffectDefinition Definition { get; }

    /// <summary>
    /// Gets the duration.
    /// </summary>
    public TimeSpan Duration { get; }

    /// <summary>
    /// Gets the power-up elements with their target attributes.
    /// </summary>
    public IReadOnlyList<ElementWithTarget> PowerUpElements { get; }

    /// <summary>
    /// Gets the id of the effect, the number of its definition.
    /// </summary>
    public short Id => this.Definition.Number;

    /// <summary>
    /// Starts the timer which ends the effect after its duration.
    /// </summary>
    internal void Start()
    {
        if (this.Duration <= TimeSpan.Zero || this.Duration == Timeout.InfiniteTimeSpan)
        {
            return;
        }

        _ = Task.Delay(this.Duration, this.expiration.Token).ContinueWith(
            async t =>
            {
                if (!t.IsCanceled)
                {
                    await this.DisposeAsync().ConfigureAwait(false);
                }
            },
            TaskScheduler.Default);
    }

    /// <summary>
    /// Starts the duration anew, so that the effect ends a full duration from now.
    /// </summary>
    public void ResetTimer()
    {
        if (this.disposed)
        {
            return;
        }

        var previous = Interlocked.Exchange(ref this.expiration, new CancellationTokenSource());
        previous.Cancel();
        previous.Dispose();
        this.Start();
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        if (this.disposed)
        {
            return;
        }

        this.disposed = true;
        await this.expiration.CancelAsync().ConfigureAwait(false);
        this.expiration.Dispose();
        if (this.EffectTimeOut is { } timeOut)
        {
            await timeOut(this).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// A power-up element with the attribute it applies to.
    /// </summary>
    /// <param name="Element">The element.</param>
    /// <param name="Target">The target attribute.</param>
    public sealed record ElementWithTarget(IElement Element, AttributeDefinition Target);
}
