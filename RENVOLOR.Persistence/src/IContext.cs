/*
 * Declares a unit of work: objects are created, attached, fetched and deleted through the context,
 * and SaveChangesAsync persists the pending changes that HasChanges reports. Several members carry
 * default bodies that providers can override.
 */
namespace RENVOLOR.Persistence;

using System.Collections;

/// <summary>A unit of work over persisted objects.</summary>
public interface IContext : IDisposable
{
    bool HasChanges { get; }

    ValueTask<bool> SaveChangesAsync(CancellationToken cancellationToken = default);

    IDisposable SuspendChangeNotifications();

    bool Detach(object item);

    void Attach(object item);

    T CreateNew<T>(params object[] args)
        where T : class;

    object CreateNew(Type type, params object[] args);

    ValueTask<bool> DeleteAsync<T>(T obj)
        where T : class;

    Task<T> GetByIdAsync<T>(Guid id, CancellationToken cancellationToken = default)
        where T : class;

    Task<object> GetByIdAsync(Guid id, Type type, CancellationToken cancellationToken = default);

    ValueTask<IEnumerable<T>> GetAsync<T>(CancellationToken cancellationToken = default)
        where T : class;

    ValueTask<IEnumerable> GetAsync(Type type, CancellationToken cancellationToken = default);

    bool IsSupporting(Type type);

    /// <summary>
    /// Determines whether the item is new: not saved through this context (yet).
    /// </summary>
    bool IsNew(object item) => item is IIdentifiable { Id: var id } && id == Guid.Empty;

    /// <summary>
    /// The default runs the action directly with no snapshot isolation. ConfigureAwait(false) keeps
    /// the continuation off the caller's synchronization context.
    /// </summary>
    async ValueTask<TResult> InReadSnapshotAsync<TResult>(Func<ValueTask<TResult>> action, CancellationToken cancellationToken = default)
    {
        return await action().ConfigureAwait(false);
    }

    /// <summary>
    /// By default, restoring a deleted item is a plain Attach.
    /// </summary>
    void RestoreDeleted(object item)
    {
        this.Attach(item);
    }

    /// <summary>
    /// By default there is no parent distinction; the item is attached normally.
    /// </summary>
    void AttachWithoutParent(object item)
    {
        this.Attach(item);
    }

    /// <summary>
    /// By default this always throws, so restoring an object under a fixed id needs a provider that
    /// overrides it.
    /// </summary>
    object CreateNewWithId(Type type, Guid id)
    {
        throw new NotSupportedException("Restoring configuration identities is not supported by this provider.");
    }
}
