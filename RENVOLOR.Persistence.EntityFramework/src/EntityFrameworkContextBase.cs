namespace RENVOLOR.Persistence.EntityFramework;

using System.Collections;
using Microsoft.EntityFrameworkCore;
using Nito.AsyncEx;
using RENVOLOR.DataModel.Configuration;

/// <summary>
/// A unit of work over one <see cref="DbContext"/>. Objects are created as their entity classes
/// (<see cref="Model"/>), loaded with their owned data and saved together.
/// </summary>
internal class EntityFrameworkContextBase : IContext
{
    private readonly bool _isOwner;

    /// <summary>
    /// Lets one load or save run on the database context at a time, as the sessions (and the inputs of one form)
    /// which share a context would otherwise start a second operation before the first completed.
    /// </summary>
    private readonly AsyncLock _lock = new();

    private volatile bool _disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityFrameworkContextBase"/> class.
    /// </summary>
    /// <param name="context">The database context.</param>
    /// <param name="gameConfiguration">The game configuration whose objects the loaded data refers to, if any.</param>
    /// <param name="isOwner">Whether this instance disposes the database context.</param>
    public EntityFrameworkContextBase(DbContext context, GameConfiguration? gameConfiguration = null, bool isOwner = true)
    {
        this.Context = context;
        this._isOwner = isOwner;
        if (gameConfiguration is not null && context.Model.FindEntityType(gameConfiguration.GetType()) is not null)
        {
            // References of loaded data to configuration objects resolve to the tracked instances. Objects without a key,
            // which are not saved yet (e.g. added on a page of the panel), are left out: they are not this context's to
            // write, and a key given here would make the configuration's context take them for stored ones.
            context.ChangeTracker.TrackGraph(gameConfiguration, node =>
            {
                if (node.Entry.IsKeySet)
                {
                    node.Entry.State = EntityState.Unchanged;
                }
            });
        }
    }

    /// <summary>
    /// Gets the database context.
    /// </summary>
    public DbContext Context { get; }

    /// <inheritdoc />
    public bool HasChanges => this.Context.ChangeTracker.HasChanges();

    /// <summary>
    /// Gets the entity class which persists objects of the given data model type.
    /// </summary>
    /// <param name="type">The data model type or the entity class.</param>
    /// <returns>The entity class.</returns>
    public static Type GetModelType(Type type)
    {
        if (EntityDataContext.ModelTypes.Contains(type))
        {
            return type;
        }

        return EntityDataContext.ModelTypes.FirstOrDefault(t => t.BaseType == type)
               ?? throw new NotSupportedException($"The type {type} is not persisted.");
    }

    /// <inheritdoc />
    public async ValueTask<bool> SaveChangesAsync(CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        await this.Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        return true;
    }

    /// <inheritdoc />
    public IDisposable SuspendChangeNotifications() => new ChangeDetectionSuspension(this.Context);

    /// <inheritdoc />
    public bool Detach(object item)
    {
        var entry = this.Context.Entry(item);
        if (entry.State == EntityState.Detached)
        {
            return false;
        }

        entry.State = EntityState.Detached;
        return true;
    }

    /// <inheritdoc />
    public void Attach(object item) => this.Context.Attach(item);

    /// <inheritdoc />
    public T CreateNew<T>(params object[] args)
        where T : class
        => (T)this.CreateNew(typeof(T), args);

    /// <inheritdoc />
    public object CreateNew(Type type, params object[] args)
    {
        var instance = Activator.CreateInstance(GetModelType(type), args)
                       ?? throw new InvalidOperationException($"Could not create an instance of {type}.");
        this.Context.Add(instance);
        return instance;
    }

    /// <inheritdoc />
    public ValueTask<bool> DeleteAsync<T>(T obj)
        where T : class
    {
        this.Context.Remove(obj);
        return ValueTask.FromResult(true);
    }

    /// <inheritdoc />
    public async Task<T> GetByIdAsync<T>(Guid id, CancellationToken cancellationToken = default)
        where T : class
        => (T)await this.GetByIdAsync(id, typeof(T), cancellationToken).ConfigureAwait(false);

    /// <inheritdoc />
    public async Task<object> GetByIdAsync(Guid id, Type type, CancellationToken cancellationToken = default)
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        var entity = await this.Context.FindAsync(GetModelType(type), [id], cancellationToken).ConfigureAwait(false);
        if (entity is not null)
        {
            await this.LoadOwnedAsync(entity, cancellationToken).ConfigureAwait(false);
        }

        return entity!;
    }

    /// <inheritdoc />
    public async ValueTask<IEnumerable<T>> GetAsync<T>(CancellationToken cancellationToken = default)
        where T : class
    {
        using var l = await this.LockAsync(cancellationToken).ConfigureAwait(false);
        return (await this.GetAsync(typeof(T), cancellationToken).ConfigureAwait(false)).Cast<T>().ToList();
    }

    /// <inheritdoc />
    public virtual async ValueTask<IEnumerable> GetAsync(Type type, CancellationToken cancellationToken = default)
    {
        var modelType = GetModelType(type);
        var entityType = this.Context.Model.FindEntityType(modelType) ?? throw new NotSupportedException($"The type {type} is not part of this context.");
        var result = new List<object>();
        foreach (var entity in await QueryAsync(this.Context, entityType.ClrType, cancellationToken).ConfigureAwait(false))
        {
            await this.LoadOwnedAsync(entity, cancellationToken).ConfigureAwait(false);
            result.Add(entity);
        }

        return result;
    }

    /// <inheritdoc />
    public bool IsNew(object item) => this.Context.Entry(item).State is EntityState.Added or EntityState.Detached;

    /// <inheritdoc />
    public bool IsSupporting(Type type)
    {
        var modelType = EntityDataContext.ModelTypes.Contains(type) ? type : EntityDataContext.ModelTypes.FirstOrDefault(t => t.BaseType == type);
        return modelType is not null && this.Context.Model.FindEntityType(modelType) is not null;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        if (this._isOwner)
        {
            // A load of a page which was left ends before its database context does; the waiting ones find it disposed.
            this._disposed = true;
            using var l = this._lock.Lock();
            this.Context.Dispose();
        }
    }

    /// <summary>
    /// Takes the lock of the context for one load or save; the lock isn't reentrant.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>What releases the lock.</returns>
    /// <exception cref="ObjectDisposedException">The context was disposed while this waited.</exception>
    protected async Task<IDisposable> LockAsync(CancellationToken cancellationToken)
    {
        var l = await this._lock.LockAsync(cancellationToken).ConfigureAwait(false);
        if (this._disposed)
        {
            l.Dispose();
            throw new ObjectDisposedException(this.GetType().Name);
        }

        return l;
    }

    /// <summary>
    /// Loads the data which belongs to the entity: its collections and references, and theirs in
    /// turn. Configuration objects are loaded, but not what belongs to them.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    protected async ValueTask LoadOwnedAsync(object entity, CancellationToken cancellationToken)
    {
        var visited = new HashSet<object>(ReferenceEqualityComparer.Instance);
        await this.LoadOwnedAsync(entity, visited, cancellationToken).ConfigureAwait(false);
    }

    private static async Task<List<object>> QueryAsync(DbContext context, Type clrType, CancellationToken cancellationToken)
    {
        var set = (IQueryable<object>)typeof(DbContext).GetMethod(nameof(DbContext.Set), Type.EmptyTypes)!
            .MakeGenericMethod(clrType).Invoke(context, null)!;
        return await set.ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    private static bool IsConfiguration(Type type)
        => type.BaseType?.Namespace is { } ns && !ns.StartsWith("RENVOLOR.DataModel.Entities", StringComparison.Ordinal) && !ns.StartsWith("RENVOLOR.DataModel.Statistics", StringComparison.Ordinal) && ns != "RENVOLOR.Interfaces";

    private async ValueTask LoadOwnedAsync(object entity, HashSet<object> visited, CancellationToken cancellationToken)
    {
        if (!visited.Add(entity))
        {
            return;
        }

        var entry = this.Context.Entry(entity);
        foreach (var navigation in entry.Navigations)
        {
            if (!navigation.IsLoaded)
            {
                await navigation.LoadAsync(cancellationToken).ConfigureAwait(false);
            }

            var targets = navigation.CurrentValue switch
            {
                null => [],
                IEnumerable collection when navigation.Metadata.IsCollection => collection.Cast<object>().ToList(),
                { } single => [single],
            };

            foreach (var target in targets)
            {
                if (!IsConfiguration(target.GetType()) || IsConfiguration(entity.GetType()))
                {
                    await this.LoadOwnedAsync(target, visited, cancellationToken).ConfigureAwait(false);
                }
            }
        }
    }

    /// <summary>
    /// Suspends the automatic change detection until disposed.
    /// </summary>
    private sealed class ChangeDetectionSuspension : IDisposable
    {
        private readonly DbContext _context;
        private readonly bool _previous;

        public ChangeDetectionSuspension(DbContext context)
        {
            this._context = context;
            this._previous = context.ChangeTracker.AutoDetectChangesEnabled;
            context.ChangeTracker.AutoDetectChangesEnabled = false;
        }

        public void Dispose() => this._context.ChangeTracker.AutoDetectChangesEnabled = this._previous;
    }
}
