using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Version095d;

/// <summary>
/// Creates the initial data of Version 0.95d.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.DataInitialization095d_Name), Description = nameof(PlugInResources.DataInitialization095d_Description), ResourceType = typeof(PlugInResources))]
[Guid("5D2E8B44-0C7A-4F63-B1A9-3E6D72F4C8A2")]
public class DataInitialization : DataInitializationBase
{
    /// <summary>
    /// The key of this data initialization, which the configuration updates of its data name.
    /// </summary>
    public const string Id = "0.95d";

    /// <summary>
    /// Initializes a new instance of the <see cref="DataInitialization"/> class.
    /// </summary>
    /// <param name="persistenceContextProvider">The persistence context provider.</param>
    /// <param name="loggerFactory">The logger factory.</param>
    public DataInitialization(IPersistenceContextProvider persistenceContextProvider, ILoggerFactory loggerFactory)
        : base(persistenceContextProvider, loggerFactory)
    {
    }

    /// <inheritdoc />
    public override string Key => Id;

    /// <inheritdoc />
    public override string Caption => PlugInResources.DataInitialization095d_Name;

    /// <inheritdoc />
    protected override (byte Season, byte Episode, string Description) Client => (0, 0, "Version 0.95d");

    /// <inheritdoc />
    protected override short MaximumLevel => 400;

    /// <inheritdoc />
    protected override IEnumerable<(byte Number, Expression<Func<string>> Name, byte? EvolvesFrom)> CharacterClassesOfVersion =>
    [
        (0, () => CharacterClassNames.DarkWizard, null),
        (4, () => CharacterClassNames.DarkKnight, null),
        (8, () => CharacterClassNames.FairyElf, null),
        (12, () => CharacterClassNames.MagicGladiator, null),
    ];

    /// <inheritdoc />
    protected override IEnumerable<(short Number, Expression<Func<string>> Name)> MapsOfVersion =>
    [
        (0, () => MapNames.Lorencia),
        (1, () => MapNames.Dungeon),
        (2, () => MapNames.Devias),
        (3, () => MapNames.Noria),
        (4, () => MapNames.LostTower),
        (6, () => MapNames.Arena),
        (7, () => MapNames.Atlans),
        (8, () => MapNames.Tarkan),
        (10, () => MapNames.Icarus),
    ];
}
