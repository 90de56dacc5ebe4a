/*
 * Adjusts a Chaos Machine success rate using the configuration of the player's game context.
 * AdjustSuccessRate starts from the recipe's override percent or the base rate, applies the recipe
 * multiplier and then the server-wide multiplier, and rounds the result into 1–100. When the
 * plug-in is absent or disabled, the base rate is returned unchanged.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;
namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

/// <summary>
/// Matched by RecipeNumber. When several entries share a number, the first one wins.
/// </summary>
public sealed class ChaosRecipeOverride
{
    public byte RecipeNumber { get; set; }

    [StringLength(80)]
    public string RecipeName { get; set; } = string.Empty;

    [Range(0.1, 10)]
    public double RateMultiplier { get; set; } = 1;

    /// <summary>
    /// Replaces the base rate before any multiplier. An override of 0 makes the result 0.
    /// </summary>
    [Range(0, 100)]
    public byte? SuccessRateOverridePercent { get; set; }
}

public sealed class ChaosRatesConfiguration
{
    public bool Enabled { get; set; }

    [Range(0.1, 10)]
    public double ServerWideMultiplier { get; set; } = 1;

    public List<ChaosRecipeOverride> RecipeOverrides { get; set; } = [];
}

[PlugIn]
[Display(
    Name = "Chaos machine rates",
    Description = "Per-recipe and global Chaos Machine success rate multiplier shown to players.")]
[Guid("3C9E1B47-5D28-4A6F-8E91-2B4C6D8A0E17")]
public sealed class ChaosRatesPlugIn : IFeaturePlugIn, ISupportCustomConfiguration<ChaosRatesConfiguration>, ISupportDefaultCustomConfiguration
{
    public ChaosRatesConfiguration? Configuration { get; set; }

    public static byte AdjustSuccessRate(Player? player, byte? recipeNumber, byte baseSuccessRate)
    {
        var config = player?.GameContext.FeaturePlugIns.GetPlugIn<ChaosRatesPlugIn>()?.Configuration;
        if (config is null || !config.Enabled)
            return baseSuccessRate;

        var recipe = recipeNumber is { } number
            ? config.RecipeOverrides.FirstOrDefault(r => r.RecipeNumber == number)
            : null;

        double adjusted;
        // A base of 0 stays 0 unless an override supplies a rate.
        if (baseSuccessRate == 0 && recipe?.SuccessRateOverridePercent is null)
            return 0;

        adjusted = recipe?.SuccessRateOverridePercent ?? baseSuccessRate;
        if (recipe is not null && Math.Abs(recipe.RateMultiplier - 1) > 0.0001)
            adjusted *= Math.Clamp(recipe.RateMultiplier, 0.1, 10);

        // The server-wide multiplier skips a base rate of 100 that has no override. Example: base
        // 60, recipe 1.5 and server 1.2 give 60 × 1.5 × 1.2 = 108, clamped to 100. Base 100 with
        // server 0.5 and no override stays 100.
        if (recipe?.SuccessRateOverridePercent is null || Math.Abs(config.ServerWideMultiplier - 1) > 0.0001)
        {
            if (recipe?.SuccessRateOverridePercent is null && baseSuccessRate < 100)
            {
                adjusted *= Math.Clamp(config.ServerWideMultiplier, 0.1, 10);
            }
            else if (recipe?.SuccessRateOverridePercent is not null && Math.Abs(config.ServerWideMultiplier - 1) > 0.0001)
            {
                adjusted *= Math.Clamp(config.ServerWideMultiplier, 0.1, 10);
            }
        }

        if (adjusted <= 0)
            return 0;

        // Any positive result is kept at 1 or more. For example, 0.4 rounds to 0 and becomes 1.
        return (byte)Math.Clamp((int)Math.Round(adjusted), 1, 100);
    }

    public object CreateDefaultConfig() => new ChaosRatesConfiguration();
}
