/*
 * Static helpers for maintaining a save directory. They zip the save folder, plus an optional SQL
 * dump, into its "backups" subfolder; they also list, restore and prune those archives. The other
 * helpers read a log tail, parse a release JSON for an update check, and measure disk use.
 * CreateBackupZip and RestoreBackupZip share the archive layout and the IsLeftOutOfBackup filter,
 * so excluded folders are neither written nor restored. Displayed timestamps and retention days
 * use Sydney time, found through GetSydneyTimeZone, which may fall back to UTC.
 */
using System.IO.Compression;
using System.Text.Json;

namespace RENVOLOR.Interfaces;

public static class ControlOperations
{
	/// <summary>
	/// The result is Sydney wall-clock time in "yyyy-MM-dd HH:mm:ss" with no offset, so the zone is
	/// implied by the caller.
	/// </summary>
	public static string FormatSydneyTime(DateTimeOffset utcTime)
	{
		TimeZoneInfo zone = GetSydneyTimeZone();
		return TimeZoneInfo.ConvertTime(utcTime, zone).ToString("yyyy-MM-dd HH:mm:ss");
	}

	/// <summary>
	/// The stamp is to the second, so two backups made in the same second get the same name.
	/// </summary>
	public static string CreateBackupFileName(DateTimeOffset? utcNow = null)
	{
		TimeZoneInfo zone = GetSydneyTimeZone();
		DateTimeOffset now = TimeZoneInfo.ConvertTime(utcNow ?? DateTimeOffset.UtcNow, zone);
		return $"renvolor-backup-{now:yyyyMMdd-HHmmss}.zip";
	}

	/// <summary>
	/// Writes to a ".tmp" file and renames it to ".zip" at the end, so an unfinished archive never
	/// matches the "*.zip" pattern that ListBackups and ApplyBackupRetention use.
	/// </summary>
	public static BackupInfo CreateBackupZip(string saveDirectory, string? databaseDumpSqlPath = null, DateTimeOffset? utcNow = null)
	{
		string backupDirectory = Path.Combine(saveDirectory, "backups");
		Directory.CreateDirectory(backupDirectory);
		string fileName = CreateBackupFileName(utcNow);
		string zipPath = Path.Combine(backupDirectory, fileName);
		string tempPath = zipPath + ".tmp";
		// ZipArchiveMode.Create will not open over an existing file, so a leftover temp from an
		// earlier failed run must go first.
		if (File.Exists(tempPath))
		{
			File.Delete(tempPath);
		}

		using (ZipArchive archive = ZipFile.Open(tempPath, ZipArchiveMode.Create))
		{
			if (Directory.Exists(saveDirectory))
			{
				// The backups folder sits inside the save directory, so the archive being written
				// and older backups are enumerated too; IsLeftOutOfBackup drops them.
				foreach (string filePath in Directory.EnumerateFiles(saveDirectory, "*", SearchOption.AllDirectories))
				{
					// Forward slashes make the entry names and the prefix checks in
					// IsLeftOutOfBackup behave the same on Windows.
					string relativePath = Path.GetRelativePath(saveDirectory, filePath).Replace('\\', '/');
					if (!IsLeftOutOfBackup(relativePath))
					{
						archive.CreateEntryFromFile(filePath, $"save/{relativePath}", CompressionLevel.Optimal);
					}
				}
			}

			// A blank or missing dump path is skipped silently, and the archive then holds only
			// "save/" entries.
			if (!string.IsNullOrWhiteSpace(databaseDumpSqlPath) && File.Exists(databaseDumpSqlPath))
			{
				archive.CreateEntryFromFile(databaseDumpSqlPath, "database.sql", CompressionLevel.Optimal);
			}
		}

		// A backup with the same-second name is replaced rather than causing an error.
		File.Move(tempPath, zipPath, overwrite: true);
		FileInfo info = new FileInfo(zipPath);
		return new BackupInfo(fileName, info.Length, FormatSydneyTime(utcNow ?? DateTimeOffset.UtcNow));
	}

	/// <summary>
	/// Folder prefixes match only at the root of the relative path. "logs/a.txt" is excluded but
	/// "sub/logs/a.txt" is kept, while any file ending in .pid or .tmp is excluded at any depth,
	/// ignoring case.
	/// </summary>
	public static bool IsLeftOutOfBackup(string relativePath)
	{
		string normalized = relativePath.Replace('\\', '/');
		return normalized.StartsWith("backups/", StringComparison.OrdinalIgnoreCase)
			|| normalized.StartsWith("logs/", StringComparison.OrdinalIgnoreCase)
			|| normalized.StartsWith("database/", StringComparison.OrdinalIgnoreCase)
			|| normalized.StartsWith("updates/", StringComparison.OrdinalIgnoreCase)
			|| normalized.EndsWith(".pid", StringComparison.OrdinalIgnoreCase)
			|| normalized.EndsWith(".tmp", StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Sorted newest first by file write time, not by the stamp in the name. Only top-level .zip
	/// files are listed, so in-progress .tmp archives never appear.
	/// </summary>
	public static IReadOnlyList<BackupInfo> ListBackups(string saveDirectory)
	{
		string backupDirectory = Path.Combine(saveDirectory, "backups");
		if (!Directory.Exists(backupDirectory))
		{
			return Array.Empty<BackupInfo>();
		}

		return Directory.GetFiles(backupDirectory, "*.zip", SearchOption.TopDirectoryOnly)
			.Select(static path => new FileInfo(path))
			.OrderByDescending(static f => f.LastWriteTimeUtc)
			.Select(static f => new BackupInfo(
				f.Name,
				f.Length,
				FormatSydneyTime(new DateTimeOffset(f.LastWriteTimeUtc, TimeSpan.Zero))))
			.ToArray();
	}

	/// <summary>
	/// The path of a backup in the save folder's backups; throws when the name is refused or no
	/// such backup exists.
	/// </summary>
	public static string BackupPath(string saveDirectory, string backupFileName)
	{
		// Any separator or ".." substring is refused, which keeps the name inside the backups
		// folder; "a..zip" is rejected as well.
		if (string.IsNullOrWhiteSpace(backupFileName)
			|| backupFileName.Contains('/')
			|| backupFileName.Contains('\\')
			|| backupFileName.Contains("..", StringComparison.Ordinal))
		{
			throw new ArgumentException("Invalid backup file name.", nameof(backupFileName));
		}

		string backupPath = Path.Combine(saveDirectory, "backups", backupFileName);
		if (!File.Exists(backupPath))
		{
			throw new FileNotFoundException("Backup archive not found.", backupPath);
		}

		return backupPath;
	}

	/// <summary>Returns the extracted SQL path, if any.</summary>
	public static string? RestoreBackupZip(string saveDirectory, string backupFileName)
	{
		string backupPath = BackupPath(saveDirectory, backupFileName);
		string? extractedSql = null;
		string saveRootFull = Path.GetFullPath(saveDirectory);
		using ZipArchive archive = ZipFile.OpenRead(backupPath);
		foreach (ZipArchiveEntry entry in archive.Entries)
		{
			// Directory entries have an empty Name and are skipped; folders are created from file
			// paths instead.
			if (string.IsNullOrEmpty(entry.Name))
			{
				continue;
			}

			// The dump is only extracted, to "restore-database.sql" at the save root, and is not
			// applied. The caller gets its path, and any earlier extract is overwritten.
			if (entry.FullName.Equals("database.sql", StringComparison.OrdinalIgnoreCase))
			{
				extractedSql = Path.Combine(saveRootFull, "restore-database.sql");
				entry.ExtractToFile(extractedSql, overwrite: true);
				continue;
			}

			if (!entry.FullName.StartsWith("save/", StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}

			// Filtering again on restore keeps archive content out of the backups, logs, database
			// and updates folders.
			string relative = entry.FullName["save/".Length..];
			if (IsLeftOutOfBackup(relative))
			{
				continue;
			}

			// Entries whose resolved path is not under the save root plus a separator, for example
			// ones climbing out with "..", are skipped without error. The comparison is ordinal
			// and case-sensitive.
			string target = Path.GetFullPath(Path.Combine(saveRootFull, relative));
			if (!target.StartsWith(saveRootFull + Path.DirectorySeparatorChar, StringComparison.Ordinal))
			{
				continue;
			}

			string? parent = Path.GetDirectoryName(target);
			if (!string.IsNullOrEmpty(parent))
			{
				Directory.CreateDirectory(parent);
			}

			entry.ExtractToFile(target, overwrite: true);
		}

		return extractedSql;
	}

	/// <summary>
	/// Missing tag_name falls back to "latest", and missing body or html_url to empty strings.
	/// Without a parseable published_at, the time stays empty and the flag stays false.
	/// </summary>
	public static UpdateCheckResult ParseRelease(string releaseJson, string localBuildStamp)
	{
		using JsonDocument doc = JsonDocument.Parse(releaseJson);
		JsonElement root = doc.RootElement;
		string tag = root.TryGetProperty("tag_name", out JsonElement tagEl) ? tagEl.GetString() ?? "latest" : "latest";
		string body = root.TryGetProperty("body", out JsonElement bodyEl) ? bodyEl.GetString() ?? string.Empty : string.Empty;
		string url = root.TryGetProperty("html_url", out JsonElement urlEl) ? urlEl.GetString() ?? string.Empty : string.Empty;
		string sydneyTime = string.Empty;
		bool bookmark = false;

		if (root.TryGetProperty("published_at", out JsonElement pubEl)
			&& DateTimeOffset.TryParse(pubEl.GetString(), out DateTimeOffset published))
		{
			sydneyTime = FormatSydneyTime(published);
			// A blank build stamp means any dated release sets the flag.
			if (!string.IsNullOrWhiteSpace(localBuildStamp))
			{
				// The last '-' segment must be exactly eight characters and parse as yyyyMMdd; for
				// stamp "abc-1" the segment "1" fails, and the flag stays false.
				string? stampDate = localBuildStamp.Trim().Split('-').LastOrDefault();
				if (stampDate is { Length: 8 } && DateOnly.TryParseExact(stampDate, "yyyyMMdd", out DateOnly localDate))
				{
					// The flag is set only when the release was published more than one full day
					// after UTC midnight of the stamp's date.
					DateTimeOffset localStart = new DateTimeOffset(localDate.ToDateTime(TimeOnly.MinValue), TimeSpan.Zero);
					bookmark = published > localStart.AddDays(1);
				}
			}
			else
			{
				bookmark = true;
			}
		}

		return new UpdateCheckResult(tag, sydneyTime, body, url, bookmark);
	}

	public static IReadOnlyList<string> ReadTailLines(string logFilePath, int maxLines = 120)
	{
		if (!File.Exists(logFilePath))
		{
			return Array.Empty<string>();
		}

		Queue<string> window = new Queue<string>(maxLines);
		using FileStream stream = new FileStream(logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		using StreamReader reader = new StreamReader(stream);
		while (true)
		{
			string? line = reader.ReadLine();
			if (line == null)
			{
				break;
			}

			if (window.Count == maxLines)
			{
				window.Dequeue();
			}

			window.Enqueue(line);
		}

		return window.ToArray();
	}

	/// <summary>
	/// Walks backups newest first. A file is kept if it is the newest of a not-yet-seen Sydney day,
	/// ISO week or month while that tier still has slots. Example with defaults and ten backups on
	/// ten days in one week and month: the newest claims day, week and month slots, and six more
	/// take daily slots, so seven are kept and three deleted.
	/// </summary>
	public static BackupRetentionSummary ApplyBackupRetention(
		string saveDirectory,
		int keepDaily = 7,
		int keepWeekly = 4,
		int keepMonthly = 3)
	{
		string backupDirectory = Path.Combine(saveDirectory, "backups");
		if (!Directory.Exists(backupDirectory))
		{
			return new BackupRetentionSummary(0, 0, 0);
		}

		List<FileInfo> allBackups = Directory.GetFiles(backupDirectory, "*.zip", SearchOption.TopDirectoryOnly)
			.Select(static p => new FileInfo(p))
			.OrderByDescending(static f => f.LastWriteTimeUtc)
			.ToList();
		if (allBackups.Count == 0)
		{
			return new BackupRetentionSummary(0, 0, 0);
		}

		TimeZoneInfo zone = GetSydneyTimeZone();
		HashSet<string> keep = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		HashSet<DateOnly> seenDays = new HashSet<DateOnly>();
		HashSet<(int year, int week)> seenWeeks = new HashSet<(int year, int week)>();
		HashSet<(int year, int month)> seenMonths = new HashSet<(int year, int month)>();
		int dailyCount = 0;
		int weeklyCount = 0;
		int monthlyCount = 0;

		foreach (FileInfo file in allBackups)
		{
			// Write times are converted to Sydney so days, weeks and months follow that calendar.
			DateTime local = TimeZoneInfo.ConvertTime(new DateTimeOffset(file.LastWriteTimeUtc, TimeSpan.Zero), zone).DateTime;
			DateOnly day = DateOnly.FromDateTime(local);
			(int year, int week) week = (System.Globalization.ISOWeek.GetYear(local), System.Globalization.ISOWeek.GetWeekOfYear(local));
			(int year, int month) month = (local.Year, local.Month);
			// Each period is marked seen even when its tier is full, so an older file from the
			// same period can never take a slot.
			bool addDay = seenDays.Add(day);
			bool addWeek = seenWeeks.Add(week);
			bool addMonth = seenMonths.Add(month);
			bool shouldKeep = false;

			// Math.Max forces at least one daily slot, so the newest backup always survives;
			// keepWeekly or keepMonthly of 0 turns those tiers off.
			if (addDay && dailyCount < Math.Max(1, keepDaily))
			{
				dailyCount++;
				shouldKeep = true;
			}

			if (addWeek && weeklyCount < keepWeekly)
			{
				weeklyCount++;
				shouldKeep = true;
			}

			if (addMonth && monthlyCount < keepMonthly)
			{
				monthlyCount++;
				shouldKeep = true;
			}

			if (shouldKeep)
			{
				keep.Add(file.FullName);
			}
		}

		int deleted = 0;
		long freed = 0;
		foreach (FileInfo file in allBackups)
		{
			if (keep.Contains(file.FullName))
			{
				// This total adds the sizes of kept files and of files whose delete threw
				// IOException: bytes still on disk, not bytes removed.
				freed += file.Length;
				continue;
			}

			try
			{
				file.Delete();
				deleted++;
			}
			catch (IOException)
			{
				freed += file.Length;
			}
		}

		return new BackupRetentionSummary(keep.Count, freed, deleted);
	}

	/// <summary>
	/// Volume figures stay zero when the drive is not ready or cannot be read, and then low is
	/// false. The save total includes the logs, backups and database subfolders, so those figures
	/// are parts of it.
	/// </summary>
	public static DiskUsageReport GetDiskUsage(string saveDirectory, int lowDiskWarningMb = 2048)
	{
		string fullPath = Path.GetFullPath(saveDirectory);
		string driveRoot = Path.GetPathRoot(fullPath) ?? fullPath;
		long totalBytes = 0;
		long availableBytes = 0;
		try
		{
			DriveInfo drive = new DriveInfo(driveRoot);
			if (drive.IsReady)
			{
				totalBytes = drive.TotalSize;
				availableBytes = drive.AvailableFreeSpace;
			}
		}
		catch (Exception ex) when (ex is ArgumentException or IOException or UnauthorizedAccessException)
		{
			// Best-effort volume stats.
		}

		long saveBytes = SumDirectoryBytes(fullPath);
		long logsBytes = SumDirectoryBytes(Path.Combine(fullPath, "logs"));
		long backupsBytes = SumDirectoryBytes(Path.Combine(fullPath, "backups"));
		long databaseBytes = SumDirectoryBytes(Path.Combine(fullPath, "database"));
		// A threshold of zero or less is treated as 1 MB here, but the report carries the value as
		// passed.
		long warningBytes = Math.Max(1L, lowDiskWarningMb) * 1024L * 1024L;
		// Low means under the threshold or under 5% free. With 20 GB free on a 500 GB drive, 20 ×
		// 20 = 400 < 500, so it is low despite exceeding 2048 MB.
		bool low = totalBytes > 0 && (availableBytes < warningBytes || availableBytes * 20L < totalBytes);
		return new DiskUsageReport(driveRoot, totalBytes, availableBytes, saveBytes, logsBytes, backupsBytes, databaseBytes, lowDiskWarningMb, low);
	}

	private static long SumDirectoryBytes(string path)
	{
		if (!Directory.Exists(path))
		{
			return 0;
		}

		long total = 0;
		try
		{
			// An IOException while listing ends the walk early and returns the partial total.
			foreach (string file in Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories))
			{
				try
				{
					total += new FileInfo(file).Length;
				}
				catch (IOException)
				{
					// File may be locked by live process (e.g. active log writer).
				}
			}
		}
		catch (IOException)
		{
			// Directory listing stays best-effort when volumes are mid-write.
		}

		return total;
	}

	/// <summary>
	/// Tries the IANA id, then the Windows id, then UTC, on every call; under the UTC fallback
	/// every "Sydney" time and retention day is UTC.
	/// </summary>
	private static TimeZoneInfo GetSydneyTimeZone()
	{
		try
		{
			return TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");
		}
		catch (TimeZoneNotFoundException)
		{
			try
			{
				return TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
			}
			catch (TimeZoneNotFoundException)
			{
				return TimeZoneInfo.Utc;
			}
		}
	}
}
