using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns
{
    /// <summary>
    /// Represents a plugin that applies durability decay to equipped items and transformation rings,
    /// taking into account player safezone status and attribute modifications.
    /// </summary>
    [PlugIn]
    [Display(Name = nameof(PlugInResources.DurabilityDecayPlugIn_Name), Description = nameof(PlugInResources.DurabilityDecayPlugIn_Description), ResourceType = typeof(PlugInResources))]
    [Guid("D8F4A1C7-3B9E-4D2F-A6C5-1E7B8F3A9C2D")]
    public class DurabilityDecayPlugIn : IPeriodicTaskPlugIn
    {
      /// <summary>
      /// Length of the durability wear period, in seconds.
      /// </summary>
      private const int WearPeriodSeconds = 10;
      
      
      /// <summary>
      /// Weight, in hits needed for one point of durability, of a transformation ring.
      /// </summary>
      private const double TransformationRingWeight = 11.28;

      /// <inheritdoc/>
      public async ValueTask ExecuteTaskAsync(GameContext gameContext)
      {
        await gameContext.ForEachPlayerAsync(async (player) =>
        {
          // Players without a selected character or with a disconnected or finished state are
          // skipped.
          if (player.SelectedCharacter is null || PlayerState.IsDisconnectedOrFinished(player.PlayerState.CurrentState))
            return;

          var attributes = player.Attributes;
          if (attributes is null)
            return;

          // A null inventory yields an empty sequence. Only equipped items that decay over time
          // are visited.
          foreach (var item in player.Inventory?.EquippedItems.Where(p => p.IsTimeDecaying()).ToList() ?? [])
          {
            // Items already at zero or below are left alone.
            if (item.Durability <= 0)
              continue;

            var itemDefinition = new ItemIdentifier(item.Definition.Number, item.Definition.Group);

            // A wizard's ring above level zero never wears.
            if (itemDefinition == ItemConstants.WizardsRing && item.Level > 0)
              continue;
            
            var isTransformationRing = item.IsTransformationRing();

            // Inside a safezone only transformation rings and wings keep wearing.
            if (attributes[Stats.IsInSafezone] >= 1 && !isTransformationRing && !item.IsWing())
              continue;

            var hitsPerOneDurability = player.GameContext.Configuration.HitsPerOneItemDurability;

            // A negative durability increase is clamped to zero. Example: threshold 200 gives
            // 1/2010 per call for weight 1 and 1/30 for the wizard's ring's 70. The ring's
            // decrement ignores wear periods and the increase.
            var decrement = isTransformationRing
                ? TransformationRingWeight / hitsPerOneDurability
                : GetDecrementPerSecond(itemDefinition == ItemConstants.WizardsRing ? 70
                    : itemDefinition == ItemConstants.MoonstonePendant ? 63
                    : 1, hitsPerOneDurability + Math.Max(0, attributes[Stats.JewelryAndWingsDurationIncrease]));

            await player.DecreaseItemDurabilityAsync(item, decrement).ConfigureAwait(false);

            // Only a transformation ring is destroyed, and only when its durability is exactly
            // zero.
            if (item.Durability == 0 && isTransformationRing)
            {
              await player.DestroyInventoryItemAsync(item).ConfigureAwait(false);
            }
          }
        }).ConfigureAwait(false);
      }

      /// <inheritdoc/>
      public void ForceStart()
      {
      }

      /// <summary>
      /// Durability decrement per second for an equipment item.
      ///
      /// <para>
      /// <c>steps = floor(threshold / weight) + 1</c>; the decrement is one point spread over
      /// <c>steps</c> wear periods of <see cref="WearPeriodSeconds"/> seconds.
      /// </para>
      /// </summary>
      /// <param name="wearPerPeriod">
      /// The weight of the item: 70 for the wizard's ring, 63 for the moonstone pendant, otherwise 1.
      /// </param>
      /// <param name="threshold">
      /// The hits needed for one point of durability, possibly added to its durability duration
      /// increase.
      /// </param>
      /// <returns>
      /// The durability decrement per second.
      /// </returns>
      internal static double GetDecrementPerSecond(double wearPerPeriod, double threshold)
      {
        // The +1 keeps steps at least 1, so a threshold below the weight still divides safely.
        // Example: 200/70 floors to 2, giving 3 steps.
        var steps = Math.Floor(threshold / wearPerPeriod) + 1;

        return 1d / (steps * WearPeriodSeconds);
      }
    }
}
