/*
 * Strips every power-up definition from the magic effect numbered 10, as a mandatory update tied
 * to the VersionSeasonSix data initialization. The effect itself stays in the configuration with
 * an empty power-up collection, and running the update again changes nothing further.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.PlugIns;

using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Plug-in update that removes all power-up definitions of the magic effect number 10.
/// </summary>
    [PlugIn]
    [Display(Name = nameof(PlugInResources.BlessPotionSiegeOnlyUpdatePlugIn_Name),
             Description = nameof(PlugInResources.BlessPotionSiegeOnlyUpdatePlugIn_Description),
             ResourceType = typeof(PlugInResources))]
    [System.Runtime.InteropServices.Guid("7C0E7B5E-2D4B-4F0B-9B1A-5E3C8A21D4F6")]
    public class BlessPotionSiegeOnlyUpdatePlugIn : UpdatePlugInBase
    {
    /// <inheritdoc />
        public override string Name => PlugInResources.BlessPotionSiegeOnlyUpdatePlugIn_Name;

    /// <inheritdoc />
        public override string Description => PlugInResources.BlessPotionSiegeOnlyUpdatePlugIn_Description;

    /// <inheritdoc />
        public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc />
        public override bool IsMandatory => true;

    /// <inheritdoc />
        public override DateTime CreatedAt => new (2026, 11, 26, 5, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc />
        protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
        {
            // Only the first magic effect with number 10 is handled; if none exists, the update
            // returns without changing anything.
            if (gameConfiguration.MagicEffects.FirstOrDefault(magic => magic.Number == 10) is { } fireSlash)
            {
                // Iterating a list copy lets the loop remove entries from the original collection
                // without changing the collection being enumerated.
                foreach (var powerUpDefinition in fireSlash.PowerUpDefinitions.ToList())
                {
                    fireSlash.PowerUpDefinitions.Remove(powerUpDefinition);
                }
            }

            // All changes are made synchronously on the configuration, so an already completed
            // task is returned.
            return ValueTask.CompletedTask;
        }
    }
