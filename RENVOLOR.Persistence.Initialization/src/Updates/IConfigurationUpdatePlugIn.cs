using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// An update of the game configuration which a database created by one data initialization gets once,
/// recorded as a <see cref="ConfigurationUpdate"/> with its <see cref="Key"/> and <see cref="Version"/>.
/// </summary>
[PlugInPoint("Configuration updates", "Updates the configuration of a database which was created by a data initialization.")]
[Guid("6B0F7C2E-3A41-4D5B-9E86-2C7D1F4A8B93")]
public interface IConfigurationUpdatePlugIn
{
    /// <summary>
    /// Gets the key of the update; the <see cref="Type.GUID"/> of its type.
    /// </summary>
    Guid Key { get; }

    /// <summary>
    /// Gets the version of the update; a higher version than the installed one makes it available again.
    /// </summary>
    int Version { get; }

    /// <summary>
    /// Gets the name of the update.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the description of the update.
    /// </summary>
    string Description { get; }

    /// <summary>
    /// Gets the key of the data initialization (<see cref="IDataInitializationPlugIn"/>) whose data this update changes.
    /// </summary>
    string DataInitializationKey { get; }

    /// <summary>
    /// Gets a value indicating whether the update is installed without asking; an optional one waits for the administrator.
    /// </summary>
    bool IsMandatory { get; }

    /// <summary>
    /// Gets a value indicating whether the update is applied on a newly created database, too;
    /// otherwise it is only registered as installed there, because the new data already holds it.
    /// </summary>
    bool RunsOnNewDatabase { get; }

    /// <summary>
    /// Gets the point in time when the update was created.
    /// </summary>
    DateTime CreatedAt { get; }

    /// <summary>
    /// Gets the point in time when the update was changed the last time.
    /// </summary>
    DateTime UpdatedAt { get; }

    /// <summary>
    /// Gets the updates which have to be installed before this one.
    /// </summary>
    IEnumerable<UpdateDependency> DependsOn { get; }

    /// <summary>
    /// Applies the update to the configuration and records it as installed in the context.
    /// </summary>
    /// <param name="context">The context of the configuration.</param>
    /// <param name="gameConfiguration">The game configuration.</param>
    ValueTask ApplyUpdateAsync(IContext context, GameConfiguration gameConfiguration);
}
