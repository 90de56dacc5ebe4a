using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Persistence;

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
