using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;
using RENVOLOR.Web.Shared.Inputs;
using RENVOLOR.Web.Shared.Services;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Provides the rows of a configuration grid (<c>edit-config-grid/{type}</c>): the objects of a type which the game
/// configuration holds, else all objects of the type in the configuration's persistence context, by their caption.
/// </summary>
/// <typeparam name="T">The type of the objects.</typeparam>
public sealed class ConfigurationDataService<T> : IDataService<T>
    where T : class
{
    private readonly IDataSource<GameConfiguration> _configurations;

    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigurationDataService{T}"/> class.
    /// </summary>
    /// <param name="configurations">The source of the game configuration.</param>
    public ConfigurationDataService(IDataSource<GameConfiguration> configurations)
    {
        _configurations = configurations;
    }

    /// <inheritdoc />
    public event Action? DataChanged;

    /// <inheritdoc />
    public async Task<List<T>> GetAsync(int offset, int count)
    {
        await _configurations.GetOwnerAsync().ConfigureAwait(false);
        var items = GameConfigurationHelper.Enumerables.ContainsKey(typeof(T))
            ? _configurations.GetAll<T>()
            : await (await _configurations.GetContextAsync().ConfigureAwait(false)).GetAsync<T>().ConfigureAwait(false);
        return items.OrderBy(LookupField<T>.CaptionOf, StringComparer.CurrentCultureIgnoreCase).Skip(offset).Take(count).ToList();
    }

    /// <summary>
    /// Lets the shown rows be loaded again, e.g. after an object was added.
    /// </summary>
    public void NotifyChanged() => DataChanged?.Invoke();
}
