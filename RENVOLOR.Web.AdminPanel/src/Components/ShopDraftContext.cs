using System.Collections;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.Components;

/// <summary>
/// The persistence context which the item editor of the <see cref="ShopWorkspace"/> sees: it reads the definitions
/// out of the read-only lookup context, but the objects it creates stay detached and it saves and deletes nothing,
/// because the edited items belong to the shop draft, which the page applies to the store when it saves.
/// </summary>
public sealed class ShopDraftContext : IContext
{
    private readonly IContext _lookupContext;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShopDraftContext"/> class.
    /// </summary>
    /// <param name="lookupContext">The read-only context which holds the definitions; the page disposes it.</param>
    public ShopDraftContext(IContext lookupContext) => _lookupContext = lookupContext;

    /// <inheritdoc />
    public bool HasChanges => false;

    /// <inheritdoc />
    public ValueTask<bool> SaveChangesAsync(CancellationToken cancellationToken = default) => ValueTask.FromResult(false);

    /// <inheritdoc />
    public IDisposable SuspendChangeNotifications() => _lookupContext.SuspendChangeNotifications();

    /// <inheritdoc />
    public bool Detach(object item) => false;

    /// <inheritdoc />
    public void Attach(object item)
    {
        // The draft's items stay detached; the page copies them into the store's context when it saves.
    }

    /// <inheritdoc />
    public T CreateNew<T>(params object[] args)
        where T : class => (T)CreateNew(typeof(T), args);

    /// <inheritdoc />
    public object CreateNew(Type type, params object[] args) => Activator.CreateInstance(type, args)!;

    /// <inheritdoc />
    public ValueTask<bool> DeleteAsync<T>(T obj)
        where T : class => ValueTask.FromResult(false);

    /// <inheritdoc />
    public Task<T> GetByIdAsync<T>(Guid id, CancellationToken cancellationToken = default)
        where T : class => _lookupContext.GetByIdAsync<T>(id, cancellationToken);

    /// <inheritdoc />
    public Task<object> GetByIdAsync(Guid id, Type type, CancellationToken cancellationToken = default)
        => _lookupContext.GetByIdAsync(id, type, cancellationToken);

    /// <inheritdoc />
    public ValueTask<IEnumerable<T>> GetAsync<T>(CancellationToken cancellationToken = default)
        where T : class => _lookupContext.GetAsync<T>(cancellationToken);

    /// <inheritdoc />
    public ValueTask<IEnumerable> GetAsync(Type type, CancellationToken cancellationToken = default)
        => _lookupContext.GetAsync(type, cancellationToken);

    /// <inheritdoc />
    public bool IsSupporting(Type type) => _lookupContext.IsSupporting(type);

    /// <inheritdoc />
    public void Dispose()
    {
        // The lookup context belongs to the page.
    }
}
