using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;

/// <summary>
/// Optional Combining-Leftovers plugin.
///
/// <para>Upgrade recipes are gated: no mixing past the server cap
/// <see cref="CombiningLeftoversConfiguration.MaxBoxLevel"/>, and a recipe may further
/// demand a stage (<c>RequiredStageBoxLevel</c>) limited by an optional season cap override.
/// A gated mix is refused with <c>LeftoversCheckResult.BlockedByAdminCap</c> (cap) /
/// <c>BlockedBySeasonStage</c> (stage).</para>
///
/// <para>Pure planner: callers gather the bag + zen, call <see cref="PlanCombine"/> /
/// <see cref="PlanExchange"/>, and -- only on <see cref="LeftoversCheckResult.Ok"/> -- remove
/// the picked slots and grant the result.</para>
/// </summary>
public sealed class CombiningLeftoversEngine(
    CombiningLeftoversConfiguration configuration,
    CombiningLeftoversStore store,
    bool enabled)
{
    public CombiningLeftoversConfiguration Configuration { get; } = configuration;

    public CombiningLeftoversStore Store { get; } = store;

    /// <summary>True when the plugin is enabled.</summary>
    public bool Enabled { get; } = enabled;

    /// <summary>
    /// Effective stage gate for a mix: the lower of the admin ceiling
    /// (<see cref="CombiningLeftoversConfiguration.MaxBoxLevel"/>) and the optional
    /// season/current-stage override.
    /// </summary>
    public int EffectiveMaxBoxLevel(int? seasonCapOverride = null) =>
        seasonCapOverride is > 0 ? Math.Min(AdminMaxBoxLevel, seasonCapOverride.Value) : AdminMaxBoxLevel;

    /// <summary>The configured admin ceiling alone (no stage override).</summary>
    public int AdminMaxBoxLevel => Math.Max(1, Configuration.MaxBoxLevel);

    /// <summary>
    /// Plans a mixture: ingredient slots (in bag order, each unit used at most
    /// once) + the recipe zen cost. <paramref name="pickedSlots"/> is only meaningful on Ok.
    /// </summary>
    public LeftoversCheckResult PlanCombine(string recipeId, IReadOnlyList<BagItemDescriptor> bag,
        long playerZen, int? seasonCapOverride, out List<byte> pickedSlots)
    {
        // Set before any early return, so a refused plan always hands back an empty list.
        pickedSlots = [];
        if (!Enabled) return LeftoversCheckResult.Disabled;
        // The first enabled recipe whose trimmed Id matches, ignoring case, wins. A later recipe
        // with the same Id is never reached.
        LeftoverRecipe? recipe = Configuration.Recipes.FirstOrDefault(r =>
            r.Enabled && string.Equals(r.Id, recipeId?.Trim(), StringComparison.OrdinalIgnoreCase));
        if (recipe is null) return LeftoversCheckResult.NotFound;
        // Both the server-wide ceiling and the active season/stage gate the ladder
        // before anything else.
        if (recipe.RequiredStageBoxLevel > 0 && recipe.RequiredStageBoxLevel > AdminMaxBoxLevel)
            return LeftoversCheckResult.BlockedByAdminCap;
        // The admin cap is checked first, so a recipe above MaxBoxLevel reports BlockedByAdminCap
        // and not the stage. Example: cap 5, override 3, recipe stage 4 gives min(5,3)=3 and
        // BlockedBySeasonStage. A null or non-positive override falls back to the admin cap, and a
        // stage of 0 or less skips both gates.
        if (recipe.RequiredStageBoxLevel > 0 &&
            recipe.RequiredStageBoxLevel > EffectiveMaxBoxLevel(seasonCapOverride))
            return LeftoversCheckResult.BlockedBySeasonStage;
        // This only compares. Zen is never deducted here.
        if (playerZen < recipe.ZenCost) return LeftoversCheckResult.NotEnoughZen;
        // This counts the units already claimed from each slot across all ingredients. An
        // any-level ingredient therefore cannot reuse units a level-exact ingredient already took.
        Dictionary<byte, int> perSlot = [];
        foreach (LeftoverIngredient ing in recipe.Inputs)
        {
            int remaining = ing.Count;
            foreach (BagItemDescriptor item in bag)
            {
                if (remaining <= 0) break;
                if (item.Locked || item.Group != ing.Group || item.Number != ing.Number) continue;
                if (ing.ExactLevel >= 0 && item.Level != ing.ExactLevel) continue;
                perSlot.TryGetValue(item.Slot, out int alreadyTaken);
                // A negative quantity counts as an empty slot.
                int free = Math.Max(0, item.Quantity) - alreadyTaken;
                if (free <= 0) continue;
                int take = Math.Min(remaining, free);
                perSlot[item.Slot] = alreadyTaken + take;
                // One entry per unit, so taking 2 from slot 12 adds 12 twice. Callers remove one
                // unit per entry.
                for (int i = 0; i < take; i++) pickedSlots.Add(item.Slot);
                remaining -= take;
            }
            // All or nothing. A partly filled plan is discarded.
            if (remaining > 0)
            {
                pickedSlots.Clear();
                return LeftoversCheckResult.MissingIngredients;
            }
        }
        return LeftoversCheckResult.Ok;
    }

    /// <summary>Plans an exchange: <paramref name="pickedSlots"/> (input item count) on Ok.</summary>
    public LeftoversCheckResult PlanExchange(string offerId, IReadOnlyList<BagItemDescriptor> bag,
        out List<byte> pickedSlots)
    {
        pickedSlots = [];
        if (!Enabled) return LeftoversCheckResult.Disabled;
        LeftoverExchangeOffer? offer = Configuration.ExchangeOffers.FirstOrDefault(o =>
            o.Enabled && string.Equals(o.Id, offerId?.Trim(), StringComparison.OrdinalIgnoreCase));
        if (offer is null) return LeftoversCheckResult.NotFound;
        // There is a single input with no zen cost, so no per-slot tracking is needed. Each slot
        // is visited at most once.
        int remaining = offer.InputCount;
        foreach (BagItemDescriptor item in bag)
        {
            if (remaining <= 0) break;
            if (item.Locked || item.Group != offer.InputGroup || item.Number != offer.InputNumber) continue;
            if (offer.InputLevel >= 0 && item.Level != offer.InputLevel) continue;
            int take = Math.Min(remaining, Math.Max(0, item.Quantity));
            for (int i = 0; i < take; i++) pickedSlots.Add(item.Slot);
            remaining -= take;
        }
        if (remaining > 0)
        {
            pickedSlots.Clear();
            return LeftoversCheckResult.MissingIngredients;
        }
        return LeftoversCheckResult.Ok;
    }
}
