/*
 * Game configurations are read in one batch through the context's own connection when the loader
 * is enabled. Every other type, or a disabled loader, falls back to the base query.
 */
namespace RENVOLOR.Persistence.EntityFramework;

using System.Collections;
using Microsoft.EntityFrameworkCore;
using RENVOLOR.Persistence.EntityFramework.Loading;

/// <summary>
/// Reads the game configurations with the <see cref="GameConfigurationLoader"/>.
/// </summary>
internal partial class ConfigurationContext
{
    /// <inheritdoc />
    public override async ValueTask<IEnumerable> GetAsync(Type type, CancellationToken cancellationToken = default)
    {
        if (GetModelType(type) != typeof(Model.GameConfiguration) || !GameConfigurationLoader.IsEnabled)
        {
            return await base.GetAsync(type, cancellationToken).ConfigureAwait(false);
        }

        var connection = this.Context.Database.GetDbConnection();
        // The loader works on the raw connection, so it is opened here and closed in the finally
        // block even if loading fails.
        await this.Context.Database.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            var configurations = await new GameConfigurationLoader().LoadAsync(connection, cancellationToken).ConfigureAwait(false);
            foreach (var configuration in configurations)
            {
                // Attaching lets the context track the loaded objects, so later changes are seen.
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
