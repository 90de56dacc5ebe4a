/*
 * Checks that HostSettingsStore.LoadOrMigrate builds host settings from an older web settings file
 * and an XML connection string, saves them at a path in a folder that does not exist yet, and
 * reads them back later without the old files. It also checks that a settings file that cannot be
 * parsed makes the call throw and is left as it was.
 */
namespace RENVOLOR.Tests.Interfaces;

using RENVOLOR.Interfaces;

public class HostSettingsStoreTests
{
    [Fact]
    public void LoadOrMigrateImportsTheOldSettingsOnceAndTheXmlPortWins()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var web = Path.Combine(dir, "appsettings.json");
            // The web port is the first of the two Urls entries, 8181, and the connect server port
            // comes from the Launcher section; the database port 5500 here loses to the 5433 in
            // the XML connection string.
            File.WriteAllText(web, """{ "Urls": "http://*:8181;http://*:8282", "Launcher": { "DatabasePort": 5500, "ConnectServerPort": 44500 } }""");
            var xml = Path.Combine(dir, "ConnectionSettings.xml");
            File.WriteAllText(xml, "<Settings><ConnectionString>Server=db.local;Port=5433;Database=game;User Id=admin</ConnectionString></Settings>");
            var path = Path.Combine(dir, "save", HostSettingsStore.FileName);

            // The XML also gives the host, database name and user, all checked in one tuple below.
            var settings = HostSettingsStore.LoadOrMigrate(path, web, xml);

            Assert.Equal((8181, 44500, 5433, "db.local", "game", "admin"), (settings.WebPort, settings.ConnectServerPort, settings.DatabasePort, settings.DatabaseHost, settings.DatabaseName, settings.DatabaseUser));
            // The second call gets only the settings path, and the web file that held 8181 is
            // gone, so the port comes back from what the first call saved.
            File.Delete(web);
            Assert.Equal(8181, HostSettingsStore.LoadOrMigrate(path).WebPort);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void LoadOrMigrateLeavesAnUnreadableSettingsFileAsItIs()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var path = Path.Combine(dir, HostSettingsStore.FileName);
            // The JSON breaks off after its first property and cannot be parsed.
            const string text = """{ "WebPort": 8181, """;
            File.WriteAllText(path, text);

            Assert.Throws<InvalidDataException>(() => HostSettingsStore.LoadOrMigrate(path));
            // The broken text is neither overwritten nor removed by the failed load.
            Assert.Equal(text, File.ReadAllText(path));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
