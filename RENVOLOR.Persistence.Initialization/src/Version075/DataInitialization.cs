using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Version075;

/// <summary>
/// Creates the initial data of Version 0.75.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.DataInitialization075_Name), Description = nameof(PlugInResources.DataInitialization075_Description), ResourceType = typeof(PlugInResources))]
[Guid("1C5BEE27-84F9-4E6F-A5D4-6A7E1C23B0F1")]
public class DataInitialization : DataInitializationBase
{
    /// <summary>
    /// The key of this data initialization, which the configuration updates of its data name.
    /// </summary>
    public const string Id = "0.75";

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
    public override string Caption => PlugInResources.DataInitialization075_Name;

    /// <inheritdoc />
    protected override (byte Season, byte Episode, string Description) Client => (0, 0, "Version 0.75");

    /// <inheritdoc />
    protected override short MaximumLevel => 400;

    /// <inheritdoc />
    protected override IEnumerable<(byte Number, Expression<Func<string>> Name, byte? EvolvesFrom)> CharacterClassesOfVersion =>
    [
        (0, () => CharacterClassNames.DarkWizard, null),
        (4, () => CharacterClassNames.DarkKnight, null),
        (8, () => CharacterClassNames.FairyElf, null),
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
    ];
}
