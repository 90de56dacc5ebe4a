/*
 * Runs player actions against a real PostgreSQL database and checks what a fresh player context
 * reads back. InitializeAsync builds a uniquely named database from the connection string in the
 * test variable and applies all pending updates; without the variable it does nothing and leaves
 * the provider null. Each test saves its configuration, account and character in one context, then
 * logs the player in through the player's own persistence context. It then acts, saves progress
 * and reads the account back through a new context.
 */
namespace RENVOLOR.Tests.GameLogic;

using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.NPC;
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
    /// Stays null when the database variable is missing, which DisposeAsync checks for.
    /// </summary>
    private PersistenceContextProvider _provider = null!;

    public async Task InitializeAsync()
    {
        if (Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName) is not { } connection)
        {
            return;
        }

        // The database name gets the 32 hex digits of a new GUID, so each test instance works on
        // its own database.
        var connectionString = new NpgsqlConnectionStringBuilder(connection) { Database = "renvolor_test_" + Guid.NewGuid().ToString("N") }.ConnectionString;
        this._provider = new PersistenceContextProvider(new FixedConnectionString(connectionString));
        await this._provider.ApplyAllPendingUpdatesAsync();
    }

    public async Task DisposeAsync()
    {
        // Dropping the database runs only if InitializeAsync set a provider up.
        if (this._provider is not null)
        {
            await using var context = new EntityDataContext();
            await context.Database.EnsureDeletedAsync();
        }
    }

    [DatabaseFact]
    public async Task MoneyAndItemMovesAreSavedAndReadBack()
    {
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
            // The password is stored as a BCrypt hash; the login below passes the plain "secret".
            account.PasswordHash = BCrypt.Net.BCrypt.HashPassword("secret");
            var character = context.CreateNew<Character>();
            character.Name = "Mover";
            character.CharacterClass = characterClass;
            character.Inventory = context.CreateNew<ItemStorage>();
            character.Inventory.Money = 1000;
            account.Characters.Add(character);
            await context.SaveChangesAsync();
        }

        using var gameContext = new GameContext(configuration, this._provider, new PlugInManager(null, NullLoggerFactory.Instance, null), NullLoggerFactory.Instance);
        var player = new Player(gameContext);
        player.Account = await player.PersistenceContext.GetAccountByLoginNameAsync("mover", "secret");
        await player.SetSelectedCharacterAsync(player.Account.Characters.Single());

        // Money goes 1,000 + 500 − 300 = 1,200. Removing 5,000, more than the balance, is refused
        // and leaves 1,200, the value expected after reading back.
        Assert.True(player.TryAddMoney(500));
        Assert.True(player.TryRemoveMoney(300));
        Assert.False(player.TryRemoveMoney(5000));
        var kept = player.PersistenceContext.CreateNew<Item>();
        kept.Definition = configuration.Items.Single();
        var dropped = player.PersistenceContext.CreateNew<Item>();
        dropped.Definition = kept.Definition;
        var inventory = player.Inventory!;
        Assert.True(await inventory.AddItemAsync(kept));
        Assert.True(await inventory.AddItemAsync(dropped));
        // Taken while both items are in the inventory. kept is then placed on this slot and
        // dropped is removed, so the read-back must hold one item on exactly this slot.
        var target = inventory.FreeSlots.Last();
        Assert.True(await inventory.AddItemAsync(target, kept));
        await inventory.RemoveItemAsync(dropped);
        // Progress is saved through the player's context; the read-back uses a separate player
        // context, so the values come from the database.
        Assert.True(await player.SaveProgressAsync());

        using var readBack = this._provider.CreateNewPlayerContext(configuration);
        var loaded = (await readBack.GetAccountByLoginNameAsync("mover", "secret")).Characters.Single().Inventory!;
        Assert.Equal(1200, loaded.Money);
        Assert.Equal(target, Assert.Single(loaded.Items).ItemSlot);
    }

    [DatabaseFact]
    public async Task OpeningTheVaultAtItsNpcGivesANewAccountItsVaultKeptWithTheAccount()
    {
        GameConfiguration configuration;
        using (var context = this._provider.CreateNewContext())
        {
            configuration = context.CreateNew<GameConfiguration>();
            // The map definition keeps its default number 0, which GetMapAsync(0) below looks up.
            configuration.Maps.Add(context.CreateNew<GameMapDefinition>());
            var account = context.CreateNew<Account>();
            account.LoginName = "keeper";
            account.PasswordHash = BCrypt.Net.BCrypt.HashPassword("secret");
            var character = context.CreateNew<Character>();
            character.Name = "Keeper";
            character.CharacterClass = context.CreateNew<CharacterClass>();
            character.Inventory = context.CreateNew<ItemStorage>();
            configuration.CharacterClasses.Add(character.CharacterClass);
            account.Characters.Add(character);
            await context.SaveChangesAsync();
        }

        using var gameContext = new GameContext(configuration, this._provider, new PlugInManager(null, NullLoggerFactory.Instance, null), NullLoggerFactory.Instance);
        var player = new Player(gameContext);
        player.Account = await player.PersistenceContext.GetAccountByLoginNameAsync("keeper", "secret");
        await player.SetSelectedCharacterAsync(player.Account.Characters.Single());
        // The player stands on 10,10, and the vault NPC is put on 11,11 beside him before the
        // talk.
        await player.WarpToAsync(new RENVOLOR.Persistence.BasicModel.ExitGate { Map = configuration.Maps.Single(), X1 = 10, X2 = 10, Y1 = 10, Y2 = 10 });
        var map = (await gameContext.GetMapAsync(0))!;
        var npc = new NonPlayerCharacter(new RENVOLOR.Persistence.BasicModel.MonsterSpawnArea { X1 = 11, X2 = 11, Y1 = 11, Y2 = 11 }, new RENVOLOR.Persistence.BasicModel.MonsterDefinition { NpcWindow = NpcWindow.VaultStorage }, map);
        npc.Initialize();
        await map.AddAsync(npc);

        // Talking to an NPC whose window is VaultStorage is what must create the account's vault;
        // the save right after keeps it.
        await new RENVOLOR.GameLogic.PlayerActions.TalkNpcAction().TalkToNpcAsync(player, npc);
        Assert.True(await player.SaveProgressAsync());

        using var readBack = this._provider.CreateNewPlayerContext(configuration);
        Assert.NotNull((await readBack.GetAccountByLoginNameAsync("keeper", "secret"))!.Vault);
    }

    private sealed class FixedConnectionString(string connectionString) : IDatabaseConnectionStringProvider
    {
        /// <summary>
        /// Hands every context type the same connection string, the one for the test database.
        /// </summary>
        public string GetConnectionString(Type contextType) => connectionString;
    }
}
