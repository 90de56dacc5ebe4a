using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.CatchupCap
{
    /// <summary>
    /// Catch-up cap configuration. Day boundaries follow the missions clock
    /// (time zone + day start hour).
    /// </summary>
    public sealed class CatchupCapConfiguration
    {
        // --- Level cap ---

        /// <summary>Master switch for the level cap.</summary>
        public bool LevelCapEnabled { get; set; } = true;

        /// <summary>First player to reach this level starts the catch-up clock.</summary>
        [Range(1, 1000)]
        public int InitialLevelCap { get; set; } = 300;

        /// <summary>Level-cap growth per elapsed day.</summary>
        [Range(0, 400)]
        public int LevelsPerDay { get; set; } = 10;

        /// <summary>Ceiling the level cap never exceeds.</summary>
        [Range(1, 1000)]
        public int HardMaxLevelCap { get; set; } = 400;

        // --- Reset cap ---

        /// <summary>Master switch for the daily reset cap. OFF by default.</summary>
        public bool ResetCapEnabled { get; set; }

        /// <summary>Allowed daily resets on catch-up day zero.</summary>
        [Range(0, 500)]
        public int InitialDailyResets { get; set; } = 3;

        /// <summary>Reset-cap growth per elapsed day.</summary>
        [Range(0, 100)]
        public int DailyResetsPerDay { get; set; } = 1;

        /// <summary>Ceiling the reset cap never exceeds.</summary>
        [Range(0, 1000)]
        public int HardMaxDailyResets { get; set; } = 20;

        /// <summary>Total resets that start the clock.</summary>
        [Range(0, 10000)]
        public int TriggerResets { get; set; } = 5;

        // --- Day boundary & announcements ---

        /// <summary>Time zone for the catch-up day boundary.</summary>
        [StringLength(64)]
        public string TimeZone { get; set; } = "Australia/Sydney";

        /// <summary>Catch-up day boundary hour.</summary>
        [Range(0, 23)]
        public int DayStartHour { get; set; }

        /// <summary>Broadcast in-game when the trigger fires and when the cap rises.</summary>
        public bool AnnounceInGame { get; set; } = true;

        /// <summary>Where trigger times and first-player names persist.</summary>
        [StringLength(260)]
        public string FileName { get; set; } = "renvolor-state.json";
    }
}
