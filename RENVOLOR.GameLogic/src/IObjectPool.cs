namespace RENVOLOR.GameLogic;

/// <summary>
/// A pool of reusable objects.
/// </summary>
/// <typeparam name="T">The type of the pooled objects.</typeparam>
public interface IObjectPool<T>
    where T : class
{
    /// <summary>
    /// Gets an object, waiting until one is free.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The object.</returns>
    ValueTask<T> GetAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets an object, blocking until one is free.
    /// </summary>
    /// <returns>The object.</returns>
    T Get();

    /// <summary>
    /// Gives an object back to the pool.
    /// </summary>
    /// <param name="obj">The object.</param>
    void Return(T obj);
}
