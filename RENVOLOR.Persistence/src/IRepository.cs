/*
 * An untyped repository keyed by Guid. GetAllAsync yields a non-generic IEnumerable, and deletion
 * by object or by id returns a bool without a cancellation token.
 */
namespace RENVOLOR.Persistence;

using System.Collections;

public interface IRepository
{
    ValueTask<object?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default);
    ValueTask<bool> DeleteAsync(object obj);
    ValueTask<bool> DeleteAsync(Guid id);
    ValueTask<IEnumerable> GetAllAsync(CancellationToken cancellationToken = default);
}
