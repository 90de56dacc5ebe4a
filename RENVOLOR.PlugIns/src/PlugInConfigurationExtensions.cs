namespace RENVOLOR.PlugIns;

using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.Interfaces;

/// <summary>
/// Reads and writes the custom configuration of a plug-in, which <see cref="PlugInConfiguration.CustomConfiguration"/> holds as JSON.
/// </summary>
public static class PlugInConfigurationExtensions
{
    /// <summary>
    /// Gets the type of the custom configuration of a plug-in type, that is the type argument of its <see cref="ISupportCustomConfiguration{T}"/>.
    /// </summary>
    /// <param name="plugInType">The type of the plug-in.</param>
    /// <returns>The type of the custom configuration; <c>null</c>, if the plug-in has none.</returns>
    public static Type? GetCustomConfigurationType(this Type plugInType)
    {
        return plugInType.GetInterfaces()
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ISupportCustomConfiguration<>))
            ?.GenericTypeArguments[0];
    }

    /// <summary>
    /// Gets the custom configuration.
    /// </summary>
    /// <typeparam name="T">The type of the custom configuration.</typeparam>
    /// <param name="configuration">The plug-in configuration.</param>
    /// <param name="referenceHandler">The reference handler which resolves references to other objects; may be <c>null</c>.</param>
    /// <returns>The custom configuration; <c>null</c>, if none is stored.</returns>
    public static T? GetConfiguration<T>(this PlugInConfiguration configuration, ReferenceHandler? referenceHandler = null)
        where T : class
    {
        return configuration.GetConfiguration(typeof(T), referenceHandler) as T;
    }

    /// <summary>
    /// Gets the custom configuration.
    /// </summary>
    /// <param name="configuration">The plug-in configuration.</param>
    /// <param name="type">The type of the custom configuration.</param>
    /// <param name="referenceHandler">The reference handler which resolves references to other objects; may be <c>null</c>.</param>
    /// <returns>The custom configuration; <c>null</c>, if none is stored.</returns>
    public static object? GetConfiguration(this PlugInConfiguration configuration, Type type, ReferenceHandler? referenceHandler = null)
    {
        if (string.IsNullOrWhiteSpace(configuration.CustomConfiguration))
        {
            return null;
        }

        return JsonSerializer.Deserialize(configuration.CustomConfiguration, type, CreateOptions(referenceHandler));
    }

    /// <summary>
    /// Sets the custom configuration.
    /// </summary>
    /// <typeparam name="T">The type of the custom configuration.</typeparam>
    /// <param name="configuration">The plug-in configuration.</param>
    /// <param name="value">The custom configuration; <c>null</c> removes it.</param>
    /// <param name="referenceHandler">The reference handler which writes references to other objects; may be <c>null</c>.</param>
    public static void SetConfiguration<T>(this PlugInConfiguration configuration, T value, ReferenceHandler? referenceHandler = null)
    {
        configuration.CustomConfiguration = value is null
            ? null
            : JsonSerializer.Serialize(value, value.GetType(), CreateOptions(referenceHandler));
    }

    private static JsonSerializerOptions CreateOptions(ReferenceHandler? referenceHandler)
    {
        return new JsonSerializerOptions
        {
            ReferenceHandler = referenceHandler,
            Converters = { new JsonStringEnumConverter(), new LocalizedStringJsonConverter() },
        };
    }
}
