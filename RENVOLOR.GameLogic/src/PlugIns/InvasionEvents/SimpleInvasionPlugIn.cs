using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// An invasion with the plain <see cref="PeriodicInvasionConfiguration"/>, whose default configuration comes
/// from a factory.
/// </summary>
public abstract class SimpleInvasionPlugIn : BaseInvasionPlugIn<PeriodicInvasionConfiguration>, ISupportDefaultCustomConfiguration
{
    private readonly Func<PeriodicInvasionConfiguration> defaultConfigurationFactory;

    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleInvasionPlugIn"/> class.
    /// </summary>
    /// <param name="defaultConfigurationFactory">The factory of the default configuration.</param>
    protected SimpleInvasionPlugIn(Func<PeriodicInvasionConfiguration> defaultConfigurationFactory)
    {
        this.defaultConfigurationFactory = defaultConfigurationFactory;
    }

    /// <inheritdoc />
    public object CreateDefaultConfig() => this.defaultConfigurationFactory();
}
