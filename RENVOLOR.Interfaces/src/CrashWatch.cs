/*
 * Judges a finished game-server process: whether the exit counts as a crash, and whether and after
 * what delay to restart. The restart cap counts crashes in the last hour, and the delay grows with
 * that count. CrashIncident is a mutable record of one crash with its times, summaries, restart
 * outcome, log excerpt and acknowledgement.
 */
namespace RENVOLOR.Interfaces;

public sealed record CrashWatchDecision(
	bool IsCrash,
	bool ShouldRestart,
	int DelaySeconds,
	int CrashesLastHour,
	string SummaryEn,
	string SummaryVi);

public sealed class CrashIncident
{
	public string Id { get; set; } = string.Empty;
	public DateTimeOffset OccurredAtUtc { get; set; }
	public string OccurredAtSydney { get; set; } = string.Empty;
	public int ExitCode { get; set; }
	public string SummaryEn { get; set; } = string.Empty;
	public string SummaryVi { get; set; } = string.Empty;
	public bool AutoRestarted { get; set; }
	public int DelaySeconds { get; set; }
	public string TailExcerpt { get; set; } = string.Empty;
	public bool Acknowledged { get; set; }
}

public static class CrashWatchPolicy
{
	public static CrashWatchDecision Evaluate(
		MaintenanceSettings settings,
		int exitCode,
		bool intentionalStop,
		IReadOnlyList<DateTimeOffset> priorCrashTimesUtc,
		DateTimeOffset utcNow)
	{
		// An intentional stop, exit code 0 or exit code 75 is not a crash, and an all-empty
		// decision comes back.
		if (intentionalStop || exitCode == 0 || exitCode == 75)
		{
			return new CrashWatchDecision(false, false, 0, 0, string.Empty, string.Empty);
		}

		DateTimeOffset windowStart = utcNow.AddHours(-1);
		// The count includes this crash: prior crashes at or after one hour ago, plus one.
		int recent = priorCrashTimesUtc.Count(t => t >= windowStart) + 1;
		// Settings are clamped: the cap to 1–60 per hour, the base delay to 1–300 seconds.
		int maxPerHour = Math.Clamp(settings.MaxCrashRestartsPerHour, 1, 60);
		int baseDelay = Math.Clamp(settings.CrashRestartDelaySeconds, 1, 300);

		// With auto-restart off, the crash is still reported with its hourly count but no delay.
		if (!settings.AutoRestartOnCrash)
		{
			return new CrashWatchDecision(
				IsCrash: true,
				ShouldRestart: false,
				DelaySeconds: 0,
				CrashesLastHour: recent,
				SummaryEn: $"Game server stopped unexpectedly (exit code {exitCode}). Auto-restart is OFF.",
				SummaryVi: $"Máy chủ game dừng đột ngột (mã thoát {exitCode}). Tự khởi động lại đang TẮT.");
		}

		// With a cap of 3, the fourth crash within an hour is not restarted.
		if (recent > maxPerHour)
		{
			return new CrashWatchDecision(
				IsCrash: true,
				ShouldRestart: false,
				DelaySeconds: 0,
				CrashesLastHour: recent,
				SummaryEn: $"Game server crashed (exit code {exitCode}). Hourly restart limit ({maxPerHour}/h) reached — manual check required.",
				SummaryVi: $"Máy chủ gặp sự cố (mã {exitCode}). Đã vượt giới hạn tự khởi động ({maxPerHour}/giờ) — cần kiểm tra thủ công.");
		}

		// The delay grows linearly up to four times the base; a 10 s base gives 10, 20, 30, 40, 40
		// seconds.
		int delay = baseDelay * Math.Min(4, recent);
		return new CrashWatchDecision(
			IsCrash: true,
			ShouldRestart: true,
			DelaySeconds: delay,
			CrashesLastHour: recent,
			SummaryEn: $"Game server crashed (exit code {exitCode}). Auto-restarting in {delay}s (#{recent} this hour).",
			SummaryVi: $"Máy chủ gặp sự cố (mã {exitCode}). Đang tự khởi động lại sau {delay} giây (lần {recent} trong giờ).");
	}
}
