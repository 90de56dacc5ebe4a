using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Applies the jewel buy and sell prices of the live Season 6/9 server suites: Jewel of Bless 3 000 000 zen,
/// Jewel of Life 16 000 000 zen, Jewel of Creation and Guardian 15 000 000 zen, and the price formulas of
/// their bundles accordingly.
/// </summary>
/// <remarks>Only the stock formulas of the base suite are altered, the other price definitions of the host keep.</remarks>
[PlugIn]
[Display(
    Name = PlugInName,
    Description = PlugInDescription)]
[Guid("4B9E2D71-8C05-4A36-B1F7-6E3D0A92C548")]
public class JewelNpcPricesUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Jewel NPC prices of the Season 6/9 server suites";
    internal const string PlugInDescription =
        "Bless 3 M, Life 16 M, Creation 15 M, Guardian 15 M (and their bundles), unless the host changed the price.";

    /// <summary>The price formula replacements of the live Season 6/9 server suites.</summary>
    private static readonly IReadOnlyDictionary<string, string> NewFormulas =
        new Dictionary<string, string>
        {
            ["9000000"] = "3000000", // Jewel of Bless
            ["45000000"] = "16000000", // Jewel of Life
            ["36000000"] = "15000000", // Jewel of Creation
            ["60000000"] = "15000000", // Jewel of Guardian
            ["(level + 1) * 9000000 * 10"] = "(level + 1) * 3000000 * 10", // bundle of Jewels of Bless
            ["(level + 1) * 45000000 * 10"] = "(level + 1) * 16000000 * 10", // bundle of Jewels of Life
            ["(level + 1) * 36000000 * 10"] = "(level + 1) * 15000000 * 10", // bundle of Jewels of Creation
            ["(level + 1) * 60000000 * 10"] = "(level + 1) * 15000000 * 10" // bundle of Jewels of Guardian
        };

    /// <inheritdoc />
    public override string Name => PlugInName;

    /// <inheritdoc />
    public override string Description => PlugInDescription;

    /// <inheritdoc />
    public override string DataInitializationKey => DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new DateTime(2026, 11, 21, 8, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc />
    protected override ValueTask ApplyAsync(
        IContext context,
        GameConfiguration gameConfiguration)
    {
        // Matches by formula text only. Any price definition carrying exactly one of these stock
        // formulas is replaced, whichever item it belongs to, and edited formulas are left alone.
        foreach (ItemPriceDefinition priceDefinition in gameConfiguration.ItemPriceDefinitions)
        {
            // Definitions without a formula are skipped. Trim tolerates surrounding whitespace,
            // but the inner text must match exactly, spacing included.
            if (priceDefinition.BasePriceFormula is not null &&
                NewFormulas.TryGetValue(priceDefinition.BasePriceFormula.Trim(), out string? newFormula))
            {
                // The replacement is stored without the surrounding whitespace. The new formulas
                // are not keys themselves, so a second run changes nothing. A level 2 bundle of
                // Bless, for example, becomes 3 × 3 000 000 × 10 = 90 000 000 zen.
                priceDefinition.BasePriceFormula = newFormula;
            }
        }

        return ValueTask.CompletedTask;
    }
}
