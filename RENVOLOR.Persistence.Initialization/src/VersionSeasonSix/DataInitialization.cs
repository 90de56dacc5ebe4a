using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.VersionSeasonSix;

/// <summary>
/// Creates the initial data of Season 6 Episode 3.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.DataInitialization_Name), Description = nameof(PlugInResources.DataInitialization_Description), ResourceType = typeof(PlugInResources))]
[Guid("9A4F1D63-7B2C-4E85-8D0E-5C1B6A3F9E74")]
public class DataInitialization : DataInitializationBase
{
    /// <summary>
    /// The key of this data initialization, which the configuration updates of its data name.
    /// </summary>
    public const string Id = "season6";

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
    public override string Caption => PlugInResources.DataInitialization_Name;

    /// <inheritdoc />
    protected override (byte Season, byte Episode, string Description) Client => (6, 3, "Season 6 Episode 3");

    /// <inheritdoc />
    protected override short MaximumLevel => 400;

    /// <inheritdoc />
    protected override IEnumerable<(byte Number, Expression<Func<string>> Name, byte? EvolvesFrom)> CharacterClassesOfVersion =>
    [
        (0, () => CharacterClassNames.DarkWizard, null),
        (2, () => CharacterClassNames.SoulMaster, 0),
        (3, () => CharacterClassNames.GrandMaster, 2),
        (4, () => CharacterClassNames.DarkKnight, null),
        (6, () => CharacterClassNames.BladeKnight, 4),
        (7, () => CharacterClassNames.BladeMaster, 6),
        (8, () => CharacterClassNames.FairyElf, null),
        (10, () => CharacterClassNames.MuseElf, 8),
        (11, () => CharacterClassNames.HighElf, 10),
        (12, () => CharacterClassNames.MagicGladiator, null),
        (13, () => CharacterClassNames.DuelMaster, 12),
        (16, () => CharacterClassNames.DarkLord, null),
        (17, () => CharacterClassNames.LordEmperor, 16),
        (20, () => CharacterClassNames.Summoner, null),
        (22, () => CharacterClassNames.BloodySummoner, 20),
        (23, () => CharacterClassNames.DimensionMaster, 22),
        (24, () => CharacterClassNames.RageFighter, null),
        (25, () => CharacterClassNames.FistMaster, 24),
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
        (30, () => MapNames.ValleyOfLoren),
        (31, () => MapNames.LandOfTrials),
        (33, () => MapNames.Aida),
        (34, () => MapNames.CrywolfFortress),
        (37, () => MapNames.KanturuI),
        (38, () => MapNames.KanturuIII),
        (51, () => MapNames.Elvenland),
        (56, () => MapNames.SwampOfCalmness),
        (57, () => MapNames.LaCleon),
        (63, () => MapNames.Vulcanus),
        (79, () => MapNames.LorenMarket),
        (80, () => MapNames.Karutan1),
        (81, () => MapNames.Karutan2),
    ];
}
