using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Persistence;

/// <summary>
/// A data source of the objects which belong to one loaded owner object, e.g. a game configuration.
/// </summary>
public interface IDataSource
{
    /// <summary>
    /// Returns the loaded object with the given id, or <c>null</c> if the loaded owner holds none.
    /// </summary>
    object? Get(Guid id);

    /// <summary>
    /// Returns all loaded objects of type <typeparamref name="T"/> which belong to the owner.
    /// </summary>
    IEnumerable<T> GetAll<T>()
        where T : class;

    /// <summary>
    /// Returns the context in which the owner is loaded.
    /// </summary>
    ValueTask<IContext> GetContextAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Drops the loaded owner, so that the next access loads it again.
    /// </summary>
    ValueTask InvalidateAsync();

    /// <summary>
    /// Drops the loaded owner together with its context and all changes that were not saved.
    /// </summary>
    ValueTask ForceDiscardChangesAsync();
}

/// <summary>
/// Interface for managing the in-server database.
/// </summary>
public interface IDataSource<TOwner> : IDataSource, IDisposable
 where TOwner : class
{
    /// <summary>
    /// Returns an instance of <typeparamref name="TOwner"/> from the database.
    /// </summary>
    /// <param name="ownerId">Id of the instance to retrieve or null to retrieve the currently active instance.</param>
    public ValueTask<TOwner> GetOwnerAsync(Guid ownerId = default, CancellationToken cancellationToken = default);
}
