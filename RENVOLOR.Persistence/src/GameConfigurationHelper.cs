using System.Collections;
using System.Reflection;
using RENVOLOR.DataModel.Composition;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.Persistence;

/// <summary>
/// Knows where the objects of each type are held in a <see cref="GameConfiguration"/>.
/// </summary>
public static class GameConfigurationHelper
{
    /// <summary>
    /// Gets, per type, the function which returns all objects of that type in a game configuration:
    /// the collections and references of the configuration itself and, below them, the parts which
    /// their owners hold as members of their aggregate.
    /// </summary>
    public static IReadOnlyDictionary<Type, Func<GameConfiguration, IEnumerable>> Enumerables { get; } = CreateEnumerables();

    private static Dictionary<Type, Func<GameConfiguration, IEnumerable>> CreateEnumerables()
    {
        var result = new Dictionary<Type, Func<GameConfiguration, IEnumerable>>();
        var pending = new Queue<Type>();
        foreach (var property in typeof(GameConfiguration).GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (GetCollectionItemType(property) is { } itemType && result.TryAdd(itemType, configuration => (IEnumerable?)property.GetValue(configuration) ?? Array.Empty<object>()))
            {
                pending.Enqueue(itemType);
            }
            else if (IsConfigurationObject(property.PropertyType) && result.TryAdd(property.PropertyType, configuration => property.GetValue(configuration) is { } value ? new[] { value } : Array.Empty<object>()))
            {
                pending.Enqueue(property.PropertyType);
            }
        }

        // Parts of an aggregate are reached through their owners, e.g. the spawn areas through the maps.
        while (pending.TryDequeue(out var ownerType))
        {
            var owners = result[ownerType];
            foreach (var property in ownerType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.IsDefined(typeof(MemberOfAggregateAttribute))))
            {
                var partType = GetCollectionItemType(property) ?? (IsConfigurationObject(property.PropertyType) ? property.PropertyType : null);
                if (partType is null || result.ContainsKey(partType))
                {
                    continue;
                }

                var isCollection = partType != property.PropertyType;
                result.Add(partType, configuration => owners(configuration).Cast<object>().SelectMany(owner => property.GetValue(owner) switch
                {
                    IEnumerable parts when isCollection => parts.Cast<object>(),
                    { } part => [part],
                    _ => [],
                }));
                pending.Enqueue(partType);
            }
        }

        return result;
    }

    private static Type? GetCollectionItemType(PropertyInfo property)
    {
        var type = property.PropertyType;
        return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ICollection<>) && IsConfigurationObject(type.GetGenericArguments()[0])
            ? type.GetGenericArguments()[0]
            : null;
    }

    private static bool IsConfigurationObject(Type type) => type.IsClass && type != typeof(string) && type.Namespace?.StartsWith("RENVOLOR.", StringComparison.Ordinal) == true;
}
