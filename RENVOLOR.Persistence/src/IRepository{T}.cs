/*
 * A typed repository whose GetAllAsync and GetByIdAsync hide the untyped base members and return
 * results typed as T.
 */
namespace RENVOLOR.Persistence;

public interface IRepository<T> : IRepository
    where T : class
{
    new ValueTask<IEnumerable<T>> GetAllAsync(CancellationToken cancellationToken = default);
    new ValueTask<T?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default);
}
