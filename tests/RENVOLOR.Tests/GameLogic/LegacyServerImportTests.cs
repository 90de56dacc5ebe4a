using RENVOLOR.GameLogic.ServerImporter;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class LegacyServerImportTests
{
    [Fact]
    public async Task ThePreviewCountsTheLegacyDatabaseRowsWhichAreNotThereYet()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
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
            Assert.Equal((3, 1), (category.MappedCount, category.SkippedCount));
            Assert.Equal("hero", preview.DatabaseSnapshot!.Characters.Single().Name);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task AShopOfWhichNoItemMapsIsSkippedAndLeavesItsNpcToTheNextShop()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            File.WriteAllText(Path.Combine(folder, "ShopList.xml"), "<ShopList><Shop NPCIndex=\"250\" MapNumber=\"0\" FileName=\"a.xml\" /><Shop NPCIndex=\"250\" MapNumber=\"3\" FileName=\"b.xml\" /></ShopList>");
            File.WriteAllText(Path.Combine(folder, "a.xml"), "<Shop><Item Cat=\"7\" Index=\"99\" /></Shop>");
            File.WriteAllText(Path.Combine(folder, "b.xml"), "<Shop><Item Cat=\"0\" Index=\"1\" /></Shop>");
            var config = new BasicModel.GameConfiguration();
            config.Monsters.Add(new BasicModel.MonsterDefinition { Number = 250 });
            config.Items.Add(new BasicModel.ItemDefinition { Group = 0, Number = 1 });
            var options = new LegacyImportOptions
            {
                FolderPath = folder,
                ImportRates = false,
                ImportDropLists = false,
                ImportShops = true,
                ImportEventSchedules = false,
                ImportChaosMixRates = false,
                ImportMonsterSpawns = false,
                ImportMonsterStats = false,
            };

            var preview = await LegacyServerImportEngine.BuildDryRunPreviewAsync(options, config);

            var shop = Assert.Single(preview.Shops);
            Assert.Equal((3, 1), (shop.MapNumber, Assert.Single(shop.Items).Number));
            var category = Assert.Single(preview.Categories);
            Assert.Equal((1, 1), (category.MappedCount, category.SkippedCount));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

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
