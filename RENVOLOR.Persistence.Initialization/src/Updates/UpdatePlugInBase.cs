using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Base class of an <see cref="IConfigurationUpdatePlugIn"/>: it applies the changes of <see cref="ApplyAsync"/>
/// and records the update as a <see cref="ConfigurationUpdate"/> of the context.
/// </summary>
public abstract class UpdatePlugInBase : IConfigurationUpdatePlugIn
{
    /// <inheritdoc />
    public Guid Key => this.GetType().GUID;

    /// <inheritdoc />
    public virtual int Version => 1;

    /// <inheritdoc />
    public abstract string Name { get; }

    /// <inheritdoc />
    public abstract string Description { get; }

    /// <inheritdoc />
    public abstract string DataInitializationKey { get; }

    /// <inheritdoc />
    public virtual bool IsMandatory => false;

    /// <inheritdoc />
    public virtual bool RunsOnNewDatabase => false;

    /// <inheritdoc />
    public abstract DateTime CreatedAt { get; }

    /// <inheritdoc />
    public virtual DateTime UpdatedAt => this.CreatedAt;

    /// <inheritdoc />
    public virtual IEnumerable<UpdateDependency> DependsOn => [];

    /// <inheritdoc />
    public async ValueTask ApplyUpdateAsync(IContext context, GameConfiguration gameConfiguration)
    {
        await this.ApplyAsync(context, gameConfiguration).ConfigureAwait(false);

        var installed = (await context.GetAsync<ConfigurationUpdate>().ConfigureAwait(false)).FirstOrDefault(u => u.Key == this.Key)
                        ?? context.CreateNew<ConfigurationUpdate>();
        installed.Key = this.Key;
        installed.Version = this.Version;
        installed.Name = this.Name;
        installed.Description = this.Description;
        installed.CreatedAt = this.CreatedAt;
        installed.UpdatedAt = this.UpdatedAt;
        installed.InstalledAt = DateTime.UtcNow;
    }

    /// <summary>
    /// Adds the attribute to the configuration, unless it holds an attribute with its id already.
    /// </summary>
    /// <param name="context">The context of the configuration.</param>
    /// <param name="gameConfiguration">The game configuration.</param>
    /// <param name="attribute">The attribute, e.g. of <see cref="RENVOLOR.GameLogic.Attributes.Stats"/>.</param>
    protected static void AddStatIfNotExists(IContext context, GameConfiguration gameConfiguration, AttributeDefinition attribute)
    {
        if (gameConfiguration.Attributes.Any(a => a.Id == attribute.Id))
        {
            return;
        }

        var persistent = context.CreateNew<AttributeDefinition>();
        persistent.Id = attribute.Id;
        persistent.Designation = attribute.Designation;
        persistent.Description = attribute.Description;
        persistent.MaximumValue = attribute.MaximumValue;
        gameConfiguration.Attributes.Add(persistent);
    }

    /// <summary>
    /// Applies the changes of the update to the configuration.
    /// </summary>
    /// <param name="context">The context of the configuration.</param>
    /// <param name="gameConfiguration">The game configuration.</param>
    protected abstract ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration);
}
