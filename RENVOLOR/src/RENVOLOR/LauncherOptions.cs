/*
 * Holds the launcher's settings with defaults for paths, ports and addresses; the season nine and
 * arena ports and admin URLs are not settable but derived from the base connect server port and
 * admin URL.
 */
namespace RENVOLOR;

internal sealed class LauncherOptions
{
    public bool Enabled { get; set; }
    public string SettingsFilePath { get; set; } = null!;
    public string PostgresPath { get; set; } = "../postgres/bin";
    public string SavePath { get; set; } = "../save";
    public int DatabasePort { get; set; } = 55432;
    public string DatabasePassword { get; set; } = "admin";
    public string ServerPath { get; set; } = "../server";
    public string ServerProgram { get; set; } = "RENVOLOR.Startup";
    public string AdminUrl { get; set; } = "http://127.0.0.1:8095";
    public string HostSetupToken { get; set; } = string.Empty;
    public int ConnectServerPort { get; set; } = 44406;
    public bool SeasonNineEnabled { get; set; }
    /// <summary>
    /// Offset by 100 from the base port, so the default 44406 gives 44506.
    /// </summary>
    public int SeasonNineConnectServerPort => ConnectServerPort + 100;
    public string SeasonNineAdminUrl => new UriBuilder(AdminUrl) { Port = new Uri(AdminUrl).Port + 1 }.Uri.ToString().TrimEnd('/');
    public bool ArenaEnabled { get; set; }
    /// <summary>
    /// Offset by 200, so the default gives 44606; the arena admin URL below likewise uses port plus
    /// two, 8097.
    /// </summary>
    public int ArenaConnectServerPort => ConnectServerPort + 200;
    public string ArenaAdminUrl => new UriBuilder(AdminUrl) { Port = new Uri(AdminUrl).Port + 2 }.Uri.ToString().TrimEnd('/');
    public string OpenBrowserUrl { get; set; } = "http://localhost:8080/";
    public int WebPort { get; set; } = 8080;
    public string GameAddress { get; set; } = string.Empty;
    public int GameAddressRefreshSeconds { get; set; } = 300;
    public bool SeasonNineDataAvailable { get; set; } = true;
}
