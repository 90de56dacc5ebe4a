namespace RENVOLOR.Persistence.EntityFramework;

using System.Collections;

/// <summary>
/// Provides repositories which read and delete through a context of their own per call.
/// </summary>
internal class RepositoryProvider : IRepositoryProvider
{
    private readonly IPersistenceContextProvider _contextProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="RepositoryProvider"/> class.
    /// </summary>
    /// <param name="contextProvider">The context provider.</param>
    public RepositoryProvider(IPersistenceContextProvider contextProvider)
    {
        this._contextProvider = contextProvider;
    }

    /// <inheritdoc />
    public IRepository GetRepository(Type objectType)
        => (IRepository)Activator.CreateInstance(typeof(GenericRepository<>).MakeGenericType(objectType), this._contextProvider)!;

    /// <inheritdoc />
    public IRepository<T> GetRepository<T>()
        where T : class
        => new GenericRepository<T>(this._contextProvider);

    /// <inheritdoc />
    public TRepository GetRepository<T, TRepository>()
        where T : class
        where TRepository : IRepository
        => this.GetRepository<T>() is TRepository repository
            ? repository
            : throw new NotSupportedException($"There is no repository of type {typeof(TRepository)} for {typeof(T)}.");
}

/// <summary>
/// A repository of the objects of one type.
/// </summary>
/// <typeparam name="T">The data model type or entity class.</typeparam>
internal class GenericRepository<T> : IRepository<T>
    where T : class
{
    private readonly IPersistenceContextProvider _contextProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="GenericRepository{T}"/> class.
    /// </summary>
    /// <param name="contextProvider">The context provider.</param>
    public GenericRepository(IPersistenceContextProvider contextProvider)
    {
        this._contextProvider = contextProvider;
    }

    /// <inheritdoc />
    public async ValueTask<IEnumerable<T>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        using var context = this._contextProvider.CreateNewContext();
        return await context.GetAsync<T>(cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<T?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default)
    {
        using var context = this._contextProvider.CreateNewContext();
        return await context.GetByIdAsync<T>(id, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<bool> DeleteAsync(object obj)
    {
        using var context = this._contextProvider.CreateNewContext();
        context.Attach(obj);
        await context.DeleteAsync(obj).ConfigureAwait(false);
        return await context.SaveChangesAsync().ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<bool> DeleteAsync(Guid id)
    {
        using var context = this._contextProvider.CreateNewContext();
        var obj = await context.GetByIdAsync<T>(id).ConfigureAwait(false);
        if (obj is null)
        {
            return false;
        }

        await context.DeleteAsync(obj).ConfigureAwait(false);
        return await context.SaveChangesAsync().ConfigureAwait(false);
    }

    /// <inheritdoc />
    async ValueTask<object?> IRepository.GetByIdAsync(Guid id, CancellationToken cancellationToken)
        => await this.GetByIdAsync(id, cancellationToken).ConfigureAwait(false);

    /// <inheritdoc />
    async ValueTask<IEnumerable> IRepository.GetAllAsync(CancellationToken cancellationToken)
        => await this.GetAllAsync(cancellationToken).ConfigureAwait(false);
}
