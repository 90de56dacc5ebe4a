namespace RENVOLOR.Persistence.EntityFramework;

using Microsoft.EntityFrameworkCore;
using RENVOLOR.DataModel.Configuration;

/// <summary>
/// The context of the configuration. Game configurations are read in one batch by the
/// <see cref="GameConfigurationLoader"/>, unless it is switched off.
/// </summary>
internal partial class ConfigurationContext : EntityFrameworkContextBase, IConfigurationContext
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
}
