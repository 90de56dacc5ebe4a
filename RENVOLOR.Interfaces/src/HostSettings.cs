using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Interfaces;

/// <summary>
/// Bang cau hinh duy nhat doc khi khoi dong.
/// </summary>
public sealed class HostSettings
{
	public int WebPort { get; set; } = 8080;
	public int AdminPort { get; set; } = 8095;
	public int ConnectServerPort { get; set; } = 44406;
	public int DatabasePort { get; set; } = 55432;
	/// <summary>
	/// Dia chi public cua Web.
	/// </summary>
	public string PublicAddress { get; set; } = "localhost";
	/// <summary>
	/// IP public khai trong server list. Rong = tu xac dinh qua <see cref="PublicAddress"/>.
	/// </summary>
	public string GameAddress { get; set; } = "";
	public int GameAddressRefreshSeconds { get; set; } = 300;
	/// <summary>
	/// Danh sach dia chi ASP.NET Core bind. Mac dinh 0.0.0.0.
	/// </summary>
	public string WebUrls { get; set; } = "http://0.0.0.0:8080";
	public string WebRoot { get; set; } = "wwwroot";
	public string DataPath { get; set; } = "../Data";
	public string VendorPath { get; set; } = "vendor";
	public string[] RelayAllowedHosts { get; set; } = ["127.0.0.1", "localhost"];
	public bool RelayAllowLoopback { get; set; } = true;
	public int RelayConnectTimeoutSeconds { get; set; } = 10;
	/// <summary>
	/// Idle timeout cua Connection Server, tinh bang giay.
	/// </summary>
	public int ConnectionIdleTimeoutSeconds { get; set; } = 120;

	public bool LauncherEnabled { get; set; }
	public string PostgresPath { get; set; } = "../postgres/bin";
	public string SavePath { get; set; } = "../save";
	public string ServerPath { get; set; } = "../server";
	public string ServerProgram { get; set; } = "RENVOLOR.Startup";
	public string OpenBrowserUrl { get; set; } = "http://localhost:8080/";
	public string DatabaseHost { get; set; } = "localhost";
	public string DatabaseName { get; set; } = "renvolor";
	public string DatabaseUser { get; set; } = "postgres";
	public string DatabasePassword { get; set; } = "admin";
	public string LicenseFilePath { get; set; } = "license.renvolor";

	/// <summary>
	/// Bat instance S9.
	/// </summary>
	public bool SeasonNineEnabled { get; set; }

	/// <summary>Chien truong (Arena) - instance thu ba, save tach thu muc rieng.</summary>
	public bool ArenaEnabled { get; set; }

	/// <summary>
	/// Time zone hien thi chung. Rong: Australia/Sydney
	/// (fallback Windows AUS Eastern Standard Time).
	/// </summary>
	public string TimeZoneId { get; set; } = string.Empty;

	/// <summary>Resolve id; rong/sai/invalid thi ve Sydney.</summary>
	public static TimeZoneInfo ResolveTimeZone(string timeZoneId)
	{
		if (!string.IsNullOrWhiteSpace(timeZoneId))
		{
			try
			{
				// The id is trimmed, so an id with spaces around it still resolves.
				return TimeZoneInfo.FindSystemTimeZoneById(timeZoneId.Trim());
			}
			catch (Exception ex) when (ex is TimeZoneNotFoundException or InvalidTimeZoneException)
			{
			}
		}
		// The IANA id is tried first for Linux and macOS, then the Windows id.
		foreach (var fallback in new[] { "Australia/Sydney", "AUS Eastern Standard Time" })
		{
			try
			{
				return TimeZoneInfo.FindSystemTimeZoneById(fallback);
			}
			catch (Exception ex) when (ex is TimeZoneNotFoundException or InvalidTimeZoneException)
			{
				// Thu id ke tiep.
			}
		}

		// Host khong co Sydney: dung UTC, khong dung Local.
		return TimeZoneInfo.Utc;
	}

	/// <summary>
	/// Id rong duoc resolve ve Sydney nen luon hop le. Chi id khac rong moi thu bao loi.
	/// </summary>
	public static bool IsValidTimeZoneId(string timeZoneId)
	{
		if (string.IsNullOrWhiteSpace(timeZoneId))
			return true;
		try
		{
			TimeZoneInfo.FindSystemTimeZoneById(timeZoneId.Trim());
			return true;
		}
		catch (Exception ex) when (ex is TimeZoneNotFoundException or InvalidTimeZoneException)
		{
			return false;
		}
	}

	/// <summary>
	/// Doc renvolor-settings.json moi lan goi; TimeZoneId rong/sai thi ve Sydney.
	/// </summary>
	public static TimeZoneInfo CurrentTimeZone()
		=> ResolveTimeZone(HostSettingsStore.TryLoad(HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory))?.TimeZoneId);

	/// <summary>Thoi diem UTC luu/tinh trong hanh trinh -&gt; ngay gio hien thi chung.</summary>
	public static DateTime ConvertFromUtc(DateTime utc)
		=> TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), CurrentTimeZone());

	/// <summary>
	/// Local -&gt; UTC. Gio bi bo qua do doi gio duoc day toi phut hop le ke tiep;
	/// gio mo ho dung offset lon nhat.
	/// </summary>
	public static DateTime ConvertToUtc(DateTime local, TimeZoneInfo? zone = null)
	{
		// Without an explicit zone, the settings file is read from disk on every call.
		var tz = zone ?? CurrentTimeZone();
		// Kind is forced to Unspecified because ConvertTimeToUtc rejects a Local-kind value when
		// the zone is not Local.
		var value = DateTime.SpecifyKind(local, DateTimeKind.Unspecified);

		// Moves forward one minute at a time, for at most 1440 steps (one day). With a gap from
		// 02:00 to 03:00, 02:30 becomes 03:00.
		for (var i = 0; i < 1440 && tz.IsInvalidTime(value); i++)
			value = value.AddMinutes(1);
		if (tz.IsAmbiguousTime(value))
		{
			// The largest offset gives the earliest UTC instant. In Sydney at 02:30 on the
			// fall-back day, +11 gives 15:30 UTC instead of 16:30.
			var offset = tz.GetAmbiguousTimeOffsets(value).Max();
			return DateTime.SpecifyKind(value - offset, DateTimeKind.Utc);
		}
		return TimeZoneInfo.ConvertTimeToUtc(value, tz);
	}
}
