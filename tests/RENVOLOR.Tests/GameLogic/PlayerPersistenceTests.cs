/*
 * Runs a player's money and inventory changes against a real PostgreSQL database and reads them
 * back through a fresh context. InitializeAsync creates a database with a unique name and applies
 * all updates to it. The test first seeds a configuration, account and character in one context.
 * It then loads them into a game Player, changes money and items and saves the progress. Finally
 * it reloads the account in a new player context and compares money and item slot.
 */
namespace RENVOLOR.Tests.GameLogic;

using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.EntityFramework;

/// <summary>
/// A player's money and inventory moves, saved through the player's persistence context on a real PostgreSQL
/// (RENVOLOR_TEST_DB) and read back in a new context.
/// </summary>
[Collection(nameof(Server.ServerStartTests))]
public sealed class PlayerPersistenceTests : IAsyncLifetime
{
    /// <summary>
    /// Stays null when the environment variable is missing; DisposeAsync checks for that.
    /// </summary>
    private PersistenceContextProvider _provider = null!;

    public async Task InitializeAsync()
    {
        // Without the variable no database is created and the provider stays unset.
        if (Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName) is not { } connection)
        {
            return;
        }

        // A new Guid in the database name gives each run its own database, so runs never see each
        // other's data.
        var connectionString = new NpgsqlConnectionStringBuilder(connection) { Database = "renvolor_test_" + Guid.NewGuid().ToString("N") }.ConnectionString;
        this._provider = new PersistenceContextProvider(new FixedConnectionString(connectionString));
        // Builds the schema in the new database before any context uses it.
        await this._provider.ApplyAllPendingUpdatesAsync();
    }

    public async Task DisposeAsync()
    {
        if (this._provider is not null)
        {
            await using var context = new EntityDataContext();
            await context.Database.EnsureDeletedAsync();
        }
    }

    [DatabaseFact]
    public async Task MoneyAndItemMovesAreSavedAndReadBack()
    {
        // Declared outside the using block so the seeded configuration is still at hand for the
        // game context.
        GameConfiguration configuration;
        using (var context = this._provider.CreateNewContext())
        {
            configuration = context.CreateNew<GameConfiguration>();
            configuration.MaximumInventoryMoney = 1_000_000;
            var characterClass = context.CreateNew<CharacterClass>();
            configuration.CharacterClasses.Add(characterClass);
            var apple = context.CreateNew<ItemDefinition>();
            apple.Width = 1;
            apple.Height = 1;
            configuration.Items.Add(apple);
            var account = context.CreateNew<Account>();
            account.LoginName = "mover";
            // The password is stored as a BCrypt hash, and the logins below pass the plain
            // "secret".
            account.PasswordHash = BCrypt.Net.BCrypt.HashPassword("secret");
            var character = context.CreateNew<Character>();
            character.Name = "Mover";
            character.CharacterClass = characterClass;
            character.Inventory = context.CreateNew<ItemStorage>();
            // Starting money is 1000; the money steps below go from here.
            character.Inventory.Money = 1000;
            account.Characters.Add(character);
            await context.SaveChangesAsync();
        }

        // No stored plug-in configurations are passed to this plug-in manager.
        using var gameContext = new GameContext(configuration, this._provider, new PlugInManager(null, NullLoggerFactory.Instance, null), NullLoggerFactory.Instance);
        var player = new Player(gameContext);
        player.Account = await player.PersistenceContext.GetAccountByLoginNameAsync("mover", "secret");
        await player.SetSelectedCharacterAsync(player.Account.Characters.Single());

        Assert.True(player.TryAddMoney(500));
        Assert.True(player.TryRemoveMoney(300));
        // 1000 + 500 - 300 leaves 1200, so removing 5000 is refused and the money stays at 1200.
        Assert.False(player.TryRemoveMoney(5000));
        // The items are created in the player's own context so that SaveProgressAsync stores them.
        var kept = player.PersistenceContext.CreateNew<Item>();
        kept.Definition = configuration.Items.Single();
        var dropped = player.PersistenceContext.CreateNew<Item>();
        dropped.Definition = kept.Definition;
        var inventory = player.Inventory!;
        Assert.True(await inventory.AddItemAsync(kept));
        Assert.True(await inventory.AddItemAsync(dropped));
        // The last free slot is the target that kept is moved to and where it must be found after
        // reloading.
        var target = inventory.FreeSlots.Last();
        Assert.True(await inventory.AddItemAsync(target, kept));
        // Removing dropped leaves kept as the only item to be saved.
        await inventory.RemoveItemAsync(dropped);
        Assert.True(await player.SaveProgressAsync());

        // A new context reads from the database, not from objects the first contexts still hold.
        using var readBack = this._provider.CreateNewPlayerContext(configuration);
        var loaded = (await readBack.GetAccountByLoginNameAsync("mover", "secret")).Characters.Single().Inventory!;
        Assert.Equal(1200, loaded.Money);
        Assert.Equal(target, Assert.Single(loaded.Items).ItemSlot);
    }

    private sealed class FixedConnectionString(string connectionString) : IDatabaseConnectionStringProvider
    {
        /// <summary>
        /// Returns the same connection string for every context type.
        /// </summary>
        public string GetConnectionString(Type contextType) => connectionString;
    }
}
