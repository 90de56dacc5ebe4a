using System.ComponentModel.DataAnnotations;
using System.Reflection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.Persistence;
using RENVOLOR.Web.Shared.Models;
using RENVOLOR.Web.Shared.Services;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Provides the rows of the chat command list: the plug-in configurations whose plug-in is a chat command.
/// </summary>
public sealed class ChatCommandController : IDataService<ChatCommandViewItem>
{
    private readonly IDataSource<GameConfiguration> _configurations;

    private readonly IReadOnlyDictionary<Guid, Type> _plugInTypes;

    /// <summary>
    /// Initializes a new instance of the <see cref="ChatCommandController"/> class.
    /// </summary>
    /// <param name="configurations">The source of the game configuration.</param>
    /// <param name="plugInManager">The plug-in manager of the game servers.</param>
    public ChatCommandController(IDataSource<GameConfiguration> configurations, RENVOLOR.PlugIns.PlugInManager plugInManager)
    {
        _configurations = configurations;
        _plugInTypes = PlugInController.TypesOf(plugInManager);
    }

    /// <inheritdoc />
    public event Action? DataChanged;

    /// <inheritdoc />
    public async Task<List<ChatCommandViewItem>> GetAsync(int offset, int count)
    {
        var configuration = await _configurations.GetOwnerAsync(default).ConfigureAwait(false);
        return configuration.PlugInConfigurations
            .Select(c => (Configuration: c, Type: _plugInTypes.GetValueOrDefault(c.TypeId)))
            .Where(p => p.Type is not null && typeof(IChatCommandPlugIn).IsAssignableFrom(p.Type))
            .Select(p => (p.Configuration, Type: p.Type!, Help: p.Type!.GetCustomAttribute<ChatCommandHelpAttribute>()))
            .Select(p => new ChatCommandViewItem
            {
                Id = p.Configuration.GetId(),
                Key = p.Help?.Command ?? string.Empty,
                Name = p.Type.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? p.Type.Name,
                Description = p.Type.GetCustomAttribute<DisplayAttribute>()?.GetDescription(),
                MinimumStatus = p.Help?.MinimumStatus.ToString(),
                IsActive = p.Configuration.IsActive,
            })
            .OrderBy(i => i.Key, StringComparer.OrdinalIgnoreCase)
            .Skip(offset)
            .Take(count)
            .ToList();
    }
}
