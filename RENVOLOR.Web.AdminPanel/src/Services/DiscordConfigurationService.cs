using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using RENVOLOR.Discord;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;
using Nito.AsyncEx;

namespace RENVOLOR.Web.AdminPanel.Services;


// ============================================================
// DiscordConfigurationService.cs
// ============================================================

/// <summary>
/// Loads and saves Discord settings using the effective ASP.NET configuration chain.
/// Environment variables and command-line arguments override Settings.json and are therefore never persisted.
/// </summary>
public class DiscordConfigurationService(string filePath, IConfiguration configuration)
{
    /// <summary>
    /// AsyncLock is not reentrant, so code holding it must not call LoadAsync or SaveAsync.
    /// </summary>
    private readonly Nito.AsyncEx.AsyncLock _lock = new();

    /// <summary>
    /// Gets the path of the configuration file managed by this service.
    /// </summary>
    public string FilePath { get; } = filePath;

    /// <summary>
    /// Loads configuration from Settings.json only, without values supplied by the environment or command line.
    /// </summary>
    public async ValueTask<DiscordSettings> LoadAsync(CancellationToken cancellationToken = default)
    {
        using var _ = await _lock.LockAsync(cancellationToken).ConfigureAwait(false);

        var root = await ReadRootAsync(cancellationToken).ConfigureAwait(false);
        if (root["Discord"] is not JsonObject sectionJson)
            return new DiscordSettings();

        // JsonObject requires that a node has no parent. Deep-clone the Discord section before making it a
        // child of the transient root so the normal configuration binder can read Settings.json in memory.
        var discordRoot = new JsonObject
        {
            [ConfigurationRootName] = sectionJson.DeepClone(),
        };
        using var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(discordRoot.ToJsonString()));
        var fileConfiguration = new ConfigurationBuilder().AddJsonStream(stream).Build();
        // Get returns null when nothing binds, such as an empty "Discord" object.
        return fileConfiguration.GetSection(ConfigurationRootName).Get<DiscordSettings>() ?? new DiscordSettings();
    }

    /// <summary>
    /// Saves managed Discord settings back to Settings.json.
    /// </summary>
    public async ValueTask SaveAsync(DiscordSettings settings, CancellationToken cancellationToken = default)
    {
        // Changes the caller's object: blank webhook entries are removed, and a blank token or
        // layout file becomes null, which WhenWritingNull leaves out of the file. This only
        // touches the argument, so it runs outside the lock.
        RemoveEmptyEntries(settings);

        using (await _lock.LockAsync(cancellationToken).ConfigureAwait(false))
        {
            // Reload immediately before writing so code editor changes made after the page was opened are not overwritten.
            var root = await ReadRootAsync(cancellationToken).ConfigureAwait(false);
            var managed = JsonSerializer.SerializeToNode(settings, SerializerOptions)!.AsObject();
            // When a value is defined by another configuration provider, its Settings.json value is
            // retained so the raw layer remains unchanged.
            var storedSection = root[ConfigurationRootName] as JsonObject ?? [];
            // Values defined elsewhere are replaced by what the file already held, or removed if
            // it held none. With Discord__Bot__Token set and "Token": "abc" in the file, the file
            // keeps "abc" whatever the editor sent.
            CopyManagedValues(managed, storedSection);
            // Replaces the whole section, so stored keys that DiscordSettings does not produce
            // survive only when defined elsewhere.
            root[ConfigurationRootName] = managed;

            // Comments skipped on read are not written back, so saving drops them from
            // Settings.json.
            var json = root.ToJsonString(SerializerOptions) + Environment.NewLine;
            await File.WriteAllTextAsync(FilePath, json, cancellationToken).ConfigureAwait(false);
        }

        // Reload the providers after releasing the synchronization lock.
        (configuration as IConfigurationRoot)?.Reload();
    }

    /// <summary>
    /// Determines whether a configuration value is supplied by a provider other than Settings.json.
    /// </summary>
    public bool IsDefinedElsewhere(string key)
    {
        // Without a configuration root there are no providers to inspect, and every value counts
        // as the file's own.
        if (configuration is not IConfigurationRoot root)
            return false;

        var path = ConfigurationPath.Combine(ConfigurationRootName, key);
        var expectedFile = Path.GetFileName(FilePath);

        // Providers are inspected from highest to lowest precedence; the first one that defines the key decides.
        var providers = root.Providers.Reverse();
        return providers.Select(provider =>
        {
            // A key counts as present if it has a value, a first array element (lists are stored
            // as "key:0", "key:1"), or any child key, as objects and dictionaries have.
            if (!provider.TryGet(path, out _) && !provider.TryGet(ConfigurationPath.Combine(path, "0"), out _)
                                              && !provider.GetChildKeys([], path).Any())
                return (bool?)null;
            // Any provider other than a JSON file of the same file name counts; the match ignores
            // directory and letter case.
            return provider is not JsonConfigurationProvider jsonProvider
                || !string.Equals(Path.GetFileName(jsonProvider.Source?.Path),
                    expectedFile,
                    StringComparison.OrdinalIgnoreCase);
        }).FirstOrDefault(result => result is not null) ?? false;
    }

    /// <summary>
    /// Loads Settings.json for editing, taking values defined by other configuration providers from the effective configuration.
    /// </summary>
    public ValueTask<DiscordSettings> LoadForEditingAsync()
    {
        return LoadForEditingAsync(CancellationToken.None);
    }

    /// <summary>
    /// Loads Settings.json for editing, taking values defined by other configuration providers from the effective configuration.
    /// </summary>
    public async ValueTask<DiscordSettings> LoadForEditingAsync(CancellationToken cancellationToken)
    {
        var rawSettings = await LoadAsync(cancellationToken).ConfigureAwait(false);
        var configuredSettings = configuration.GetSection(ConfigurationRootName).Get<DiscordSettings>() ?? new DiscordSettings();

        // Serialize both transient objects and overlay only the fields defined by other providers.
        var combinedJson = JsonSerializer.SerializeToNode(rawSettings, SerializerOptions)!.AsObject();
        // Only leaves defined elsewhere take the effective value; the rest stays as read from the
        // file.
        CopyManagedValues(combinedJson, JsonSerializer.SerializeToNode(configuredSettings, SerializerOptions)!.AsObject());
        return JsonSerializer.Deserialize<DiscordSettings>(combinedJson, SerializerOptions)!;
    }

    /// <summary>
    /// Gets the environment-variable key used by the .NET configuration provider for the specified Discord setting.
    /// </summary>
    public string GetEnvironmentKey(string key)
    {
        // "Bot:Token" becomes "Discord:Bot:Token", then "Discord__Bot__Token".
        return ConfigurationPath.Combine(ConfigurationRootName, key).Replace(":", "__", StringComparison.Ordinal);
    }

    private static void RemoveEmptyEntries(DiscordSettings settings)
    {
        // Keys are collected first so the dictionary is not changed while it is enumerated.
        foreach (var category in settings.Webhooks.Where(entry => string.IsNullOrWhiteSpace(entry.Value))
                     .Select(entry => entry.Key).ToList())
            settings.Webhooks.Remove(category);

        if (string.IsNullOrWhiteSpace(settings.Bot.Token)) settings.Bot.Token = null;
        if (string.IsNullOrWhiteSpace(settings.Bot.LayoutFile)) settings.Bot.LayoutFile = null;
    }

    private static JsonObject ParseObject(string json)
    {
        return JsonNode.Parse(json, documentOptions: DocumentOptions) as JsonObject
               ?? throw new JsonException("The JSON is not an object.");
    }



    /// <summary>
    /// Walks the union of both objects' keys. Objects recurse with the configuration path as
    /// prefix; anything else, arrays included, is a leaf copied from source only when defined
    /// elsewhere.
    /// </summary>
    private void CopyManagedValues(JsonObject target, JsonObject source, string prefix = "")
    {
        foreach (var propertyName in target.Select(entry => entry.Key)
                     .Union(source.Select(entry => entry.Key)).ToList())
        {
            var path = string.IsNullOrEmpty(prefix)
                ? propertyName
                : ConfigurationPath.Combine(prefix, propertyName);

            if ((target[propertyName] ?? source[propertyName]) is JsonObject)
            {
                var targetObject = target[propertyName] as JsonObject;
                if (targetObject is null)
                {
                    targetObject = new JsonObject();
                    // Created so overrides under a section found only in source have a place to
                    // go; it stays empty if none apply.
                    target[propertyName] = targetObject;
                }

                CopyManagedValues(targetObject, source[propertyName] as JsonObject ?? [], path);
                continue;
            }

            if (!IsDefinedElsewhere(path)) continue;

            var value = source[propertyName];
            // A value absent from source removes the target's, so the result mirrors source for
            // that key.
            if (value is not null) target[propertyName] = value.DeepClone();
            else target.Remove(propertyName);
        }
    }

    private async ValueTask<JsonObject> ReadRootAsync(CancellationToken cancellationToken)
    {
        var json = await File.ReadAllTextAsync(FilePath, cancellationToken).ConfigureAwait(false);
        return ParseObject(json);
    }

    private const string ConfigurationRootName = "Discord";

    private static readonly JsonDocumentOptions DocumentOptions = new()
    {
        AllowTrailingCommas = true,
        CommentHandling = JsonCommentHandling.Skip,
    };

    /// <summary>
    /// Nulls are omitted, so an unset value leaves no key; enums are written by name.
    /// </summary>
    private static readonly JsonSerializerOptions SerializerOptions = new()
    {
        WriteIndented = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        IgnoreReadOnlyProperties = true,
        Converters = { new JsonStringEnumConverter() },
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };
}
