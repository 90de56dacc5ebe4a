using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace RENVOLOR.Persistence.Json;

/// <summary>
/// Resolves the JSON contracts of the persisted types: model types get their registered
/// <see cref="ReferenceResolvingConverterBase{T}"/>, value types the converter registered for them,
/// and any other type the reflection-based contract.
/// </summary>
public sealed class ReferenceResolvingTypeInfoResolver : IJsonTypeInfoResolver
{
    private static readonly ConcurrentDictionary<Type, Func<JsonSerializerOptions, JsonTypeInfo>?> ValueTypeInfos = new();

    private static readonly MethodInfo CreateConverterInfoMethod = typeof(ReferenceResolvingTypeInfoResolver).GetMethod(nameof(CreateConverterInfo), BindingFlags.NonPublic | BindingFlags.Static)!;

    private readonly Type[] _ignoredTypes;

    private readonly DefaultJsonTypeInfoResolver _fallback = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="ReferenceResolvingTypeInfoResolver"/> class.
    /// </summary>
    /// <param name="ignoredTypes">The types whose properties are neither read nor written.</param>
    public ReferenceResolvingTypeInfoResolver(params Type[] ignoredTypes)
    {
        this._ignoredTypes = ignoredTypes;
    }

    /// <summary>
    /// Registers a persisted type with the factory of its converter. A <c>null</c> factory keeps the
    /// converter of the model registry or, without one, the reflection-based contract of the type.
    /// </summary>
    public static void Register<T>(Func<JsonSerializerOptions, JsonConverter<T>>? converterFactory)
    {
        ValueTypeInfos[typeof(T)] = converterFactory is null
            ? null
            : options => JsonMetadataServices.CreateValueInfo<T>(options, converterFactory(options));
    }

    /// <inheritdoc />
    public JsonTypeInfo? GetTypeInfo(Type type, JsonSerializerOptions options)
    {
        if (ValueTypeInfos.TryGetValue(type, out var factory) && factory is not null)
        {
            return factory(options);
        }

        if (ReferenceResolvingConverterRegistry.TryCreate(type, this._ignoredTypes) is { } converter)
        {
            return (JsonTypeInfo)CreateConverterInfoMethod.MakeGenericMethod(type).Invoke(null, [options, converter])!;
        }

        return this._fallback.GetTypeInfo(type, options);
    }

    private static JsonTypeInfo CreateConverterInfo<T>(JsonSerializerOptions options, JsonConverter converter)
    {
        return JsonMetadataServices.CreateValueInfo<T>(options, converter);
    }
}
