using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Initialization.Properties;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Base of the updates which add the <see cref="SystemConfiguration"/> to a database created before it existed, so that the
/// System entry of the configuration menu has something to edit. It gets the values a new database gets
/// (see <see cref="DataInitializationBase"/>).
/// </summary>
public abstract class SystemConfigurationAddedPlugInBase : UpdatePlugInBase
{
    /// <inheritdoc />
    public override string Name => PlugInResources.SystemConfigurationAddedPlugInBase_Name;

    /// <inheritdoc />
    public override string Description => PlugInResources.SystemConfigurationAddedPlugInBase_Description;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new(2026, 11, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc />
    protected override async ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        if ((await context.GetAsync<SystemConfiguration>().ConfigureAwait(false)).Any())
        {
            return;
        }

        var systemConfiguration = context.CreateNew<SystemConfiguration>();
        systemConfiguration.AutoStart = true;
        systemConfiguration.AutoUpdateSchema = true;
        systemConfiguration.IpResolver = RENVOLOR.Network.IpResolverType.Loopback;
    }
}
