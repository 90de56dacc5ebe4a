/*
 * Registers the fixed-item-options feature as a plug-in with a custom configuration and a default
 * one, and exposes a static ApplyToItems entry point for code that produces items. ApplyToItems
 * finds the plug-in through the game context's feature plug-ins and runs the engine on each item
 * with the plug-in's configuration. If the context is null or the lookup yields no plug-in
 * instance, the items are left untouched.
 */
using System.Collections.Generic;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.FixedItemOptions
{
    [PlugIn]
    [Guid("7C2E9D14-5B8A-43F1-90E6-2A7D4F1B8C35")]
    [Display(Name = "RENVOLOR Fixed Item Options", Description = "Lets admins pin Skill, Luck, minimum upgrade/option levels, or Excellent options on chosen items (OFF by default).")]
    public sealed class FixedItemOptionsPlugIn : IFeaturePlugIn, ISupportCustomConfiguration<FixedItemOptionsConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
    {
        public FixedItemOptionsConfiguration Configuration { get; set; } = null!;

        public static FixedItemOptionsPlugIn? Get(IGameContext gameContext) =>
            gameContext.FeaturePlugIns.GetPlugIn<FixedItemOptionsPlugIn>();

        public static void ApplyToItems(IGameContext gameContext, IEnumerable<Item> items, string source, short? mapNumber, RENVOLOR.GameLogic.IRandomizer? randomizer = null)
        {
            if (gameContext == null)
                return;
            var plugIn = Get(gameContext);
            // No plug-in instance returned by the lookup means no rules are applied at all.
            if (plugIn == null)
                return;
            // A missing configuration is replaced with a fresh default instance, so the engine
            // never receives null.
            var config = plugIn.Configuration ?? new FixedItemOptionsConfiguration();
            foreach (var item in items)
                FixedItemOptionsEngine.ApplyRules(item, config, true, source, mapNumber, randomizer);
        }

        public object CreateDefaultConfig() => new FixedItemOptionsConfiguration();
    }
}
