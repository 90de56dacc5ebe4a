using System.ComponentModel.DataAnnotations;
using System.Reflection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.Shared.Models;
using RENVOLOR.Web.Shared.Services;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Provides the rows of the plug-in list: the plug-in configurations of the game configuration, with the
/// name, description and plug-in point of their plug-in types.
/// </summary>
public sealed class PlugInController : IDataService<PlugInConfigurationViewItem>
{
    private readonly IDataSource<GameConfiguration> _configurations;

    /// <summary>
    /// Initializes a new instance of the <see cref="PlugInController"/> class.
    /// </summary>
    /// <param name="configurations">The source of the game configuration.</param>
    /// <param name="plugInManager">The plug-in manager of the game servers.</param>
    public PlugInController(IDataSource<GameConfiguration> configurations, PlugInManager plugInManager)
    {
        _configurations = configurations;
        PlugInTypes = TypesOf(plugInManager);
    }

    /// <inheritdoc />
    public event Action? DataChanged;

    /// <summary>
    /// Gets the known plug-in types by their type id.
    /// </summary>
    internal IReadOnlyDictionary<Guid, Type> PlugInTypes { get; }

    /// <inheritdoc />
    public async Task<List<PlugInConfigurationViewItem>> GetAsync(int offset, int count)
    {
        var configuration = await _configurations.GetOwnerAsync(default).ConfigureAwait(false);
        return configuration.PlugInConfigurations
            .Select(c => (Configuration: c, Type: PlugInTypes.GetValueOrDefault(c.TypeId)))
            .Select(p => new PlugInConfigurationViewItem
            {
                Id = p.Configuration.GetId(),
                TypeId = p.Configuration.TypeId,
                PlugInName = p.Type?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? p.Type?.Name ?? p.Configuration.TypeId.ToString(),
                PlugInDescription = p.Type?.GetCustomAttribute<DisplayAttribute>()?.GetDescription(),
                PlugInPointName = p.Type?.GetInterfaces().Select(i => i.GetCustomAttribute<PlugInPointAttribute>()?.Name).FirstOrDefault(n => n is not null),
                IsActive = p.Configuration.IsActive,
                HasCustomConfiguration = p.Type?.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ISupportCustomConfiguration<>)) ?? false,
            })
            .OrderBy(i => i.PlugInName, StringComparer.CurrentCultureIgnoreCase)
            .Skip(offset)
            .Take(count)
            .ToList();
    }


    /// <summary>
    /// Gets the plug-in types which the plug-in manager knows, by their type id.
    /// </summary>
    /// <param name="manager">The plug-in manager.</param>
    internal static IReadOnlyDictionary<Guid, Type> TypesOf(PlugInManager manager)
        => manager.KnownPlugInTypes.GroupBy(t => t.GUID).ToDictionary(g => g.Key, g => g.First());
}
