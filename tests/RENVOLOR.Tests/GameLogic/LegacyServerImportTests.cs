/*
 * Checks the dry-run preview of a legacy server import against a fixed in-memory database
 * snapshot. Only database entities are enabled and one login name is passed as already present.
 * The test expects one preview category that counts the rows not yet present as mapped and the
 * rest as skipped. It also expects the read snapshot to be kept on the preview.
 */
using RENVOLOR.GameLogic.ServerImporter;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class LegacyServerImportTests
{
    [Fact]
    public async Task ThePreviewCountsTheLegacyDatabaseRowsWhichAreNotThereYet()
    {
        // The options need a real folder path, so a temporary one is created here and deleted in
        // the finally block even when an assertion fails.
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            // Every import kind except database entities is switched off, which is why the preview
            // is expected to hold exactly one category.
            var options = new LegacyImportOptions
            {
                FolderPath = folder,
                MssqlConnectionString = "Server=legacy",
                ImportDatabaseEntities = true,
                ImportRates = false,
                ImportDropLists = false,
                ImportShops = false,
                ImportEventSchedules = false,
                ImportChaosMixRates = false,
                ImportMonsterSpawns = false,
                ImportMonsterStats = false,
            };

            var preview = await LegacyServerImportEngine.BuildDryRunPreviewAsync(options, new BasicModel.GameConfiguration(), new TinyReader(), ["OLD"], [], []);

            var category = Assert.Single(preview.Categories);
            // Of the four rows (accounts "old" and "new", one character, one guild), the account
            // "old" is expected to match the present name "OLD", so three are mapped and one is
            // skipped.
            Assert.Equal((3, 1), (category.MappedCount, category.SkippedCount));
            Assert.Equal("hero", preview.DatabaseSnapshot!.Characters.Single().Name);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Ignores the connection string and the token and always returns the same three-table
    /// snapshot.
    /// </summary>
    private sealed class TinyReader : ILegacyDatabaseReader
    {
        public Task<LegacyDatabaseSnapshot> ReadAsync(string connectionString, CancellationToken cancellationToken = default) => Task.FromResult(new LegacyDatabaseSnapshot
        {
            Accounts = [new LegacyAccountRow { LoginName = "old" }, new LegacyAccountRow { LoginName = "new" }],
            Characters = [new LegacyCharacterRow { AccountId = "new", Name = "hero" }],
            Guilds = [new LegacyGuildRow { Name = "Guild" }],
        });
    }
}
