using System.Collections.Concurrent;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.Json;

/// <summary>
/// Holds the factories of the generated <see cref="ReferenceResolvingConverterBase{T}"/> per model type.
/// The generated registrations of each persistence assembly add theirs when the module is loaded.
/// </summary>
public static class ReferenceResolvingConverterRegistry
{
    private static readonly ConcurrentDictionary<Type, Func<Type[], JsonConverter>> Factories = new();

    /// <summary>
    /// Registers the converter factory of <typeparamref name="T"/>. It gets the types which are ignored while reading and writing.
    /// </summary>
    public static void Register<T>(Func<Type[], JsonConverter<T>> factory)
        where T : class
    {
        Factories[typeof(T)] = factory;
    }

    /// <summary>
    /// Creates the converter of <paramref name="type"/>, if one is registered.
    /// </summary>
    /// <returns>The new converter, or <c>null</c> if no converter is registered for the type.</returns>
    public static JsonConverter? TryCreate(Type type, Type[] ignoredTypes)
    {
        return Factories.TryGetValue(type, out var factory) ? factory(ignoredTypes) : null;
    }
}
