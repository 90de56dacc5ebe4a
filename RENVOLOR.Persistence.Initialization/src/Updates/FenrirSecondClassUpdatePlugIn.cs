/*
 * Removes the classes numbered 0, 4, 8 and 20 from the Fenrir's qualified characters, but only
 * when all four are still qualified. If the item is missing or any of the four was already
 * removed, the list is left as it is, so a host's edit or a repeated run is not overwritten.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;
using Properties = RENVOLOR.Persistence.Initialization.Properties;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Removes the first classes from the characters which qualify for the Fenrir (item group 13, number 37).
/// The plug-in only takes action if all the first classes are still qualified.
/// </summary>
[PlugIn]
[Display(Name = nameof(Properties.PlugInResources.FenrirSecondClassUpdatePlugIn_Name), ResourceType = typeof(Properties.PlugInResources),
    Description = nameof(Properties.PlugInResources.FenrirSecondClassUpdatePlugIn_Description))]
[Guid("D19E6B65-3F35-444A-896F-A7928C271849")]
public class FenrirSecondClassUpdatePlugIn : UpdatePlugInBase
{
    /// <summary>The numbers of the first classes.</summary>
    private static readonly byte[] FirstClassNumbers = [0, 4, 8, 20];

    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;
    public override string Name => Properties.PlugInResources.FenrirSecondClassUpdatePlugIn_Name;
    public override string Description => Properties.PlugInResources.FenrirSecondClassUpdatePlugIn_Description;
    public override bool IsMandatory => true;
    public override DateTime CreatedAt => new(2026, 11, 22, 6, 0, 0, DateTimeKind.Utc);

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // The Fenrir is found by item group 13 and number 37. When it is absent, the update does
        // nothing.
        var fenrir = gameConfiguration.Items.FirstOrDefault(i => i.Group == 13 && i.Number == 37);

        // All four numbers must be present. If, for example, class 20 is already gone, none of the
        // others are removed.
        if (fenrir is not null &&
            FirstClassNumbers.All(fc => fenrir.QualifiedCharacters.Any(c => c.Number == fc)))
        {
            // The matches are copied with ToList before removing them, because removing from the
            // collection while enumerating it would break the enumeration.
            foreach (var characterClass in fenrir.QualifiedCharacters.Where(c => FirstClassNumbers.Contains(c.Number)).ToList())
            {
                fenrir.QualifiedCharacters.Remove(characterClass);
            }
        }

        return ValueTask.CompletedTask;
    }
}
