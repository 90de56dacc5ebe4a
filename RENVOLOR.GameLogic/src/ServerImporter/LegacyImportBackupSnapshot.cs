/*
 * Holds the setting values a legacy import found before it changed them, plus lists of what it
 * created, so the change can be reverted later. Each snapshot is stored as one indented JSON file
 * named after its BackupId in a backup directory. SaveAtomic writes the file. ListAll reads every
 * readable one back, newest first. TryLoad and Delete find a single file from its id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.ServerImporter
{
    /// <summary>
    /// Captures every mutable setting the import touches, so the GM can revert
    /// the change with a single button click.
    /// </summary>
    public sealed class LegacyImportBackupSnapshot
    {
        /// <summary>
        /// Becomes the file name "&lt;BackupId&gt;.json". ListAll drops any snapshot whose BackupId
        /// is blank, so an empty id gives a file that is never listed.
        /// </summary>
        public string BackupId { get; set; } = string.Empty;
        /// <summary>
        /// Set to the time the object was built. ListAll sorts on this value, so it also orders the
        /// restore list.
        /// </summary>
        public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;
        public string CreatedAtSydney { get; set; } = string.Empty;
        public string SourceFolder { get; set; } = string.Empty;

        // Rate / multiplier state.
        public LegacyServerVersion SourceVersion { get; set; }
        public float PreviousExperienceRate { get; set; }
        public float PreviousMasterExperienceRate { get; set; }
        public bool PreviousShouldDropMoney { get; set; }
        public bool ModifiedRates { get; set; }
        /// <summary>
        /// Map from a short key to the multiplier that was in force before the import.
        /// </summary>
        public Dictionary<short, double> PreviousMapExpMultipliers { get; set; } = new();

        // Crafting state.
        public List<BackupCraftingRate> PreviousCraftingRates { get; set; } = new();

        // Plugin state.
        public List<BackupPlugInState> PreviousPlugIns { get; set; } = new();

        // Merchant shops.
        public List<BackupMerchantShop> PreviousMerchantShops { get; set; } = new();

        // Drop group state. CreatedDropGroupTags lists the drop tags this import added.
        public List<string> CreatedDropGroupTags { get; set; } = new();
        public List<BackupEventReward> PreviousEventRewards { get; set; } = new();
        public List<BackupMonsterStats> PreviousMonsterStats { get; set; } = new();
        public List<string> CreatedBoxContentTags { get; set; } = new();
        public List<BackupSpawnEntry> CreatedSpawnAreas { get; set; } = new();
        public List<string> CreatedAccountLogins { get; set; } = new();
        public List<string> CreatedCharacterNames { get; set; } = new();
        public List<string> CreatedGuildNames { get; set; } = new();
        public string SummaryText { get; set; } = string.Empty;

        // Server-level drop chances.
        public double? PreviousCommonItemDropChance { get; set; }
        public double? PreviousExcellentItemDropChance { get; set; }

        // Progression caps + chaos luck.
        public short? PreviousMaximumLevel { get; set; }
        public short? PreviousMaximumMasterLevel { get; set; }
        public float? PreviousLuckAddChance { get; set; }

        /// <summary>
        /// Writes the snapshot atomically — tmp file, then rename — so a
        /// server kill mid-write never leaves a half-baked .json behind.
        /// </summary>
        public static string SaveAtomic(string backupDirectory, LegacyImportBackupSnapshot snapshot)
        {
            // A null, empty or whitespace directory throws ArgumentException, and a null snapshot
            // throws ArgumentNullException, before anything touches the disk.
            ArgumentException.ThrowIfNullOrWhiteSpace(backupDirectory);
            ArgumentNullException.ThrowIfNull(snapshot);

            Directory.CreateDirectory(backupDirectory);
            string fileName = snapshot.BackupId + ".json";
            string finalPath = Path.Combine(backupDirectory, fileName);
            // The random "N" Guid (32 hex digits) makes each temp name unique, for example
            // "abc.json.<32 hex>.tmp". Parallel saves of the same id cannot clash, and the ".tmp"
            // ending keeps ListAll's "*.json" pass from reading leftovers.
            string tempPath = Path.Combine(backupDirectory, fileName + "." + Guid.NewGuid().ToString("N") + ".tmp");

            string json = JsonSerializer.Serialize(snapshot, JsonOptions);
            // UTF-8 without a byte-order mark.
            File.WriteAllText(tempPath, json, new UTF8Encoding(false));
            // The rename replaces any existing backup with the same id. Both paths sit in one
            // directory, so the finished file appears in a single step.
            File.Move(tempPath, finalPath, overwrite: true);
            return finalPath;
        }

        public static List<LegacyImportBackupSnapshot> ListAll(string backupDirectory)
        {
            // A missing or blank directory gives an empty list and no exception.
            if (string.IsNullOrWhiteSpace(backupDirectory) || !Directory.Exists(backupDirectory))
            {
                return new List<LegacyImportBackupSnapshot>();
            }

            var result = new List<LegacyImportBackupSnapshot>();
            foreach (var path in Directory.EnumerateFiles(backupDirectory, "*.json", SearchOption.TopDirectoryOnly))
            {
                try
                {
                    string json = File.ReadAllText(path);
                    var snapshot = JsonSerializer.Deserialize<LegacyImportBackupSnapshot>(json, JsonOptions);
                    if (snapshot != null && !string.IsNullOrWhiteSpace(snapshot.BackupId))
                    {
                        result.Add(snapshot);
                    }
                }
                catch
                {
                    // Corrupt/unreadable backups are skipped.
                }
            }

            // Newest backup first, going by CreatedAtUtc.
            return result.OrderByDescending(static s => s.CreatedAtUtc).ToList();
        }

        public static LegacyImportBackupSnapshot? TryLoad(string backupDirectory, string backupId)
        {
            if (string.IsNullOrWhiteSpace(backupDirectory) || string.IsNullOrWhiteSpace(backupId))
            {
                return null;
            }

            // Strip any directory part from the backup id, then look up by exact name.
            string safe = Path.GetFileName(backupId.Trim());
            // Worked case: backupId " sub/abc " is trimmed to "sub/abc", reduced to "abc", and so
            // looks for "abc.json" inside backupDirectory.
            string path = Path.Combine(backupDirectory, safe + ".json");
            if (!File.Exists(path))
            {
                return null;
            }

            // Unlike ListAll, read and parse errors are not caught here and reach the caller. A
            // file holding JSON null returns null.
            string json = File.ReadAllText(path);
            return JsonSerializer.Deserialize<LegacyImportBackupSnapshot>(json, JsonOptions);
        }

        public static void Delete(string backupDirectory, string backupId)
        {
            // There is no guard here. A null backupId throws on Trim, and a missing file is
            // silently ignored.
            string safe = Path.GetFileName(backupId.Trim());
            string path = Path.Combine(backupDirectory, safe + ".json");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Shared by save and load, so both sides use the same property names. Only indentation
        /// differs from the serializer defaults.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new()
        {
            WriteIndented = true,
        };
    }
}
