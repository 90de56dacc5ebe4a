/*
 * Rewrites the master formulas of the four Durability Reduction skills so their value is no longer
 * divided by 100, then removes class base-attribute rows that set either durability-increase stat
 * to 1. The skill loop and the attribute loop work independently inside ApplyAsync. Each changes
 * only data that still matches the old state, so values a host already edited stay as they are.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using static RENVOLOR.GameLogic.Attributes.Stats;
using RENVOLOR.Persistence.Initialization.Skills;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.Persistence.Initialization.Updates
{
    /// <summary>
    /// Replaces the Durability Reduction (1) and (2) formulas with the flat 12-90 hits of the server in its Season 6 and Season 9 configuration.
    /// </summary>
    [PlugIn]
    [Display(
        Name = PlugInName,
        Description = PlugInDescription)]
    [Guid("A2568830-6AE1-4465-B249-CD63C03C8028")]
    public class DurabilityReductionFlatUpdatePlugIn : UpdatePlugInBase
    {
        internal const string PlugInName = "Master tree: Durability Reduction (1)/(2) flat";
        internal const string PlugInDescription =
            "Durability Reduction (1) and (2) add 12 to 90 to the hits per durability point, as in the Season 6/9 server suites, " +
            "instead of multiplying them by 1.12 to 1.90.";

        /// <summary>
        /// Matched by exact string equality, so any change to spacing or terms leaves that formula
        /// alone.
        /// </summary>
        internal static readonly string OldFormula = "(1 + (((((((level - 30) ^ 3) + 25000) / 499) / 6)))) * 10 / 100";

        /// <summary>
        /// The Fist Master variants carry their own skill numbers, so they are listed separately.
        /// </summary>
        private static readonly SkillNumber[] Skills =
        {
            SkillNumber.DurabilityReduction1,
            SkillNumber.DurabilityReduction2,
            SkillNumber.DurabilityReduction1FistMaster,
            SkillNumber.DurabilityReduction2FistMaster
        };

        /// <inheritdoc/>
        public override string Name => PlugInName;

        /// <inheritdoc/>
        public override string Description => PlugInDescription;

        /// <inheritdoc/>
        public override string DataInitializationKey => DataInitialization.Id;

        /// <inheritdoc/>
        public override bool IsMandatory => true;

        /// <inheritdoc/>
        public override DateTime CreatedAt { get; } = new DateTime(2026, 12, 4, 12, 10, 0, DateTimeKind.Utc);

        /// <inheritdoc/>
        protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
        {
            foreach (var skillNumber in Skills)
            {
                // Yields null when the skill is absent or has no master definition; both cases are
                // skipped below.
                var definition = gameConfiguration.Skills.FirstOrDefault(skill => skill.Number == (short)skillNumber)?.MasterDefinition;
                if (definition is null)
                {
                    continue;
                }

                // The value and display formulas are checked separately, so a host who edited only
                // one keeps that edit.
                if (definition.ValueFormula == OldFormula)
                {
                    // The new formula is the old one times 100.
                    definition.ValueFormula = "(1 + (((((((level - 30) ^ 3) + 25000) / 499) / 6)))) * 10";
                }

                if (definition.DisplayValueFormula == OldFormula)
                {
                    definition.DisplayValueFormula = "(1 + (((((((level - 30) ^ 3) + 25000) / 499) / 6)))) * 10";
                }
            }

            // Removes only the explicit 100% item-durability rows; other class attribute values are unchanged.
            foreach (var characterClass in gameConfiguration.CharacterClasses)
            {
                // ToList takes a snapshot because removing from the collection while enumerating
                // it would break the enumeration. The 0.0001 tolerance treats stored float values
                // near 1 as 1.
                foreach (var attribute in characterClass.BaseAttributeValues.Where(value =>
                    (value.Definition?.Id == WeaponAndArmorDurationIncrease.Id || value.Definition?.Id == JewelryAndWingsDurationIncrease.Id)
                    && Math.Abs(value.Value - 1) < 0.0001f).ToList())
                {
                    characterClass.BaseAttributeValues.Remove(attribute);
                }
            }

            return ValueTask.CompletedTask;
        }
    }
}
