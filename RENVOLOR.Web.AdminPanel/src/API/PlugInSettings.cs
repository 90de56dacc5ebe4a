/*
 * Finds the stored configuration whose TypeId equals the plug-in type's GUID and deserializes its
 * CustomConfiguration JSON into T. The JSON first passes through WithoutReferences, which strips
 * reference-preservation metadata so plain option classes can bind. ReadActiveAsync returns null
 * for inactive entries or listed failures and falls back to defaults when the entry or its text is
 * missing. ReadStoredAsync reports found and active flags separately and lets exceptions
 * propagate.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Web.AdminPanel.API;

internal static class PlugInSettings
{
    /// <summary>
    /// Property names match case-insensitively, and enums are read from their string names.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNameCaseInsensitive = true,
        Converters =
        {
            new JsonStringEnumConverter(),
            new LocalizedStringJsonConverter()
        }
    };

    public static Task<T?> ReadActiveAsync<T>(IPersistenceContextProvider contextProvider, Type plugInType, CancellationToken cancellationToken = default)
        where T : class
        => ReadActiveAsync<T>(contextProvider, plugInType, defaults: null, cancellationToken);

    public static async Task<T?> ReadActiveAsync<T>(IPersistenceContextProvider contextProvider, Type plugInType, Func<T?>? defaults, CancellationToken cancellationToken)
        where T : class
    {
        try
        {
            using var context = contextProvider.CreateNewTypedContext(typeof(PlugInConfiguration), false, null);
            // All configurations are loaded and filtered in memory, so with duplicate TypeIds the
            // first returned entry wins.
            var configuration = (await context.GetAsync<PlugInConfiguration>(cancellationToken).ConfigureAwait(false))
                .FirstOrDefault(c => c.TypeId == plugInType.GUID);
            if (configuration is null)
            {
                return defaults?.Invoke();
            }

            // An inactive entry yields null even when defaults are supplied, unlike a missing
            // entry.
            if (!configuration.IsActive)
            {
                return null;
            }

            return string.IsNullOrWhiteSpace(configuration.CustomConfiguration)
                ? defaults?.Invoke()
                : JsonSerializer.Deserialize<T>(WithoutReferences(JsonNode.Parse(configuration.CustomConfiguration)), Options);
        }
        catch (Exception ex) when (ex is JsonException or InvalidOperationException or NotSupportedException)
        {
            return null;
        }
    }

    public static async Task<(bool WasFound, bool IsActive, T? Options)> ReadStoredAsync<T>(
        IPersistenceContextProvider contextProvider,
        Type plugInType,
        CancellationToken cancellationToken = default)
        where T : class
    {
        using var context = contextProvider.CreateNewTypedContext(typeof(PlugInConfiguration), false, null);
        var configuration = (await context.GetAsync<PlugInConfiguration>(cancellationToken).ConfigureAwait(false))
            .FirstOrDefault(c => c.TypeId == plugInType.GUID);
        if (configuration is null)
        {
            return (false, false, null);
        }

        // A found entry with blank text still reports WasFound true, with null options.
        var options = string.IsNullOrWhiteSpace(configuration.CustomConfiguration)
            ? null
            : JsonSerializer.Deserialize<T>(WithoutReferences(JsonNode.Parse(configuration.CustomConfiguration)), Options);
        return (true, configuration.IsActive, options);
    }

    private static JsonNode? WithoutReferences(JsonNode? node)
    {
        switch (node)
        {
            case JsonObject obj:
                // An object with a "$values" array, such as {"$id":"1","$values":[1,2]}, is
                // replaced by that array alone, and its other keys are dropped.
                if (obj["$values"] is JsonArray values)
                {
                    // System.Text.Json nodes can have only one parent, so children are deep-cloned
                    // before being attached to the new tree.
                    return WithoutReferences(values.DeepClone());
                }

                var clone = new JsonObject();
                foreach (var (key, value) in obj)
                {
                    if (key is not ("$id" or "$ref"))
                    {
                        clone[key] = WithoutReferences(value?.DeepClone());
                    }
                }
                return clone;
            case JsonArray arr:
                var array = new JsonArray();
                foreach (var item in arr)
                {
                    array.Add(WithoutReferences(item?.DeepClone()));
                }
                return array;
            default:
                // Primitive values and null are returned unchanged.
                return node;
        }
    }
}
