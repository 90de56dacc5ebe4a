using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Persistence.Initialization.Updates.SeasonNine;

/// <summary>
/// Base class of the updates which add the Season 9 data to the <see cref="VersionSeasonSix.DataInitialization"/> data.
/// They change the configuration only in a Season 9 instance (<see cref="RenvolorSeasonInstance.IsSeasonNine"/>),
/// which has a database of its own; elsewhere they are only recorded as installed.
/// </summary>
public abstract class SeasonNineUpdatePlugInBase : UpdatePlugInBase
{
    private readonly Func<bool> _isSeasonNine;

    /// <summary>
    /// Initializes a new instance of the <see cref="SeasonNineUpdatePlugInBase"/> class for the season of this instance.
    /// </summary>
    protected SeasonNineUpdatePlugInBase()
        : this(() => RenvolorSeasonInstance.IsSeasonNine)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SeasonNineUpdatePlugInBase"/> class.
    /// </summary>
    /// <param name="isSeasonNine">Tells whether this is a Season 9 instance.</param>
    protected SeasonNineUpdatePlugInBase(Func<bool> isSeasonNine)
    {
        this._isSeasonNine = isSeasonNine;
    }

    /// <inheritdoc />
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    /// <remarks>A new Season 9 database needs the Season 9 data as well.</remarks>
    public override bool RunsOnNewDatabase => true;

    /// <inheritdoc />
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        return this._isSeasonNine() ? this.ApplySeasonNineAsync(context, gameConfiguration) : ValueTask.CompletedTask;
    }

    /// <summary>
    /// Applies the changes of the update to the configuration of a Season 9 instance.
    /// </summary>
    /// <param name="context">The context of the configuration.</param>
    /// <param name="gameConfiguration">The game configuration.</param>
    protected abstract ValueTask ApplySeasonNineAsync(IContext context, GameConfiguration gameConfiguration);
}
