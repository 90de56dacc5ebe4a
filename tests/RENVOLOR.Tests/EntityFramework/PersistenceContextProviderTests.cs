/*
 * Runs the Entity Framework persistence against a real PostgreSQL server whose connection string
 * comes from RENVOLOR_TEST_DB. Every test instance builds a connection string with a random
 * database name, and before each test the schema is created by applying all pending updates. After
 * each test that database is dropped again. Several tests change the schema by hand and remove
 * rows from the migration history, to see that the pending migrations still bring it to the model.
 * The others save entities, read them back through the player and configuration contexts, and
 * convert them to the basic model.
 */
namespace RENVOLOR.Tests.EntityFramework;

using Microsoft.EntityFrameworkCore;
using Npgsql;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The persistence on a real PostgreSQL (RENVOLOR_TEST_DB); each test gets a new database of its own.
/// </summary>
[Collection(nameof(Server.ServerStartTests))]
public sealed class PersistenceContextProviderTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own database name.
    /// </summary>
    private readonly string _connectionString = CreateConnectionString();

    /// <summary>
    /// Set in InitializeAsync; it stays null when the variable is missing, and in that case the
    /// tests themselves are skipped by DatabaseFact.
    /// </summary>
    private PersistenceContextProvider _provider = null!;

    /// <inheritdoc />
    public async Task InitializeAsync()
    {
        // Without a test server nothing is created, and DisposeAsync then drops nothing either.
        if (Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName) is null)
        {
            return;
        }

        this._provider = new PersistenceContextProvider(new FixedConnectionString(this._connectionString));
        // Creates the empty database with the full schema, so each test starts at the latest
        // migration.
        await this._provider.ApplyAllPendingUpdatesAsync();
    }

    /// <inheritdoc />
    public async Task DisposeAsync()
    {
        // Drops the database only when the provider was set up.
        if (this._provider is not null)
        {
            await using var context = new EntityDataContext();
            await context.Database.EnsureDeletedAsync();
        }
    }

    [DatabaseFact]
    public async Task EmptyDatabaseGetsTheSchema()
    {
        Assert.True(await this._provider.DatabaseExistsAsync());
        Assert.True(await this._provider.IsDatabaseUpToDateAsync());

        // A second run on the now existing database only applies what is pending, which is nothing.
        await this._provider.ApplyAllPendingUpdatesAsync();
        Assert.True(await this._provider.IsDatabaseUpToDateAsync());
    }

    [DatabaseFact]
    public async Task ExistingDatabaseGetsTheMigrationItLacks()
    {
        await using (var context = new EntityDataContext())
        {
            // Takes the database back to the state before the IsBot migration: the column is
            // dropped and the history row is removed, so that migration counts as pending again.
            await context.Database.ExecuteSqlRawAsync("ALTER TABLE data.\"Account\" DROP COLUMN \"IsBot\"");
            await context.Database.ExecuteSqlAsync($"DELETE FROM \"__EFMigrationsHistory\" WHERE \"MigrationId\" = {"20260627120000_AddAccountIsBot"}");
        }

        Assert.False(await this._provider.IsDatabaseUpToDateAsync());
        await this._provider.ApplyAllPendingUpdatesAsync();
        Assert.True(await this._provider.IsDatabaseUpToDateAsync());

        // Saving an account with IsBot set proves that the column was created again.
        using var context2 = this._provider.CreateNewContext();
        var account = context2.CreateNew<Account>();
        account.LoginName = "bot";
        account.PasswordHash = "-";
        account.IsBot = true;
        Assert.True(await context2.SaveChangesAsync());
    }

    [DatabaseFact]
    public async Task AccountWithCharacterIsSavedAndLoaded()
    {
        GameConfiguration configuration;
        using (var context = this._provider.CreateNewContext())
        {
            configuration = context.CreateNew<GameConfiguration>();
            var characterClass = context.CreateNew<CharacterClass>();
            characterClass.Name = "Dark Knight";
            configuration.CharacterClasses.Add(characterClass);
            var account = context.CreateNew<Account>();
            account.LoginName = "tester";
            // The password is stored as a BCrypt hash, so the lookup below with the password
            // checks it against that hash.
            account.PasswordHash = BCrypt.Net.BCrypt.HashPassword("secret");
            var character = context.CreateNew<Character>();
            character.Name = "Hero";
            character.CharacterClass = characterClass;
            character.Inventory = context.CreateNew<ItemStorage>();
            character.Inventory.Money = 1234;
            account.Characters.Add(character);
            await context.SaveChangesAsync();
        }

        // The player context is bound to the configuration saved above; a wrong password gives
        // null, and the right one loads the account with its character.
        using var playerContext = this._provider.CreateNewPlayerContext(configuration);
        Assert.Null(await playerContext.GetAccountByLoginNameAsync("tester", "wrong"));
        var loaded = await playerContext.GetAccountByLoginNameAsync("tester", "secret");
        var loadedCharacter = Assert.Single(loaded.Characters);
        Assert.Equal("Hero", loadedCharacter.Name);
        Assert.Equal(1234, loadedCharacter.Inventory?.Money);
        // The loaded character's class must be the very instance from the passed configuration,
        // not a second copy of it.
        Assert.Same(configuration.CharacterClasses.Single(), loadedCharacter.CharacterClass);
    }

    [DatabaseFact]
    public async Task DeletedAccountTakesItsCharactersAlong()
    {
        GameConfiguration configuration;
        using (var context = this._provider.CreateNewContext())
        {
            configuration = context.CreateNew<GameConfiguration>();
            var account = context.CreateNew<Account>();
            account.LoginName = "purged";
            account.PasswordHash = "-";
            var character = context.CreateNew<Character>();
            character.Name = "Gone";
            account.Characters.Add(character);
            await context.SaveChangesAsync();
        }

        using (var playerContext = this._provider.CreateNewPlayerContext(configuration))
        {
            // Only the account is deleted; the count of rows in the Character table afterwards
            // must be 0, so its character went along with it.
            Assert.True(await playerContext.DeleteAsync(await playerContext.GetAccountByLoginNameAsync("purged")));
            Assert.True(await playerContext.SaveChangesAsync());
        }

        await using var check = new EntityDataContext();
        Assert.Equal(0, await check.Database.SqlQueryRaw<int>("SELECT count(*)::int AS \"Value\" FROM data.\"Character\"").SingleAsync());
    }

    [DatabaseFact]
    public async Task GameConfigurationIsReadBack()
    {
        using (var context = this._provider.CreateNewContext())
        {
            var configuration = context.CreateNew<GameConfiguration>();
            configuration.MaximumLevel = 400;
            var map = context.CreateNew<GameMapDefinition>();
            map.Name = "Lorencia";
            configuration.Maps.Add(map);
            var effect = context.CreateNew<MagicEffectDefinition>();
            effect.Duration = context.CreateNew<RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue>();
            // The duration's constant value is a multiplicating element of 5; its text form "5
            // (Multiplicate)" is what is compared after loading.
            effect.Duration.ConstantValue = new RENVOLOR.AttributeSystem.SimpleElement(5, RENVOLOR.AttributeSystem.AggregateType.Multiplicate);
            configuration.MagicEffects.Add(effect);
            await context.SaveChangesAsync();
        }

        // The configuration context reads game configurations with GameConfigurationLoader.LoadAsync.
        using var configurationContext = this._provider.CreateNewConfigurationContext();
        // The database holds only this one configuration, so it is also the one returned as the
        // default configuration id.
        var loaded = Assert.Single(await configurationContext.GetAsync<GameConfiguration>());
        Assert.Equal(400, loaded.MaximumLevel);
        Assert.Equal("Lorencia", Assert.Single(loaded.Maps).Name.ToString());
        Assert.Equal("5 (Multiplicate)", Assert.Single(loaded.MagicEffects).Duration?.ConstantValue?.ToString());
        Assert.Equal(((IIdentifiable)loaded).Id, await configurationContext.GetDefaultGameConfigurationIdAsync(default));
    }

    [DatabaseFact]
    public void EntityIsConvertedToItsBasicModelForDownload()
    {
        // Nothing is saved here; the conversion works on the new entities in memory and keeps
        // their id.
        using var context = this._provider.CreateNewContext();
        var data = context.CreateNew<CastleSiegeData>();
        data.TaxChaos = 3;
        var guild = context.CreateNew<CastleSiegeGuild>();
        data.Guilds.Add(guild);

        var converted = ((IConvertibleTo<RENVOLOR.Persistence.BasicModel.CastleSiegeData>)data).Convert();
        Assert.Equal(3, converted.TaxChaos);
        Assert.Equal(((IIdentifiable)data).Id, converted.Id);
        // The guild in the list is converted as well, into the basic model guild type.
        Assert.IsType<RENVOLOR.Persistence.BasicModel.CastleSiegeGuild>(Assert.Single(converted.Guilds));
    }

    [DatabaseFact]
    public async Task MigrationsNewToADatabaseRunOnItsSchemaWhetherTheColumnIsThereOrNot()
    {
        await using (var context = new EntityDataContext())
        {
            // The time zone column stays, the helper column goes: both migrations are pending.
            await context.Database.ExecuteSqlRawAsync("ALTER TABLE data.\"Character\" DROP COLUMN \"MuHelperConfiguration\"");
            // The time zone column is still there while its migration row is gone, and the helper
            // column is gone together with its row, so both migrations run against the present
            // schema, one where the column exists and one where it does not.
            await context.Database.ExecuteSqlAsync($"DELETE FROM \"__EFMigrationsHistory\" WHERE \"MigrationId\" IN ({"20261213160001_AddSystemConfigurationTimeZoneId"}, {"20261213160005_MuHelper"})");
        }

        await this._provider.ApplyAllPendingUpdatesAsync();
        Assert.True(await this._provider.IsDatabaseUpToDateAsync());

        using var context2 = this._provider.CreateNewContext();
        var account = context2.CreateNew<Account>();
        account.LoginName = "helper";
        account.PasswordHash = "-";
        var character = context2.CreateNew<Character>();
        character.Name = "helper";
        // Saving a byte array in MuHelperConfiguration proves that the helper column is back.
        character.MuHelperConfiguration = [1, 2];
        account.Characters.Add(character);
        Assert.True(await context2.SaveChangesAsync());
    }

    [DatabaseFact]
    public async Task OldShapeOfItemDefinitionsAndSetGroupsIsBroughtToTheModel()
    {
        await using var context = new EntityDataContext();
        // Brings back an older shape of the schema: a ConsumeHandler column on item definitions
        // and a unique index on the set group options, with the history rows of the two migrations
        // that changed these removed.
        await context.Database.ExecuteSqlRawAsync("ALTER TABLE config.\"ItemDefinition\" ADD COLUMN \"ConsumeHandler\" text");
        await context.Database.ExecuteSqlRawAsync("DROP INDEX config.\"IX_ItemSetGroup_OptionsId\"; CREATE UNIQUE INDEX \"IX_ItemSetGroup_OptionsId\" ON config.\"ItemSetGroup\" (\"OptionsId\")");
        await context.Database.ExecuteSqlAsync($"DELETE FROM \"__EFMigrationsHistory\" WHERE \"MigrationId\" IN ({"20221128203249_RemoveConsumeHandler"}, {"20240714154210_FixSetOptions"})");

        await this._provider.ApplyAllPendingUpdatesAsync();

        Assert.True(await this._provider.IsDatabaseUpToDateAsync());
        // True if the old column still exists or if the index is still unique; false means both
        // migrations have undone the old shape.
        var state = await context.Database.SqlQueryRaw<bool>(
            "SELECT EXISTS (SELECT 1 FROM information_schema.columns WHERE table_name = 'ItemDefinition' AND column_name = 'ConsumeHandler') OR (SELECT indisunique FROM pg_index WHERE indexrelid = 'config.\"IX_ItemSetGroup_OptionsId\"'::regclass) AS \"Value\"").SingleAsync();
        Assert.False(state);
    }

    private static string CreateConnectionString()
    {
        // Starts from the variable's connection string, or from an empty one when the variable is
        // not set, and replaces only the database name with a random 32-digit hex GUID.
        var builder = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName) ?? string.Empty)
        {
            Database = "renvolor_test_" + Guid.NewGuid().ToString("N"),
        };
        return builder.ConnectionString;
    }

    /// <summary>
    /// Gives the same connection string to every context type, so all contexts of the provider use
    /// this test's database.
    /// </summary>
    private sealed class FixedConnectionString(string connectionString) : IDatabaseConnectionStringProvider
    {
        public string GetConnectionString(Type contextType) => connectionString;
    }
}

/// <summary>
/// A test which needs the PostgreSQL of RENVOLOR_TEST_DB; it is skipped when that is not set.
/// </summary>
public sealed class DatabaseFactAttribute : FactAttribute
{
    /// <summary>The environment variable with the connection string of the test server.</summary>
    public const string VariableName = "RENVOLOR_TEST_DB";

    /// <summary>
    /// Initializes a new instance of the <see cref="DatabaseFactAttribute"/> class.
    /// </summary>
    public DatabaseFactAttribute()
    {
        // Sets Skip when the variable is not set, so these tests are reported as skipped rather
        // than failed.
        if (Environment.GetEnvironmentVariable(VariableName) is null)
        {
            this.Skip = $"{VariableName} is not set.";
        }
    }
}
