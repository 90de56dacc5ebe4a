/*
 * Pools objects and also limits how many are out at once. A semaphore sized to the retained count
 * is taken by each Get or GetAsync and released by Return, so a caller waits while all permits are
 * held. The default size is twice the processor count, for example 16 on an 8-core machine.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.ObjectPool;

namespace RENVOLOR.GameLogic.Pooling;

internal sealed class ObjectPool<T> : DefaultObjectPool<T>, RENVOLOR.GameLogic.IObjectPool<T>, IDisposable where T : class
{
    private readonly SemaphoreSlim _semaphore;

    public ObjectPool(IPooledObjectPolicy<T> policy, int maximumRetained)
        : base(policy, maximumRetained)
    {
        _semaphore = new SemaphoreSlim(maximumRetained, maximumRetained);
    }

    public ObjectPool(IPooledObjectPolicy<T> policy)
        : base(policy, DefaultMaximumRetained)
    {
        _semaphore = new SemaphoreSlim(DefaultMaximumRetained, DefaultMaximumRetained);
    }

    public static int DefaultMaximumRetained => Environment.ProcessorCount * 2;

    public async ValueTask<T> GetAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
        // Cancellation throws before anything is taken from the pool.
        await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
        return base.Get();
    }

    public override T Get()
    {
        _semaphore.Wait();
        return base.Get();
    }

    public override void Return(T obj)
    {
        base.Return(obj);
        _semaphore.Release();
    }

    public void Dispose()
    {
        _semaphore.Dispose();
    }
}
