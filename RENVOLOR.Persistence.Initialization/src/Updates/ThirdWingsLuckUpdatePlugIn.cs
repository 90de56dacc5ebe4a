/*
 * Raises the result luck chance of one Chaos Machine crafting in the Season 6 configuration from 5
 * to 10. ApplyAsync gathers the craftings of every monster whose NPC window is the Chaos Machine
 * and removes duplicates. It then changes only the crafting with number 39 whose simple settings
 * still hold the value 5.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Grants the Season 6 server suite's 10% third-wings Luck.
/// </summary>
[PlugIn]
[Guid("B7F20C59-3E81-4D6A-9C14-08A5E6D3F172")]
[System.ComponentModel.DataAnnotations.Display(
    Name = PlugInName,
    Description = PlugInDescription)]
public class ThirdWingsLuckUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "3rd wings mix luck of the Season 6 server suite";
    internal const string PlugInDescription = "The 3rd level wings (stage 2) get luck at 10 % (was 5 %), unless the host changed it.";
    /// <summary>
    /// Matched against each crafting's Number; a crafting with any other number is not touched.
    /// </summary>
    internal const byte CraftingNumber = 39;

    /// <inheritdoc/>
    public override string Name => PlugInName;

    /// <inheritdoc/>
    public override string Description => PlugInDescription;

    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 11, 21, 16, 10, 0, DateTimeKind.Utc);

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // The crafting is shared by several NPCs, so it is found and changed once.
        var craftings = gameConfiguration.Monsters
            .Where(m => m.NpcWindow == NpcWindow.ChaosMachine)
            .SelectMany(m => m.ItemCraftings)
            .Distinct();
        foreach (var crafting in craftings)
        {
            // The property pattern also skips craftings without simple settings and any whose
            // chance is not exactly 5. A rate the host set, or one already raised to 10, is
            // therefore kept, and a second run changes nothing.
            if (crafting.Number == CraftingNumber &&
                crafting.SimpleCraftingSettings is { ResultItemLuckOptionChance: 5 } settings)
            {
                // The host may have chosen the rate.
                settings.ResultItemLuckOptionChance = 10;
            }
        }

        return ValueTask.CompletedTask;
    }
}
