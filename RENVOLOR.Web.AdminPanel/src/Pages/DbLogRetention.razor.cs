/*
 * Blazor admin page that loads maintenance settings from a save directory, saves edits to them,
 * and triggers an export-and-purge of database logs older than the configured retention days. Each
 * action first resolves the directory: the SaveDirectory parameter if set, otherwise the default
 * save folder. The archive list is rebuilt from its "archives" subfolder on load and after each
 * purge. _isBusy brackets both actions and is cleared in finally blocks even when they throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.QuickGrid;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.Web.AdminPanel.Properties;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Admin page for file-log and DB-log retention plus compressed data exports.</summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
public partial class DbLogRetention : ComponentBase
{
    private MaintenanceSettings _settings = new();
    /// <summary>
    /// Newest-first archive summaries; empty when the archives folder does not exist.
    /// </summary>
    private IReadOnlyList<ArchiveFileSummary> _archives = Array.Empty<ArchiveFileSummary>();
    private string? _lastMessage;
    private bool _isBusy;

    [Parameter]
    public string? SaveDirectory { get; set; }

    [Inject]
    private IToastService ToastService { get; set; } = default!;

    protected override void OnInitialized()
    {
        var dir = ResolveSaveDir();
        _settings = MaintenanceSettings.Load(dir);
        RefreshArchives(dir);
    }

    /// <summary>
    /// Returns the Vietnamese text when the current UI culture's two-letter language is "vi" in any
    /// letter case, otherwise the English text.
    /// </summary>
    private static string L(string en, string vi)
    {
        var lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        return lang.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;
    }

    private string ResolveSaveDir()
    {
        if (!string.IsNullOrWhiteSpace(SaveDirectory))
        {
            return Path.GetFullPath(SaveDirectory);
        }

        return RenvolorSaveFolder.Default.Directory;
    }

    private void RefreshArchives(string saveDir)
    {
        var archiveDir = Path.Combine(saveDir, "archives");
        if (!Directory.Exists(archiveDir))
        {
            _archives = Array.Empty<ArchiveFileSummary>();
            return;
        }

        // Lists only top-level files matching db-logs-*.json.gz. The UTC write time gets a zero
        // offset before it is formatted.
        _archives = Directory
            .GetFiles(archiveDir, "db-logs-*.json.gz", SearchOption.TopDirectoryOnly)
            .Select(p => new FileInfo(p))
            .OrderByDescending(f => f.LastWriteTimeUtc)
            .Select(f => new ArchiveFileSummary(f.Name, f.Length, ControlOperations.FormatSydneyTime(new DateTimeOffset(f.LastWriteTimeUtc, TimeSpan.Zero))))
            .ToArray();
    }

    private void SaveSettings()
    {
        _isBusy = true;
        try
        {
            var dir = ResolveSaveDir();
            MaintenanceSettings.Save(dir, _settings);
            // Reloading after saving makes the page show the settings as read back from disk.
            _settings = MaintenanceSettings.Load(dir);
            _lastMessage = L("Settings saved.", "Đã lưu cài đặt.");
            ToastService.ShowSuccess(_lastMessage);
        }
        finally
        {
            _isBusy = false;
        }
    }

    private void ExportAndPurgeNow()
    {
        _isBusy = true;
        try
        {
            var dir = ResolveSaveDir();
            // Retention below one day is raised to one, so 0 or -5 gives a cutoff 24 hours before
            // now, while 30 gives now minus 30 days.
            var cutoff = DateTime.UtcNow.AddDays(-Math.Max(1, _settings.DbLogRetentionDays));
            var exporter = DbLogRetentionRegistry.Current;
            if (exporter is null)
            {
                _lastMessage = L("No PostgreSQL connection is active; nothing to purge.", "Chưa kết nối PostgreSQL; không có dữ liệu để xuất.");
                // Only a status message is set here, with no toast, and finally still clears the
                // busy flag.
                return;
            }

            var result = exporter.ExportAndPurgeOlderThan(cutoff, Path.Combine(dir, "archives"));
            RefreshArchives(dir);
            // A null archive path means no rows were older than the cutoff.
            _lastMessage = result.ExportArchivePath is null
                ? L("No logs older than the retention window were found.", "Không có nhật ký nào vượt quá số ngày lưu trữ.")
                : L(
                    $"Exported & purged {result.DeletedChatRows} chat + {result.DeletedAuditRows} audit rows.",
                    $"Đã xuất & dọn {result.DeletedChatRows} dòng chat + {result.DeletedAuditRows} dòng quản trị.");
        }
        catch (Exception ex)
        {
            // Failures become both the status message and an error toast instead of propagating.
            _lastMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isBusy = false;
        }
    }

    private sealed record ArchiveFileSummary(string FileName, long SizeBytes, string CreatedSydney);
}
