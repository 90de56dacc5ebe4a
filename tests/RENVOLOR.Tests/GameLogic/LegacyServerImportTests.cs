/*
 * Checks the legacy server importer on in-memory inputs. Database rows come from a reader that
 * returns a fixed snapshot, and shop files are written into a temporary folder. Applied imports
 * write into a DispatchProxy context that keeps its rows in a list. Previews are checked on mapped
 * and skipped counts per category; applied imports are checked on the rows left in the list,
 * including undoing an import by its backup ID. Each option set switches on one import area, so a
 * single category comes out.
 */
using System.Reflection;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.ServerImporter;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class LegacyServerImportTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own backup folder, removed
    /// again in Dispose.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(this._folder, true);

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

            // Four rows go in: two accounts, one character and one guild. The test expects one row
            // skipped, the account "old", which is listed as present under "OLD", so names are
            // matched without regard to case.
            var preview = await LegacyServerImportEngine.BuildDryRunPreviewAsync(options, new BasicModel.GameConfiguration(), new SnapshotReader(new LegacyDatabaseSnapshot
            {
                Accounts = [new LegacyAccountRow { LoginName = "old" }, new LegacyAccountRow { LoginName = "new" }],
                Characters = [new LegacyCharacterRow { AccountId = "new", Name = "hero" }],
                Guilds = [new LegacyGuildRow { Name = "Guild" }],
            }), ["OLD"], [], []);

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
            // Both shops belong to NPC 250. a.xml lists Cat 7 Index 99, which the configuration
            // lacks, while b.xml lists Cat 0 Index 1, which it has. So the map-0 shop is skipped,
            // and the expected single shop is the map-3 one, counted as one mapped and one
            // skipped.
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

    [Fact]
    public async Task AnImportedGuildKeepsItsMasterAssistantAndBattleMaster()
    {
        var snapshot = new LegacyDatabaseSnapshot
        {
            Guilds = [new LegacyGuildRow { Name = "Guild" }],
            GuildMembers = [new() { GuildName = "Guild", CharacterName = "m", Status = 0x80 }, new() { GuildName = "Guild", CharacterName = "a", Status = 0x40 }, new() { GuildName = "Guild", CharacterName = "b", Status = 0x20 }],
        };

        var (context, _) = await ImportAsync(new BasicModel.GameConfiguration(), snapshot, new BasicModel.Character { Name = "m" }, new BasicModel.Character { Name = "a" }, new BasicModel.Character { Name = "b" });

        var guild = Assert.Single(context.Store.OfType<RENVOLOR.DataModel.Entities.Guild>());
        Assert.Equal([GuildPosition.GuildMaster, GuildPosition.AssistantMaster, GuildPosition.BattleMaster], guild.Members.Select(member => member.Status));
    }

    [Fact]
    public async Task UndoingAnImportDeletesTheCharacterItCreatedOnALiveAccount()
    {
        var config = new BasicModel.GameConfiguration();
        config.CharacterClasses.Add(new BasicModel.CharacterClass());
        var snapshot = new LegacyDatabaseSnapshot { Characters = [new LegacyCharacterRow { AccountId = "old", Name = "hero" }] };

        // "hero" is imported onto the live account "old"; the backup ID returned by that import is
        // then passed to ImportIntoDatabaseAsync, which must remove the character again.
        var (context, backupId) = await ImportAsync(config, snapshot, new BasicModel.Account { LoginName = "old" });
        Assert.Equal("hero", Assert.Single(context.Store.OfType<Character>()).Name);

        Assert.True(await LegacyServerImportEngine.ImportIntoDatabaseAsync((IContext)(object)context, config, this._folder, backupId));
        Assert.Empty(context.Store.OfType<Character>());
    }

    /// <summary>Imports the snapshot's rows into a list context which holds the given live rows; the backup goes to the test's folder.</summary>
    private async Task<(ListContext Context, string BackupId)> ImportAsync(BasicModel.GameConfiguration config, LegacyDatabaseSnapshot snapshot, params object[] live)
    {
        // The proxy object is both an IContext and a ListContext, so it is cast back to fill the
        // list with the live rows.
        var context = DispatchProxy.Create<IContext, ListContext>();
        ((ListContext)(object)context).Store.AddRange(live);
        // All areas except database entities are switched off, and the snapshot reader ignores the
        // connection string.
        var options = new LegacyImportOptions { FolderPath = this._folder, MssqlConnectionString = "Server=legacy", ImportDatabaseEntities = true, ImportRates = false, ImportDropLists = false, ImportShops = false, ImportEventSchedules = false, ImportChaosMixRates = false, ImportMonsterSpawns = false, ImportMonsterStats = false };
        var result = await LegacyServerImportEngine.ApplyImportAsync(options, context, config, this._folder, new SnapshotReader(snapshot));
        return ((ListContext)(object)context, result.BackupId);
    }

    /// <summary>A context which keeps its rows in a list and creates basic model rows.</summary>
    public class ListContext : DispatchProxy
    {
        public List<object> Store { get; } = [];

        public ValueTask<IEnumerable<T>> Get<T>() => ValueTask.FromResult(this.Store.OfType<T>());

        /// <summary>
        /// Dispatches by method name. GetAsync calls Get&lt;T&gt; with the same type argument.
        /// CreateNew instantiates the basic model class of the same simple name and stores it; for
        /// example, CreateNew&lt;Character&gt; gives a BasicModel.Character. DeleteAsync removes by
        /// reference and reports whether anything was removed, SaveChangesAsync just reports
        /// success, and any other call throws with the method's name.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod?.Name switch
        {
            nameof(IContext.GetAsync) => typeof(ListContext).GetMethod(nameof(this.Get))!.MakeGenericMethod(targetMethod.GetGenericArguments()).Invoke(this, null),
            nameof(IContext.CreateNew) => this.Add(Activator.CreateInstance(typeof(BasicModel.Account).Assembly.GetType($"{typeof(BasicModel.Account).Namespace}.{targetMethod.GetGenericArguments()[0].Name}")!)!),
            nameof(IContext.DeleteAsync) => ValueTask.FromResult(this.Store.RemoveAll(item => ReferenceEquals(item, args![0])) > 0),
            nameof(IContext.SaveChangesAsync) => ValueTask.FromResult(true),
            _ => throw new NotSupportedException(targetMethod?.Name),
        };

        private object Add(object item)
        {
            this.Store.Add(item);
            return item;
        }
    }

    private sealed class SnapshotReader(LegacyDatabaseSnapshot snapshot) : ILegacyDatabaseReader
    {
        /// <summary>
        /// Returns the given snapshot whatever the connection string, so no database is reached.
        /// </summary>
        public Task<LegacyDatabaseSnapshot> ReadAsync(string connectionString, CancellationToken cancellationToken = default) => Task.FromResult(snapshot);
    }
}
