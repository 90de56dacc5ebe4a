namespace RENVOLOR.Persistence.EntityFramework;

using System.Collections;
using Microsoft.EntityFrameworkCore;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.EntityFramework.Loading;

/// <summary>
/// The context of the configuration. Game configurations are read in one batch by the
/// <see cref="GameConfigurationLoader"/>, unless it is switched off.
/// </summary>
internal class ConfigurationContext : EntityFrameworkContextBase, IConfigurationContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigurationContext"/> class.
    /// </summary>
    /// <param name="context">The database context.</param>
    public ConfigurationContext(DbContext context)
        : base(context)
    {
    }

    /// <inheritdoc />
    public async ValueTask<Guid?> GetDefaultGameConfigurationIdAsync(CancellationToken cancellationToken)
        => await this.Context.Set<Model.GameConfiguration>().Select(c => (Guid?)c.Id).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);

    /// <inheritdoc />
    public override async ValueTask<IEnumerable> GetAsync(Type type, CancellationToken cancellationToken = default)
    {
        if (GetModelType(type) != typeof(Model.GameConfiguration) || !GameConfigurationLoader.IsEnabled)
        {
            return await base.GetAsync(type, cancellationToken).ConfigureAwait(false);
        }

        var connection = this.Context.Database.GetDbConnection();
        await this.Context.Database.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            var configurations = await new GameConfigurationLoader().LoadAsync(connection, cancellationToken).ConfigureAwait(false);
            foreach (var configuration in configurations)
            {
                this.Context.Attach(configuration);
            }

            return configurations;
        }
        finally
        {
            await this.Context.Database.CloseConnectionAsync().ConfigureAwait(false);
        }
    }
}
