/*
 * Resolves a repository by runtime Type, by entity type parameter, or as a requested repository
 * type TRepository.
 */
namespace RENVOLOR.Persistence;

public interface IRepositoryProvider
{
    IRepository GetRepository(Type objectType);
    IRepository<T> GetRepository<T>() where T : class;

    TRepository GetRepository<T, TRepository>()
        where T : class
        where TRepository : IRepository;
}
