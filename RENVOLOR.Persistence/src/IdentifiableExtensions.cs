using System.Collections.Concurrent;
using System.Reflection;

namespace RENVOLOR.Persistence;

/// <summary>
/// Extensions to get the id of persisted objects.
/// </summary>
public static class IdentifiableExtensions
{
    private static readonly ConcurrentDictionary<Type, PropertyInfo?> IdProperties = new();

    /// <summary>
    /// Returns the id of a persisted object: the <see cref="IIdentifiable.Id"/>, else the value of
    /// a <see cref="Guid"/> property named Id, else <see cref="Guid.Empty"/>.
    /// </summary>
    public static Guid GetId(this object obj)
    {
        if (obj is IIdentifiable identifiable)
        {
            return identifiable.Id;
        }

        var idProperty = IdProperties.GetOrAdd(obj.GetType(), type => type.GetProperty("Id", BindingFlags.Instance | BindingFlags.Public) is { } property && property.PropertyType == typeof(Guid) ? property : null);
        return idProperty?.GetValue(obj) is Guid id ? id : Guid.Empty;
    }
}
