using System.Collections;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Composition;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;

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
    /// Adds a new object to the collection of the game configuration which holds the objects of its type; an object
    /// of a type which the game configuration references once (e.g. its duel configuration) fills the empty reference.
    /// </summary>
    /// <param name="configuration">The game configuration.</param>
    /// <param name="type">The type of the object.</param>
    /// <param name="item">The new object.</param>
    /// <returns>Whether the game configuration has a collection of the type, or an empty reference to it.</returns>
    public static bool AddTo(GameConfiguration configuration, Type type, object item)
    {
        var collectionType = typeof(ICollection<>).MakeGenericType(type);
        if (typeof(GameConfiguration).GetProperties().FirstOrDefault(p => p.PropertyType == collectionType)?.GetValue(configuration) is not { } collection)
        {
            var reference = typeof(GameConfiguration).GetProperties().FirstOrDefault(p => p.PropertyType == type && p.CanWrite && p.GetValue(configuration) is null);
            reference?.SetValue(configuration, item);
            return reference is not null;
        }

        collectionType.GetMethod(nameof(ICollection<object>.Add))!.Invoke(collection, [item]);
        return true;
    }

    /// <summary>
    /// Removes an object from what holds it in the game configuration: a collection or reference of the game
    /// configuration, or one of an owner which holds it as a member of its aggregate (e.g. a map its spawn areas).
    /// </summary>
    /// <param name="configuration">The game configuration.</param>
    /// <param name="item">The object.</param>
    /// <returns>Whether a holder of the object was found.</returns>
    public static bool RemoveFrom(GameConfiguration configuration, object item)
    {
        var owners = GameConfigurationHelper.Enumerables.Select(e => (Type: e.Key, Owners: e.Value(configuration))).Prepend((typeof(GameConfiguration), new[] { configuration }));
        foreach (var (ownerType, owner) in owners.SelectMany(o => o.Owners.Cast<object>().Select(owner => (o.Type, owner))))
        {
            foreach (var property in ownerType.GetProperties().Where(p => ownerType == typeof(GameConfiguration) || p.IsDefined(typeof(MemberOfAggregateAttribute), true)))
            {
                var value = property.GetValue(owner);
                if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(ICollection<>) && value is IEnumerable collection && collection.Cast<object>().Contains(item))
                {
                    return (bool)property.PropertyType.GetMethod(nameof(ICollection<object>.Remove))!.Invoke(value, [item])!;
                }

                if (ReferenceEquals(value, item) && property.CanWrite)
                {
                    property.SetValue(owner, null);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns whether the game configuration has a collection of the type, or a reference to it, to which new objects
    /// can be added.
    /// </summary>
    /// <param name="type">The type of the objects.</param>
    public static bool IsCollected(Type type) =>
        typeof(GameConfiguration).GetProperties().Any(p => p.PropertyType == typeof(ICollection<>).MakeGenericType(type) || p.PropertyType == type);
}
