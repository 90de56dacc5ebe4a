using System;
using System.Collections.Generic;
using System.Linq;

namespace RENVOLOR.GameLogic.ServerImporter
{
    public sealed class LegacyGuildRow
    {
        public string Name { get; set; } = string.Empty;
        public string MasterName { get; set; } = string.Empty;
        /// <summary>
        /// Empty array, not null, when there is no logo.
        /// </summary>
        public byte[] Logo { get; set; } = Array.Empty<byte>();
        public int Score { get; set; }
        public string Notice { get; set; } = string.Empty;
    }

    public sealed class LegacyGuildMemberRow
    {
        /// <summary>
        /// Members refer to their guild only by this name; there is no numeric key.
        /// </summary>
        public string GuildName { get; set; } = string.Empty;
        public string CharacterName { get; set; } = string.Empty;
        /// <summary>
        /// Kept as the raw byte; nothing here gives its values meaning.
        /// </summary>
        public byte Status { get; set; }
    }

    /// <summary>
    /// What the user picked. The GM can opt out of any category so a partial
    /// import never silently mangles unwanted settings.
    /// </summary>
    public sealed class LegacyImportOptions
    {
        public string FolderPath { get; set; } = string.Empty;
        /// <summary>
        /// Nullable but starts empty, so callers must treat both null and empty as "no connection
        /// string".
        /// </summary>
        public string? MssqlConnectionString { get; set; } = string.Empty;
        /// <summary>
        /// Every file category defaults to on. ImportDatabaseEntities is the one default-off
        /// switch.
        /// </summary>
        public bool ImportRates { get; set; } = true;
        public bool ImportDropLists { get; set; } = true;
        public bool ImportShops { get; set; } = true;
        public bool ImportEventSchedules { get; set; } = true;
        public bool ImportChaosMixRates { get; set; } = true;
        public bool ImportMonsterSpawns { get; set; } = true;

        /// <summary>
        /// Override for the source-server timezone, as an IANA zone ID
        /// (e.g. "Australia/Sydney"). Empty by default.
        /// </summary>
        public string SourceTimeZone { get; set; } = string.Empty;

        /// <summary>
        /// Override for the target server's timezone. Empty by default.
        /// </summary>
        public string TargetTimeZone { get; set; } = string.Empty;

        public bool ImportMonsterStats { get; set; } = true;

        /// <summary>
        /// Opt in to importing the in-database entities of the legacy dump.
        /// Defaults off; the GM has to deliberately request it.
        /// </summary>
        public bool ImportDatabaseEntities { get; set; } = false;

        /// <summary>
        /// How to handle account passwords. See
        /// <see cref="LegacyPasswordMigrationMode"/>.
        /// </summary>
        public LegacyPasswordMigrationMode PasswordMode { get; set; }

        /// <summary>
        /// Password used for imported accounts, depending on <see cref="PasswordMode"/>.
        /// </summary>
        public string TemporaryPassphrase { get; set; } = string.Empty;
    }

    /// <summary>
    /// Result of a parse pass.
    /// </summary>
    public sealed class LegacyImportPreview
    {
        public LegacyServerVersion DetectedVersion { get; set; }
        public List<string> VersionSignals { get; set; } = new();
        /// <summary>
        /// Declared non-null but starts null; a parse pass must set it before it is read.
        /// </summary>
        public LegacyParsedRates Rates { get; set; } = null!;
        public List<LegacyDropRule> DropRules { get; set; } = new();
        public List<LegacyDropRule> BoxContents { get; set; } = new();
        public List<LegacyDropRule> EventRewards { get; set; } = new();
        public List<LegacyMonsterStats> MonsterStats { get; set; } = new();
        public List<LegacyShopDefinition> Shops { get; set; } = new();
        public List<LegacyEventScheduleEntry> EventSchedules { get; set; } = new();
        public List<LegacyChaosRateEntry> ChaosRates { get; set; } = new();
        public List<LegacySpawnEntry> Spawns { get; set; } = new();
        public LegacyDatabaseSnapshot? DatabaseSnapshot { get; set; }
        public List<LegacyPreviewCategory> Categories { get; set; } = new();
        public List<string> UnmappedWarnings { get; set; } = new();

        /// <summary>
        /// Recomputed on every read from Categories; an empty list gives 0.
        /// </summary>
        public int TotalMapped => Categories.Sum(c => c.MappedCount);
        public int TotalSkipped => Categories.Sum(c => c.SkippedCount);
    }

    /// <summary>
    /// Outcome of applying an import.
    /// </summary>
    public sealed class LegacyImportApplyResult
    {
        public string BackupId { get; set; } = string.Empty;
        public string BackupFilePath { get; set; } = string.Empty;
        public int AppliedCount { get; set; }
        public int SkippedCount { get; set; }
        public List<string> SummaryLines { get; set; } = new();
    }
}
