using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.PlugIns;

using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Plug-in update that sets the Blood Castle play time to 15 minutes, replacing the former 20.
/// Applies on top of the <see cref="VersionSeasonSix"/> data.
/// </summary>
/// <remarks>
/// Applies only to a definition still holding the former duration; a duration configured otherwise is left untouched. Do not modify
/// the file contents! Instead extend this class or create a new <see cref="UpdatePlugInBase"/> for more changes and additions and
/// activate them in the update PlugIn configuration.
/// </remarks>
    [PlugIn]
    [Display(Name = PlugInName,
             Description = PlugInDescription)]
    [System.Runtime.InteropServices.Guid("2F9B6D84-1E3A-4C75-9D20-B8E54A17C3F9")]
    public class BloodCastleDurationUpdatePlugIn : UpdatePlugInBase
    {
        internal const string PlugInName = "Blood Castle play time of the Season 6/9 server suites";
        internal const string PlugInDescription = "Blood Castle lasts 15 minutes (was 20), unless the host changed it.";

        internal static readonly TimeSpan NewDuration = TimeSpan.FromMinutes(15);

        private static readonly TimeSpan OldDuration = TimeSpan.FromMinutes(20);

        /// <inheritdoc />
        public override string Name => PlugInName;

        /// <inheritdoc />
        public override string Description => PlugInDescription;

        /// <inheritdoc />
        public override string DataInitializationKey => DataInitialization.Id;

        /// <inheritdoc />
        public override bool IsMandatory => true;

        /// <inheritdoc />
        public override DateTime CreatedAt => new DateTime(2026, 11, 21, 15, 0, 0, DateTimeKind.Utc);

        /// <inheritdoc />
        protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
        {
            // Only Blood Castle definitions at exactly 20 minutes change. A host value such as 25
            // minutes, or even 20 minutes and 1 second, is kept. A second run finds nothing at 20
            // minutes and changes nothing.
            foreach (var definition in gameConfiguration.MiniGameDefinitions.Where(definition => definition.Type == MiniGameType.BloodCastle && definition.GameDuration == OldDuration))
            {
                definition.GameDuration = NewDuration;
            }

            return ValueTask.CompletedTask;
        }
    }
