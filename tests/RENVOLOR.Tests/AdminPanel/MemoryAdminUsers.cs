/*
 * Implements IAdminUserRepository over an in-memory list of AdminUser objects. The list stores the
 * very objects callers pass in, so changes made to them are visible without UpdateAsync. Lookups
 * return the first match, and adding does not check for duplicates.
 */
using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The account table, kept in memory as the database would keep it.</summary>
internal sealed class MemoryAdminUsers : IAdminUserRepository
{
    private readonly List<AdminUser> _users = [];

    public ValueTask<bool> EnsureStorageAsync(CancellationToken cancellationToken = default) => ValueTask.FromResult(true);

    public ValueTask<int> GetCountAsync(CancellationToken cancellationToken = default) => ValueTask.FromResult(_users.Count);

    /// <summary>
    /// Returns a new list copied from the store, so callers may change it without changing the
    /// store.
    /// </summary>
    public ValueTask<IList<AdminUser>> GetAllAsync(CancellationToken cancellationToken = default) => ValueTask.FromResult<IList<AdminUser>>([.. _users]);

    public ValueTask<AdminUser?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default) => ValueTask.FromResult(_users.FirstOrDefault(u => u.Id == id));

    public ValueTask<AdminUser?> GetByNormalizedLoginNameAsync(string normalizedLoginName, CancellationToken cancellationToken = default)
        => ValueTask.FromResult(_users.FirstOrDefault(u => u.NormalizedLoginName == normalizedLoginName));

    public ValueTask AddAsync(AdminUser user, CancellationToken cancellationToken = default)
    {
        _users.Add(user);
        return ValueTask.CompletedTask;
    }

    public ValueTask UpdateAsync(AdminUser user, CancellationToken cancellationToken = default) => ValueTask.CompletedTask;

    /// <summary>
    /// Reports every step as accepted, a repeated one included.
    /// </summary>
    public ValueTask<bool> TryAdvanceTotpStepAsync(Guid userId, long step, CancellationToken cancellationToken = default) => ValueTask.FromResult(true);

    public ValueTask DeleteAsync(AdminUser user, CancellationToken cancellationToken = default)
    {
        // List.Remove takes out the first element equal to the given user.
        _users.Remove(user);
        return ValueTask.CompletedTask;
    }
}
