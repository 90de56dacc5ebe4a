using System.Collections;
using System.Reflection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;
using RENVOLOR.Web.Shared.Inputs;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// The search index of the game configuration: one entry for each object in the collections of the
/// configuration, e.g. each item definition or monster. It is built on first use and again whenever the
/// data source hands out another configuration (after a reload).
/// </summary>
public sealed class ConfigurationSearchIndexCache
{
    private readonly IDataSource<GameConfiguration> _configurations;
    private readonly SemaphoreSlim _lock = new(1, 1);
    private GameConfiguration? _indexed;
    private IReadOnlyList<ConfigurationSearchEntry> _entries = [];

    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigurationSearchIndexCache"/> class.
    /// </summary>
    /// <param name="configurations">The source of the game configuration.</param>
    public ConfigurationSearchIndexCache(IDataSource<GameConfiguration> configurations)
    {
        this._configurations = configurations;
    }

    /// <summary>Gets the entries of the index, as of the last <see cref="EnsureLoadedAsync"/>.</summary>
    public IReadOnlyList<ConfigurationSearchEntry> Entries => this._entries;

    /// <summary>Builds the index, unless it was built for the current configuration already.</summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    public async ValueTask EnsureLoadedAsync(CancellationToken cancellationToken)
    {
        var configuration = await this._configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false);
        if (ReferenceEquals(configuration, this._indexed))
        {
            return;
        }

        await this._lock.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            if (!ReferenceEquals(configuration, this._indexed))
            {
                this._entries = BuildEntries(configuration);
                this._indexed = configuration;
            }
        }
        finally
        {
            this._lock.Release();
        }
    }

    private static List<ConfigurationSearchEntry> BuildEntries(GameConfiguration configuration)
    {
        var entries = new List<ConfigurationSearchEntry>();
        foreach (var property in typeof(GameConfiguration).GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (property.PropertyType == typeof(string)
                || !property.PropertyType.IsGenericType
                || property.PropertyType.GetGenericArguments() is not [var elementType]
                || !elementType.IsClass
                || property.GetIndexParameters().Length > 0
                || property.GetValue(configuration) is not IEnumerable values)
            {
                continue;
            }

            foreach (var value in values)
            {
                if (value is null)
                {
                    continue;
                }

                var caption = LookupField<object>.CaptionOf(value);
                var path = $"{property.Name} / {caption}";
                var id = value.GetType().GetProperty("Id")?.GetValue(value);
                var url = $"edit-config/{elementType.FullName}/{id}";
                entries.Add(new ConfigurationSearchEntry(
                    caption,
                    path,
                    url,
                    $"{path} {elementType.Name}".ToLowerInvariant(),
                    caption.ToLowerInvariant()));
            }
        }

        return entries;
    }
}
