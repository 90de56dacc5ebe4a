/*
 * Strips one character class from the qualified characters of each item definition listed in
 * Items. ApplyAsync walks the table, finds the definition by group and number, and removes the
 * first class whose Number matches. A missing definition or an already absent class is skipped, so
 * a second run changes nothing.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Removes the first class from the qualified characters of the listed class rank 2 items.
/// </summary>
[PlugIn]
[Display(
    Name = PlugInName,
    Description = PlugInDescription)]
[Guid("C59D0E72-8A14-4B3F-A6E9-2F7B1D8C4053")]
public class SecondClassItemsUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName
        = "Second class items of the Season 6/9 server suites";

    internal const string PlugInDescription
        = "Items of class rank 2 (e.g. Dark Phoenix, Grand Soul, Divine sets) need the second class; the "
          + "first class can't wear them any more.";

    /// <summary>
    /// Each entry holds the item group, the item number and the Number of the character class to
    /// remove. For example, (5, 18, 20) removes class 20 from item 18 of group 5. Only the class
    /// numbers 0, 4, 8 and 20 appear.
    /// </summary>
    internal static IReadOnlyList<(byte Group, short Number, byte FirstClass)> Items { get; } =
    [
        (0, 17, 4), (0, 20, 4), (0, 22, 4), (0, 24, 4), (0, 26, 4), (0, 27, 4),
        (2, 7, 8), (2, 16, 8),
        (3, 10, 4), (3, 11, 4),
        (4, 17, 8), (4, 19, 8), (4, 20, 8), (4, 21, 8), (4, 22, 8), (4, 23, 8), (4, 24, 8),
        (5, 9, 0), (5, 11, 0), (5, 12, 0), (5, 13, 0), (5, 18, 20), (5, 19, 20), (5, 20, 20),
        (5, 31, 0), (5, 33, 0), (5, 34, 20),
        (6, 15, 0), (6, 16, 8), (6, 17, 4), (6, 19, 8), (6, 20, 0),
        (7, 17, 4), (7, 18, 0), (7, 19, 8), (7, 21, 4), (7, 22, 0), (7, 24, 8), (7, 29, 4), (7, 30, 0), (7, 31, 8),
        (7, 42, 20), (7, 43, 20), (7, 44, 20),
        (8, 17, 4), (8, 18, 0), (8, 19, 8), (8, 21, 4), (8, 22, 0), (8, 24, 8), (8, 29, 4), (8, 30, 0),
        (8, 31, 8), (8, 42, 20), (8, 43, 20), (8, 44, 20),
        (9, 17, 4), (9, 18, 0), (9, 19, 8), (9, 21, 4), (9, 22, 0), (9, 24, 8), (9, 29, 4), (9, 30, 0),
        (9, 31, 8), (9, 42, 20), (9, 43, 20), (9, 44, 20),
        (10, 17, 4), (10, 18, 0), (10, 19, 8), (10, 21, 4), (10, 22, 0), (10, 24, 8), (10, 29, 4), (10, 30, 0),
        (10, 31, 8), (10, 42, 20), (10, 43, 20), (10, 44, 20),
        (11, 17, 4), (11, 18, 0), (11, 19, 8), (11, 21, 4), (11, 22, 0), (11, 24, 8), (11, 29, 4), (11, 30, 0),
        (11, 31, 8), (11, 42, 20), (11, 43, 20), (11, 44, 20),
        (12, 3, 8), (12, 4, 0), (12, 5, 4), (12, 12, 4), (12, 18, 8), (12, 19, 4), (12, 42, 20),
        (12, 44, 4), (12, 45, 8), (12, 46, 8),
    ];

    public override string Name => PlugInName;

    public override string Description => PlugInDescription;

    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    public override bool IsMandatory => true;

    public override DateTime CreatedAt => new(2026, 11, 21, 17, 10, 0, DateTimeKind.Utc);

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        foreach ((byte group, short number, byte firstClass) in Items)
        {
            // Only the first definition with this group and number is changed.
            ItemDefinition? item = gameConfiguration.Items.FirstOrDefault(
                i => i.Group == group && i.Number == number);
            // When item is null, qualified stays null through the null-conditional operator. So
            // the removal below runs only for a found item that lists the class.
            CharacterClass? qualified = item?.QualifiedCharacters.FirstOrDefault(c => c.Number == firstClass);
            if (qualified is not null)
            {
                // item is not null here, because qualified could only be found through it.
                item!.QualifiedCharacters.Remove(qualified);
            }
        }

        return ValueTask.CompletedTask;
    }
}
