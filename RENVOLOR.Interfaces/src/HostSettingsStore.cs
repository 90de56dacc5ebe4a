/*
 * Finds, reads, first-builds and writes the single host settings JSON file. ResolveDefaultPath
 * picks the location and TryLoad reads it with retries. When no file exists, LoadOrMigrate starts
 * from defaults, overlays values from an older web app JSON file and a connection-string XML file,
 * then persists the result through Save. Save writes a temporary file and moves it over the
 * target, retrying while another process holds it.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Linq;

namespace RENVOLOR.Interfaces;

/// <summary>
/// HostSettings bootstraps all services from one file. First startup imports existing Web/
/// Runtime/S6 XML settings once, then writes renvolor-settings.json.
/// </summary>
public static class HostSettingsStore
{
	/// Child persisted config then relaunch host process path.
	public const int RestartExitCode = 75;
	public const string FileName = "renvolor-settings.json";
	/// <summary>
	/// When this environment variable is not blank, its value replaces the default path in
	/// ResolveDefaultPath.
	/// </summary>
	public const string EnvironmentVariableName = "RENVOLOR_SETTINGS_FILE";
	public const string LauncherWebPortVariableName = "RENVOLOR_LAUNCHER_WEB_PORT";

	/// <summary>
	/// Uses indented output and case-insensitive property matching on read. The same instance is
	/// the lock object in Save, so saves in this process run one at a time.
	/// </summary>
	private static readonly JsonSerializerOptions JsonOptions = new()
	{
		WriteIndented = true,
		PropertyNameCaseInsensitive = true
	};

	/// <summary>
	/// The environment override wins first. Next comes a save folder one level above baseDirectory,
	/// but only if it already exists; otherwise a save folder inside baseDirectory is used. For
	/// base /app/bin with /app/save present, the result is /app/save/renvolor-settings.json.
	/// </summary>
	public static string ResolveDefaultPath(string baseDirectory)
	{
		var overridePath = Environment.GetEnvironmentVariable(EnvironmentVariableName);
		if (!string.IsNullOrWhiteSpace(overridePath))
			return Path.GetFullPath(overridePath);

		// Repository save/ la store duy nhat; exe trong source/bin doc nguyen bo save goc.
		var repositorySave = Path.GetFullPath(Path.Combine(baseDirectory, "..", "save"));
		if (Directory.Exists(repositorySave))
			return Path.Combine(repositorySave, FileName);

		return Path.GetFullPath(Path.Combine(baseDirectory, "save", FileName));
	}

	/// <summary>
	/// Returns null when the file is missing, still unreadable after the retries, or not valid
	/// JSON. A file holding the JSON literal null also yields null.
	/// </summary>
	public static HostSettings? TryLoad(string settingsPath)
	{
		if (!File.Exists(settingsPath))
			return null;

		// File co the dang duoc Save ghi cung luc.
		// Dung FileShare.Read/Write/Delete + retry tranh fail startup.
		for (var attempt = 0; attempt < 5; attempt++)
		{
			try
			{
				using var stream = new FileStream(settingsPath, FileMode.Open, FileAccess.Read,
					FileShare.ReadWrite | FileShare.Delete);
				return JsonSerializer.Deserialize<HostSettings>(stream, JsonOptions);
			}
			catch (Exception ex) when (attempt < 4 && ex is IOException or UnauthorizedAccessException)
			{
				// Waits 10, 20, 30 and 40 ms after attempts 0 to 3. An IO error on the fifth
				// attempt falls to the next catch and returns null.
				Thread.Sleep(10 * (attempt + 1));
			}
			catch (Exception ex) when (ex is JsonException or IOException or UnauthorizedAccessException)
			{
				// Malformed JSON also returns null, and LoadOrMigrate then leaves the existing
				// file in place and throws.
				return null;
			}
		}

		return null;
	}

	/// <summary>
	/// Migration runs only when no settings file exists, and each legacy path is skipped when blank
	/// or absent. The XML is applied after the web app file, so its Port and Password override the
	/// Launcher DatabasePort and DatabasePassword.
	/// </summary>
	public static HostSettings LoadOrMigrate(string settingsPath, string? webAppSettingsPath = null,
		string? connectionSettingsXmlPath = null)
	{
		var loaded = TryLoad(settingsPath);
		if (loaded != null)
			return loaded;

		if (File.Exists(settingsPath))
			throw new InvalidDataException($"Settings file '{settingsPath}' exists but could not be read.");

		var settings = new HostSettings();

		if (!string.IsNullOrWhiteSpace(webAppSettingsPath) && File.Exists(webAppSettingsPath))
			MigrateFromWebAppSettings(settings, webAppSettingsPath);

		if (!string.IsNullOrWhiteSpace(connectionSettingsXmlPath) && File.Exists(connectionSettingsXmlPath))
			MigrateFromConnectionSettingsXml(settings, connectionSettingsXmlPath);

		// Once this file is written, the next start loads it through TryLoad and does not migrate
		// again.
		Save(settingsPath, settings);
		return settings;
	}

	public static void Save(string settingsPath, HostSettings settings)
	{
		var fullPath = Path.GetFullPath(settingsPath);
		var directory = Path.GetDirectoryName(fullPath);
		if (!string.IsNullOrEmpty(directory))
			Directory.CreateDirectory(directory);

		lock (JsonOptions)
		{
			// The GUID keeps the temp file unique and places it beside the target.
			var tempPath = $"{fullPath}.{Guid.NewGuid():N}.tmp";
			try
			{
				var json = JsonSerializer.Serialize(settings, JsonOptions);
				File.WriteAllText(tempPath, json);

				// File dich co the dang bi process khac giu; thu lai vai lan.
				for (var attempt = 0; attempt < 12; attempt++)
				{
					try
					{
						// On the twelfth attempt the filter no longer matches, so the move
						// exception propagates after the finally block. Earlier failures wait 10
						// ms times the attempt number.
						File.Move(tempPath, fullPath, overwrite: true);
						break;
					}
					catch (Exception ex) when (attempt < 11 && ex is IOException or UnauthorizedAccessException)
					{
						Thread.Sleep(10 * (attempt + 1));
					}
				}
			}
			finally
			{
				try
				{
					// After a successful move the temp file is gone, so this only cleans up after
					// a failed serialize, write or move. Delete errors are ignored.
					if (File.Exists(tempPath))
						File.Delete(tempPath);
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
		}
	}

	/// <summary>
	/// Copies recognized keys from a web app JSON file. Missing keys, null strings, non-literal
	/// booleans and non-integer numbers keep the defaults. Malformed JSON fails in Parse before any
	/// assignment, so the settings stay untouched.
	/// </summary>
	private static void MigrateFromWebAppSettings(HostSettings settings, string webAppSettingsPath)
	{
		try
		{
			var json = File.ReadAllText(webAppSettingsPath);
			using var doc = JsonDocument.Parse(json);
			var root = doc.RootElement;

			if (root.TryGetProperty("Urls", out var urls))
			{
				var urlText = urls.GetString();
				if (!string.IsNullOrWhiteSpace(urlText))
				{
				settings.WebUrls = urlText;
					var first = urlText.Split([';'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
						.FirstOrDefault();
					if (first != null && Uri.TryCreate(first.Replace("://*:", "://localhost:").Replace("://0.0.0.0:", "://localhost:"),
							UriKind.Absolute, out var uri))
					{
						settings.WebPort = uri.Port;
					}
				}
			}

			if (root.TryGetProperty("RENVOLOR", out var renvolor))
			{
				if (renvolor.TryGetProperty("WebRoot", out var webRoot))
				{
					var value = webRoot.GetString();
					if (value != null)
						settings.WebRoot = value;
				}

				if (renvolor.TryGetProperty("DataPath", out var dataPath))
				{
					var value = dataPath.GetString();
					if (value != null)
						settings.DataPath = value;
				}

				if (renvolor.TryGetProperty("VendorPath", out var vendorPath))
				{
					var value = vendorPath.GetString();
					if (value != null)
						settings.VendorPath = value;
				}
			}

			if (root.TryGetProperty("Relay", out var relay))
			{
				if (relay.TryGetProperty("AllowedHosts", out var hosts) && hosts.ValueKind == JsonValueKind.Array)
				{
					// Blank or null entries are dropped, and an empty result keeps the default
					// host list.
					var list = hosts.EnumerateArray()
						.Select(e => e.GetString())
						.Where(s => !string.IsNullOrWhiteSpace(s))
						.Select(s => s!)
						.ToArray();
					if (list.Length > 0)
						settings.RelayAllowedHosts = list;
				}

				if (relay.TryGetProperty("AllowLoopback", out var loopback) &&
					loopback.ValueKind is JsonValueKind.True or JsonValueKind.False)
				{
					settings.RelayAllowLoopback = loopback.GetBoolean();
				}

				if (relay.TryGetProperty("ConnectTimeoutSeconds", out var timeout) &&
					timeout.TryGetInt32(out var seconds))
				{
					settings.RelayConnectTimeoutSeconds = seconds;
				}
			}

			if (root.TryGetProperty("Launcher", out var launcher))
			{
				if (launcher.TryGetProperty("Enabled", out var enabled) &&
					enabled.ValueKind is JsonValueKind.True or JsonValueKind.False)
				{
					settings.LauncherEnabled = enabled.GetBoolean();
				}

				if (launcher.TryGetProperty("PostgresPath", out var postgresPath))
				{
					var value = postgresPath.GetString();
					if (value != null)
						settings.PostgresPath = value;
				}

				if (launcher.TryGetProperty("SavePath", out var savePath))
				{
					var value = savePath.GetString();
					if (value != null)
						settings.SavePath = value;
				}

				if (launcher.TryGetProperty("DatabasePort", out var dbPort) && dbPort.TryGetInt32(out var port))
					settings.DatabasePort = port;

				if (launcher.TryGetProperty("DatabasePassword", out var pwd))
				{
					var value = pwd.GetString();
					if (value != null)
						settings.DatabasePassword = value;
				}

				if (launcher.TryGetProperty("ServerPath", out var serverPath))
				{
					var value = serverPath.GetString();
					if (value != null)
						settings.ServerPath = value;
				}

				if (launcher.TryGetProperty("ServerProgram", out var serverProgram))
				{
					var value = serverProgram.GetString();
					if (value != null)
						settings.ServerProgram = value;
				}

				if (launcher.TryGetProperty("AdminUrl", out var adminUrl))
				{
					// Only the port of AdminUrl is kept.
					var value = adminUrl.GetString();
					if (value != null && Uri.TryCreate(value, UriKind.Absolute, out var uri))
						settings.AdminPort = uri.Port;
				}

				if (launcher.TryGetProperty("ConnectServerPort", out var connPort) && connPort.TryGetInt32(out var cp))
					settings.ConnectServerPort = cp;

				if (launcher.TryGetProperty("OpenBrowserUrl", out var openUrl))
				{
					var value = openUrl.GetString();
					if (value != null)
					{
						settings.OpenBrowserUrl = value;
						if (Uri.TryCreate(value, UriKind.Absolute, out var uri))
							settings.PublicAddress = uri.Host;
					}
				}
			}
		}
		catch (JsonException)
		{
		}
	}

	/// <summary>
	/// Takes the first element named ConnectionString at any depth, ignoring XML namespaces, and
	/// parses it as semicolon-separated key=value pairs. Any error is swallowed, and keys applied
	/// before the error stay set.
	/// </summary>
	private static void MigrateFromConnectionSettingsXml(HostSettings settings, string connectionSettingsXmlPath)
	{
		try
		{
			var doc = XDocument.Load(connectionSettingsXmlPath);
			var cs = doc.Descendants().FirstOrDefault(e => e.Name.LocalName == "ConnectionString")?.Value;
			if (string.IsNullOrWhiteSpace(cs))
				return;

			foreach (var part in cs.Split([';'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				// Splits at the first '=', so a value may itself contain '=', and parts with no
				// key are skipped. For Server=localhost;Port=5432;Database=game, this sets host
				// localhost, port 5432 and database game.
				var kv = part.IndexOf('=');
				if (kv <= 0) continue;
				var key = part[..kv].Trim();
				var value = part[(kv + 1)..].Trim();

				// Keys match case-insensitively and unknown keys are ignored. A Port that is not
				// an integer leaves the previous value.
				if (key.Equals("Server", StringComparison.OrdinalIgnoreCase) ||
					key.Equals("Host", StringComparison.OrdinalIgnoreCase))
				{
					settings.DatabaseHost = value;
				}
				else if (key.Equals("Port", StringComparison.OrdinalIgnoreCase) &&
						 int.TryParse(value, out var port))
				{
					settings.DatabasePort = port;
				}
				else if (key.Equals("Database", StringComparison.OrdinalIgnoreCase))
				{
					settings.DatabaseName = value;
				}
				else if (key.Equals("User Id", StringComparison.OrdinalIgnoreCase) ||
						 key.Equals("Username", StringComparison.OrdinalIgnoreCase))
				{
					settings.DatabaseUser = value;
				}
				else if (key.Equals("Password", StringComparison.OrdinalIgnoreCase))
				{
					settings.DatabasePassword = value;
				}
			}
		}
		catch
		{
		}
	}
}
