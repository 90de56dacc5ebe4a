/*
 * Loads one owner of TOwner into a context of its own and answers lookups of the objects that
 * belong to it. GetOwnerAsync loads the owner under an async lock and reuses it when the id fits.
 * Get builds an id index lazily from TypeToEnumerables, while GetAll reads one type's objects
 * directly; both throw until an owner is loaded. InvalidateAsync drops the owner, the index and
 * the context so that the next access loads anew, and Dispose also disposes the context.
 */
using System.Collections;
using Microsoft.Extensions.Logging;
using Nito.AsyncEx;

namespace RENVOLOR.Persistence;

/// <summary>
/// Base of a data source which loads one owner object with a context of its own and indexes the
/// objects which belong to it by their id.
/// </summary>
/// <typeparam name="TOwner">The type of the owner.</typeparam>
public abstract class DataSourceBase<TOwner> : IDataSource<TOwner>
    where TOwner : class
{
    private readonly ILogger _logger;
    private readonly IPersistenceContextProvider _persistenceContextProvider;
    /// <summary>
    /// Taken by GetOwnerAsync, GetContextAsync and InvalidateAsync.
    /// </summary>
    private readonly AsyncLock _lock = new();
    private IContext? _context;
    private TOwner? _owner;
    /// <summary>
    /// Null until Get first builds it after a load, and reset by every new load, by InvalidateAsync
    /// and by Dispose.
    /// </summary>
    private Dictionary<Guid, object>? _objectsById;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataSourceBase{TOwner}"/> class.
    /// </summary>
    protected DataSourceBase(ILogger logger, IPersistenceContextProvider persistenceContextProvider)
    {
        this._logger = logger;
        this._persistenceContextProvider = persistenceContextProvider;
    }

    /// <summary>
    /// Gets the functions which return the objects of a type which belong to the owner.
    /// </summary>
    protected abstract IReadOnlyDictionary<Type, Func<TOwner, IEnumerable>> TypeToEnumerables { get; }

    /// <inheritdoc />
    public async ValueTask<TOwner> GetOwnerAsync(Guid ownerId = default, CancellationToken cancellationToken = default)
    {
        using var l = await this._lock.LockAsync(cancellationToken).ConfigureAwait(false);
        // With default, any loaded owner is returned; for example, after loading owner A, a call
        // without an id returns A without touching the context.
        if (this._owner is { } loaded && (ownerId == default || loaded.GetId() == ownerId))
        {
            return loaded;
        }

        var context = this.GetOrCreateContext();
        // A configuration context supplies its default game configuration id; if it has none,
        // ownerId stays default and the first owner found below is taken.
        if (ownerId == default && context is IConfigurationContext configurationContext)
        {
            ownerId = await configurationContext.GetDefaultGameConfigurationIdAsync(cancellationToken).ConfigureAwait(false) ?? default;
        }

        var owner = ownerId == default
            ? (await context.GetAsync<TOwner>(cancellationToken).ConfigureAwait(false)).FirstOrDefault()
            : await context.GetByIdAsync<TOwner>(ownerId, cancellationToken).ConfigureAwait(false);
        // The throw happens before the assignment, so a failed load keeps the previously loaded
        // owner and its index.
        this._owner = owner ?? throw new InvalidOperationException($"No {typeof(TOwner).Name} with id {ownerId} was found.");
        // The old index belongs to the previous owner; the next Get rebuilds it.
        this._objectsById = null;
        this._logger.LogDebug("Loaded {OwnerType} {OwnerId}.", typeof(TOwner).Name, owner.GetId());
        return owner;
    }

    /// <inheritdoc />
    public object? Get(Guid id)
    {
        if (this._objectsById is null)
        {
            var owner = this._owner ?? throw new InvalidOperationException($"The {typeof(TOwner).Name} is not loaded.");
            var objectsById = new Dictionary<Guid, object>();
            // The owner is indexed first, so Get with its own id returns it and TryAdd below
            // cannot replace it.
            objectsById[owner.GetId()] = owner;
            foreach (var enumerable in this.TypeToEnumerables.Values)
            {
                foreach (var item in enumerable(owner).Cast<object>())
                {
                    // The first object found for an id wins, so all objects without an id share
                    // the single Guid.Empty entry.
                    objectsById.TryAdd(item.GetId(), item);
                }
            }

            this._objectsById = objectsById;
        }

        return this._objectsById.GetValueOrDefault(id);
    }

    /// <inheritdoc />
    public IEnumerable<T> GetAll<T>()
        where T : class
    {
        var owner = this._owner ?? throw new InvalidOperationException($"The {typeof(TOwner).Name} is not loaded.");
        // Only types that are keys of TypeToEnumerables are supported, and the items are cast
        // lazily while the result is enumerated.
        return this.TypeToEnumerables.TryGetValue(typeof(T), out var enumerable)
            ? enumerable(owner).Cast<T>()
            : throw new NotSupportedException($"{typeof(T).Name} is not part of {typeof(TOwner).Name}.");
    }

    /// <inheritdoc />
    public async ValueTask<IContext> GetContextAsync(CancellationToken cancellationToken = default)
    {
        using var l = await this._lock.LockAsync(cancellationToken).ConfigureAwait(false);
        return this.GetOrCreateContext();
    }

    /// <inheritdoc />
    public async ValueTask InvalidateAsync()
    {
        using var l = await this._lock.LockAsync().ConfigureAwait(false);
        this._owner = null;
        this._objectsById = null;

        // The open sessions (pages) keep the context they got; the next access loads into a new one.
        this._context = null;
    }

    /// <inheritdoc />
    public ValueTask ForceDiscardChangesAsync() => this.InvalidateAsync();

    /// <inheritdoc />
    public void Dispose()
    {
        this._context?.Dispose();
        this._context = null;
        this._owner = null;
        this._objectsById = null;
        GC.SuppressFinalize(this);
    }

    private IContext GetOrCreateContext()
    {
        // The context is created once per load cycle. A GameConfiguration owner gets a
        // configuration context, which GetOwnerAsync asks for the default id, and any other owner
        // gets a typed context for TOwner.
        return this._context ??= typeof(TOwner) == typeof(RENVOLOR.DataModel.Configuration.GameConfiguration)
            ? this._persistenceContextProvider.CreateNewConfigurationContext()
            : this._persistenceContextProvider.CreateNewTypedContext(typeof(TOwner), false);
    }
}
