using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.Persistence.Initialization.Updates
{
    /// <summary>
    /// Raises the maximum number of players in every unchanged Devil Square from its previous count of 10 up to 15.
    /// </summary>
    [PlugIn]
    [Display(
        Name = PlugInName,
        Description = PlugInDescription)]
    [Guid("B47E2D93-5A16-4C8F-9E31-0D6A8F2C71E5")]
    public class DevilSquarePlayerLimitUpdatePlugIn : UpdatePlugInBase
    {
        internal const string PlugInName = "Devil Square: 15 players";
        internal const string PlugInDescription = "Lets 15 players into every Devil Square, unless the host changed the limit.";
        /// <summary>
        /// Only Devil Squares still at exactly this count are raised, so a second run finds none
        /// left at 10 and changes nothing.
        /// </summary>
        internal const int PreviousMaximumPlayerCount = 10;

        /// <inheritdoc/>
        public override string Name => PlugInName;

        /// <inheritdoc/>
        public override string Description => PlugInDescription;

        /// <inheritdoc/>
        public override string DataInitializationKey => DataInitialization.Id;

        /// <inheritdoc/>
        public override bool IsMandatory => true;

        /// <inheritdoc/>
        public override DateTime CreatedAt { get; } = new DateTime(2026, 11, 20, 14, 0, 0, DateTimeKind.Utc);

        /// <inheritdoc/>
        protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
        {
            // Matching on the exact previous value leaves any limit the host chose for their own server untouched.
            foreach (var miniGame in gameConfiguration.MiniGameDefinitions.Where(
                definition => definition.Type == MiniGameType.DevilSquare && definition.MaximumPlayerCount == PreviousMaximumPlayerCount))
            {
                // A limit a host set to 10 on purpose looks the same as the old default, so it is
                // raised as well.
                miniGame.MaximumPlayerCount = 15;
            }

            // Nothing here awaits, so a completed task is returned.
            return ValueTask.CompletedTask;
        }
    }
}
