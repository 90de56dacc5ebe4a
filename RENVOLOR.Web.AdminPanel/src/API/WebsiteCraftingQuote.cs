using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.GameLogic.PlayerActions.Craftings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Detects <see cref="ItemCrafting"/> recipes that qualify for the website-side crafting flow.
///
/// <para><b>Detection rule.</b> A recipe qualifies when:
/// <list type="number">
///   <item><description>It has <see cref="ItemCrafting.SimpleCraftingSettings"/>, AND</description></item>
///   <item><description><see cref="ItemCrafting.ItemCraftingHandlerClassName"/> resolves to a
///   type that derives from <see cref="SimpleItemCraftingHandler"/> (an empty class name resolves to
///   <see cref="SimpleItemCraftingHandler"/> itself), AND</description></item>
///   <item><description>The resolved handler's <c>TryGetRequiredItems</c> and <c>GetPrice</c>
///   methods are NOT overridden by the concrete subclass - i.e. only the base
///   <see cref="SimpleItemCraftingHandler"/> implementation runs.</description></item>
/// </list>
///
/// If a handler overrides either method, this helper returns false.
/// </summary>
internal static class WebsiteCraftingQuote
{
    /// <summary>
    /// True when the recipe is configured for website-side crafting based on the rule above.
    /// </summary>
    internal static bool UsesSettings(ItemCrafting recipe)
    {
        if (recipe.SimpleCraftingSettings == null)
        {
            return false;
        }

        Type? resolved = Resolve(recipe);
        if (resolved == null || !SimpleType.IsAssignableFrom(resolved))
        {
            return false;
        }

        MethodInfo? tryGet = resolved.GetMethod("TryGetRequiredItems");
        // This looks up only a non-public instance method with exactly these parameter types.
        MethodInfo? price = resolved.GetMethod(
            "GetPrice",
            BindingFlags.Instance | BindingFlags.NonPublic,
            Type.DefaultBinder,
            new[] { typeof(byte), typeof(IList<RENVOLOR.GameLogic.PlayerActions.Craftings.CraftingRequiredItemLink>) },
            null);

        // An override's DeclaringType is the subclass, so any override fails this check. A method
        // that isn't found is null, which also fails.
        if (tryGet?.DeclaringType != SimpleType)
        {
            return false;
        }

        if (price?.DeclaringType != SimpleType)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when the resolved handler has NOT overridden the protected
    /// <c>AddRandomExcellentOptions(Item, Player)</c> hook, i.e. the base
    /// <see cref="SimpleItemCraftingHandler"/> implementation runs.
    /// </summary>
    internal static bool UsesSettingsExcellentRoll(ItemCrafting recipe)
    {
        Type? resolved = Resolve(recipe);
        // Unlike UsesSettings, this doesn't require SimpleCraftingSettings. An unresolved type
        // gives null, so the result is false.
        return resolved?.GetMethod(
            "AddRandomExcellentOptions",
            BindingFlags.Instance | BindingFlags.NonPublic,
            Type.DefaultBinder,
            new[] { typeof(RENVOLOR.DataModel.Entities.Item), typeof(RENVOLOR.GameLogic.Player) },
            null)?.DeclaringType == SimpleType;
    }

    private static Type? Resolve(ItemCrafting recipe)
    {
        // A whitespace-only name counts as empty and falls back to the base handler.
        if (!string.IsNullOrWhiteSpace(recipe.ItemCraftingHandlerClassName))
        {
            // Only the handler's own assembly is searched, and the name must be
            // namespace-qualified. Unknown names yield null instead of throwing, so the callers
            // return false.
            return SimpleType.Assembly.GetType(recipe.ItemCraftingHandlerClassName, throwOnError: false);
        }
        return SimpleType;
    }

    private static readonly Type SimpleType = typeof(SimpleItemCraftingHandler);
}
