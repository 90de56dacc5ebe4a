using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Finds the data model types which the configuration editors' addresses name (<c>edit-config/{type}</c>,
/// <c>edit-config-grid/{type}</c>, <c>edit-account/{account}/{type}/{id}</c>) by their full name.
/// </summary>
public static class ConfigurationTypes
{
    /// <summary>
    /// Returns the data model type with the full name, or <c>null</c>.
    /// </summary>
    /// <param name="fullName">The full name of the type.</param>
    public static Type? Find(string? fullName) =>
        string.IsNullOrWhiteSpace(fullName) ? null : typeof(GameConfiguration).Assembly.GetType(fullName) ?? typeof(AttributeDefinition).Assembly.GetType(fullName);

    /// <summary>
    /// Adds a new object to the collection of the game configuration which holds the objects of its type.
    /// </summary>
    /// <param name="configuration">The game configuration.</param>
    /// <param name="type">The type of the object.</param>
    /// <param name="item">The new object.</param>
    /// <returns>Whether the game configuration has a collection of the type.</returns>
    public static bool AddTo(GameConfiguration configuration, Type type, object item)
    {
        var collectionType = typeof(ICollection<>).MakeGenericType(type);
        if (typeof(GameConfiguration).GetProperties().FirstOrDefault(p => p.PropertyType == collectionType)?.GetValue(configuration) is not { } collection)
        {
            return false;
        }

        collectionType.GetMethod(nameof(ICollection<object>.Add))!.Invoke(collection, [item]);
        return true;
    }

    /// <summary>
    /// Returns whether the game configuration has a collection of the type, to which new objects can be added.
    /// </summary>
    /// <param name="type">The type of the objects.</param>
    public static bool IsCollected(Type type) =>
        typeof(GameConfiguration).GetProperties().Any(p => p.PropertyType == typeof(ICollection<>).MakeGenericType(type));
}
