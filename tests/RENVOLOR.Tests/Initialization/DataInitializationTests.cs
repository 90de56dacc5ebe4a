/*
 * Checks the Season Six data initialization and the configuration update plug-ins against a
 * List<object> instead of a database. CreatePlugInManager registers an InMemoryContextProvider
 * over a fresh list and discovers the plug-ins. Context creates the persistent types found through
 * every IPersistentTypeRegistry, but adds them to the list only on SaveChangesAsync. Many update
 * tests apply the same update twice to show that a second run changes nothing. TestUpdate is an
 * update without effect, used only to test dependency ordering.
 */
namespace RENVOLOR.Tests.Initialization;

using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Initialization.Updates;
using RENVOLOR.PlugIns;
using SeasonSix = RENVOLOR.Persistence.Initialization.VersionSeasonSix.DataInitialization;

public class DataInitializationTests
{
    [Fact]
    public async Task InitialDataOfAnEmptyDatabaseGivesAConfigurationTheGameCanLoad()
    {
        var (store, plugInManager) = CreatePlugInManager();

        // The initialization is picked by its key. The first argument is 2, and below exactly 2
        // game server definitions are expected.
        var initialization = plugInManager.GetStrategy<string, IDataInitializationPlugIn>(SeasonSix.Id)!;
        await initialization.CreateInitialDataAsync(2, false);

        // The configuration source reads through a new Context over the same list, so it sees only
        // what the initialization saved.
        var configurationSource = new GameConfigurationDataSource(NullLogger<GameConfigurationDataSource>.Instance, new InMemoryContextProvider(store));
        var gameConfiguration = await configurationSource.GetOwnerAsync();
        // Every map the configuration holds must also come back from GetAll.
        Assert.Equal(gameConfiguration.Maps.Count, configurationSource.GetAll<GameMapDefinition>().Count());
        // Exactly one update state is recorded, and it carries the Season Six key.
        Assert.Equal(SeasonSix.Id, store.OfType<ConfigurationUpdateState>().Single().InitializationKey);
        Assert.Equal(2, store.OfType<GameServerDefinition>().Count(s => s.GameConfiguration == gameConfiguration && s.ServerConfiguration!.Maps.Count == gameConfiguration.Maps.Count));
        Assert.Equal("Lorencia", gameConfiguration.Maps.First(m => m.Number == 0).Name.ValueInNeutralLanguage);
        Assert.Equal(18, gameConfiguration.CharacterClasses.Count);
        Assert.Contains(gameConfiguration.ItemStatProfiles, profile => profile.Name == RENVOLOR.DataModel.Configuration.Items.ItemStatProfile.DefaultName);
        Assert.Contains(gameConfiguration.ItemOptionTypes, type => type == RENVOLOR.DataModel.Configuration.Items.ItemOptionTypes.Excellent);

        // For each class, the spawn gate's first corner must be walkable on the home map. Its
        // second corner must lie in the safe zone.
        foreach (var characterClass in gameConfiguration.CharacterClasses)
        {
            var home = new GameMap(characterClass.HomeMap!);
            var gate = characterClass.HomeMap!.ExitGates.Single(g => g.IsSpawnGate);
            Assert.True(home.Terrain.WalkMap[gate.X1, gate.Y1] && home.Terrain.SafezoneMap[gate.X2, gate.Y2]);
        }
    }

    [Fact]
    public async Task NewDatabaseLeavesOnlyTheOptionalUpdatesAvailable()
    {
        var (store, plugInManager) = CreatePlugInManager();
        await plugInManager.GetStrategy<string, IDataInitializationPlugIn>(SeasonSix.Id)!.CreateInitialDataAsync(1, false);
        // The update service reads the same list the initialization filled.
        var service = new DataUpdateService(new InMemoryContextProvider(store), plugInManager, NullLogger<DataUpdateService>.Instance);

        var available = await service.DetermineAvailableUpdatesAsync();

        Assert.NotEmpty(store.OfType<ConfigurationUpdate>());
        // The initialization already wrote ConfigurationUpdate records, and every update still
        // offered must be optional.
        Assert.All(available, update => Assert.False(update.IsMandatory));
    }

    [Fact]
    public async Task ArenaHeraldUpdateSpawnsTheHeraldOnceInElvenland()
    {
        var (store, plugInManager) = CreatePlugInManager();
        await plugInManager.GetStrategy<string, IDataInitializationPlugIn>(SeasonSix.Id)!.CreateInitialDataAsync(1, false);
        var gameConfiguration = store.OfType<GameConfiguration>().Single();
        var update = plugInManager.GetActivePlugInsOf<IConfigurationUpdatePlugIn>().OfType<AddArenaHeraldUpdatePlugIn>().Single();

        // SaveChangesAsync is never called, so objects this context creates stay out of the list.
        // The configuration's own collections are still changed in place.
        using var context = new Context(store);
        await update.ApplyUpdateAsync(context, gameConfiguration);
        // The second run must not add a second herald.
        await update.ApplyUpdateAsync(context, gameConfiguration);

        // Exactly one spawn of monster 900 is on map 51, and it sits at 48,222.
        var spawn = Assert.Single(gameConfiguration.Maps.Single(m => m.Number == 51).MonsterSpawns, s => s.MonsterDefinition?.Number == 900);
        Assert.Equal((48, 222), (spawn.X1, spawn.Y1));
    }

    [Fact]
    public async Task StardustUpdateAddsTheItemOnce()
    {
        var (store, plugInManager) = CreatePlugInManager();
        await plugInManager.GetStrategy<string, IDataInitializationPlugIn>(SeasonSix.Id)!.CreateInitialDataAsync(1, false);
        var gameConfiguration = store.OfType<GameConfiguration>().Single();
        var update = plugInManager.GetActivePlugInsOf<IConfigurationUpdatePlugIn>().OfType<AddStardustItemUpdatePlugIn>().Single();

        using var context = new Context(store);
        await update.ApplyUpdateAsync(context, gameConfiguration);
        await update.ApplyUpdateAsync(context, gameConfiguration);

        // After two runs there is still only one item in group 14 with number 153.
        var stardust = Assert.Single(gameConfiguration.Items, i => i.Group == 14 && i.Number == 153);
        Assert.Equal("Stardust", stardust.Name.ValueInNeutralLanguage);
    }

    [Fact]
    public async Task DuplicateSpawnsUpdateRemovesThe254DungeonDuplicatesAndKeepsTheOtherSpawns()
    {
        using var context = new Context([]);
        var gameConfiguration = context.CreateNew<GameConfiguration>();
        var dungeon = context.CreateNew<GameMapDefinition>();
        dungeon.Number = 1;
        gameConfiguration.Maps.Add(dungeon);
        // Numbers 360 to 616 inclusive give 257 spawns on map 1. The update must keep only 360,
        // 615 and 616, so it removes 254.
        for (short number = 360; number <= 616; number++)
        {
            var spawn = context.CreateNew<MonsterSpawnArea>();
            // SetGuid gives each spawn the same id that CreateGuid computes for map 1 and that
            // number, so the ids can be compared below.
            RENVOLOR.Persistence.Initialization.GuidHelper.SetGuid(spawn, 1, number);
            dungeon.MonsterSpawns.Add(spawn);
        }

        await new FieldMonsterSpawnsUpdatePlugIn075().ApplyUpdateAsync(context, gameConfiguration);

        var kept = new short[] { 360, 615, 616 }.Select(number => RENVOLOR.Persistence.Initialization.GuidHelper.CreateGuid<MonsterSpawnArea>(1, number));
        Assert.Equal(kept, dungeon.MonsterSpawns.Select(s => s.GetId()));
    }

    [Fact]
    public async Task JewelOfLifeUpdateContinuesTheOptionLevelsUpToSeven()
    {
        using var context = new Context([]);
        var gameConfiguration = context.CreateNew<GameConfiguration>();
        var option = context.CreateNew<IncreasableItemOption>();
        option.OptionType = ItemOptionTypes.Option;
        option.LevelType = LevelType.ItemLevel;
        // Seeds option levels 1 to 4 with DefenseBase boosts of 4 × level: 4, 8, 12 and 16.
        for (var level = 1; level <= 4; level++)
        {
            var ofLevel = context.CreateNew<ItemOptionOfLevel>();
            ofLevel.Level = level;
            ofLevel.PowerUpDefinition = context.CreateNew<PowerUpDefinition>();
            ofLevel.PowerUpDefinition.TargetAttribute = Stats.DefenseBase;
            ofLevel.PowerUpDefinition.Boost = context.CreateNew<PowerUpDefinitionValue>();
            ofLevel.PowerUpDefinition.Boost.ConstantValue!.Value = 4 * level;
            option.LevelDependentOptions.Add(ofLevel);
        }

        var definition = context.CreateNew<ItemOptionDefinition>();
        definition.PossibleOptions.Add(option);
        gameConfiguration.ItemOptions.Add(definition);

        var update = new JewelOfLifeOption28UpdatePlugIn();
        await update.ApplyUpdateAsync(context, gameConfiguration);
        // A second run must not add levels a second time.
        await update.ApplyUpdateAsync(context, gameConfiguration);

        // The levels continue in steps of 4: 20, 24 and 28 for levels 5 to 7, with no duplicates.
        Assert.Equal([4f, 8, 12, 16, 20, 24, 28], option.LevelDependentOptions.OrderBy(l => l.Level).Select(l => l.PowerUpDefinition!.Boost!.ConstantValue!.Value));
    }

    [Fact]
    public async Task AuditFixRaisesTheGuardianBootsShieldButNeverLowersIt()
    {
        using var context = new Context([]);
        var gameConfiguration = context.CreateNew<GameConfiguration>();
        var definition = context.CreateNew<ItemOptionDefinition>();
        // Two guardian options numbered 11 add 500 and 900 maximum shield. Their constant values
        // are kept so they can be read after the update.
        var shields = new[] { 500f, 900f }.Select(value =>
        {
            var option = context.CreateNew<IncreasableItemOption>();
            option.OptionType = ItemOptionTypes.GuardianOption;
            option.Number = 11;
            option.PowerUpDefinition = context.CreateNew<PowerUpDefinition>();
            option.PowerUpDefinition.TargetAttribute = Stats.MaximumShield;
            option.PowerUpDefinition.Boost = context.CreateNew<PowerUpDefinitionValue>();
            option.PowerUpDefinition.Boost.ConstantValue!.Value = value;
            definition.PossibleOptions.Add(option);
            return option.PowerUpDefinition.Boost.ConstantValue;
        }).ToList();
        gameConfiguration.ItemOptions.Add(definition);

        await new AuditDataFixesUpdatePlugInSeason6().ApplyUpdateAsync(context, gameConfiguration);

        // 500 is raised to 700, while 900 is already higher and stays as it is.
        Assert.Equal([700f, 900f], shields.Select(s => s.Value));
    }

    [Fact]
    public async Task SystemConfigurationUpdateAddsItOnlyWhereItIsMissing()
    {
        var (store, plugInManager) = CreatePlugInManager();
        await plugInManager.GetStrategy<string, IDataInitializationPlugIn>(SeasonSix.Id)!.CreateInitialDataAsync(1, false);
        // Removing the system configuration gives the update something to add.
        store.RemoveAll(o => o is SystemConfiguration);
        var update = plugInManager.GetActivePlugInsOf<IConfigurationUpdatePlugIn>().OfType<SystemConfigurationAddedPlugInSeason6>().Single();

        // Each run uses a new context and saves it. So the second run finds the object the first
        // run added to the list.
        for (var run = 0; run < 2; run++)
        {
            using var context = new Context(store);
            await update.ApplyUpdateAsync(context, store.OfType<GameConfiguration>().Single());
            await context.SaveChangesAsync();
        }

        // After both runs exactly one system configuration exists, and its AutoStart is set.
        Assert.True(Assert.Single(store.OfType<SystemConfiguration>()).AutoStart);
    }

    [Fact]
    public void EveryPlugInOfTheInitializationIsRegistered()
    {
        var (_, plugInManager) = CreatePlugInManager();

        // Every concrete class in the initialization assembly that carries PlugInAttribute
        // directly must be one of the manager's known plug-in types.
        var plugIns = typeof(SeasonSix).Assembly.GetTypes().Where(t => t is { IsClass: true, IsAbstract: false } && t.IsDefined(typeof(PlugInAttribute), false));

        Assert.Empty(plugIns.Except(plugInManager.KnownPlugInTypes));
    }

    [Fact]
    public void UpdatesAreOrderedAfterTheirDependenciesAndLeftOutWithoutThem()
    {
        // first has no dependencies, and second depends on first's key.
        var first = new TestUpdate(Guid.NewGuid(), []);
        var second = new TestUpdate(Guid.NewGuid(), [first.Key]);
        // orphan needs a key no update has. installedTooOld needs version 2 of first, but
        // TestUpdate.Version is 1.
        var orphan = new TestUpdate(Guid.NewGuid(), [(Guid.NewGuid(), 1)]);
        var installedTooOld = new TestUpdate(Guid.NewGuid(), [(first.Key, 2)]);

        // The input order is shuffled, and the empty dictionary means nothing is installed yet.
        var ordered = DataUpdateService.OrderByDependencies([second, orphan, installedTooOld, first], new Dictionary<Guid, int>());

        // first comes before second, and orphan and installedTooOld are left out.
        Assert.Equal([first, second], ordered);
    }

    [Fact]
    public void CircularDependencyIsRefused()
    {
        var keyA = Guid.NewGuid();
        var keyB = Guid.NewGuid();

        // ToList enumerates the result, so an exception thrown only while enumerating is caught as
        // well.
        Assert.Throws<CircularUpdateDependencyException>(() =>
            DataUpdateService.OrderByDependencies([new TestUpdate(keyA, [keyB]), new TestUpdate(keyB, [keyA])], new Dictionary<Guid, int>()).ToList());
    }

    [Fact]
    public async Task NpcTalkUpdateActivatesTheTalkPlugInOfAnNpcTheConfigurationHoldsAndReferencesIt()
    {
        using var context = new Context([]);
        var gameConfiguration = context.CreateNew<GameConfiguration>();
        var gatekeeper = context.CreateNew<MonsterDefinition>();
        gatekeeper.Number = 408;
        gameConfiguration.Monsters.Add(gatekeeper);

        // Monster 408 is the only monster the configuration holds.
        await new ConfigureNpcTalkPlugInsPlugIn075().ApplyUpdateAsync(context, gameConfiguration);

        var configuration = Assert.Single(gameConfiguration.PlugInConfigurations);
        Assert.Equal(typeof(RENVOLOR.GameLogic.Resets.GatekeeperNpcPlugin).GUID, configuration.TypeId);
        Assert.True(configuration.IsActive);
        // The custom configuration JSON points to the gatekeeper by its Id through "$ref".
        Assert.Contains($"\"$ref\":\"{((RENVOLOR.Persistence.IIdentifiable)gatekeeper).Id}\"", configuration.CustomConfiguration);
    }

    [Fact]
    public async Task ShopListsUpdateAddsTheTicketsPlusSixOnceToTheShopOfNpc255()
    {
        using var context = new Context([]);
        var gameConfiguration = context.CreateNew<GameConfiguration>();
        var shop = context.CreateNew<MonsterDefinition>();
        shop.Number = 255;
        shop.MerchantStore = context.CreateNew<RENVOLOR.DataModel.Entities.ItemStorage>();
        gameConfiguration.Monsters.Add(shop);
        // Seeds items 49 and 50 of group 13 at level 5, placed in slots 49 and 50.
        foreach (short number in new short[] { 49, 50 })
        {
            var definition = context.CreateNew<ItemDefinition>();
            (definition.Group, definition.Number) = (13, number);
            gameConfiguration.Items.Add(definition);
            var item = context.CreateNew<RENVOLOR.DataModel.Entities.Item>();
            (item.Definition, item.Level, item.ItemSlot) = (definition, 5, (byte)number);
            shop.MerchantStore.Items.Add(item);
        }

        await new Season6ShopListsUpdatePlugIn().ApplyUpdateAsync(context, gameConfiguration);
        await new Season6ShopListsUpdatePlugIn().ApplyUpdateAsync(context, gameConfiguration);

        // After two runs there are exactly two level-6 items: number 50 in slot 58 and number 49
        // in slot 63.
        Assert.Equal([(58, (short)50), (63, (short)49)], shop.MerchantStore.Items.Where(i => i.Level == 6).Select(i => ((int)i.ItemSlot, i.Definition!.Number)).OrderBy(s => s.Item1));
    }

    [Fact]
    public async Task ExperienceLossUpdateReplacesOnlyTheOldDefaultTable()
    {
        // Reflection reads the private static CreateOldDefaults, so the seeded table is exactly
        // the one the update treats as old.
        static RENVOLOR.GameLogic.PlugIns.PlayerLosesExperienceAfterDeathPlugInConfiguration OldDefaults() =>
            (RENVOLOR.GameLogic.PlugIns.PlayerLosesExperienceAfterDeathPlugInConfiguration)typeof(ExperienceLossRowsUpdatePlugIn)
                .GetMethod("CreateOldDefaults", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.Invoke(null, null)!;
        using var context = new Context([]);
        var gameConfiguration = context.CreateNew<GameConfiguration>();
        var shipped = context.CreateNew<PlugInConfiguration>();
        shipped.TypeId = typeof(RENVOLOR.GameLogic.PlugIns.PlayerLosesExperienceAfterDeathPlugIn).GUID;
        shipped.SetConfiguration(OldDefaults());
        gameConfiguration.PlugInConfigurations.Add(shipped);

        await new ExperienceLossRowsUpdatePlugIn().ApplyUpdateAsync(context, gameConfiguration);

        var loss = shipped.GetConfiguration<RENVOLOR.GameLogic.PlugIns.PlayerLosesExperienceAfterDeathPlugInConfiguration>()!;
        // The replaced table gives a loss of 20 for level 300, with false and the second
        // player-killer stage.
        Assert.Equal(20, loss.GetLoss(300, false, RENVOLOR.DataModel.Entities.HeroState.PlayerKiller2ndStage));

        // Changing a single percentage to 9 makes the table no longer the old default. The update
        // must then leave the stored text untouched.
        var changed = OldDefaults();
        changed.LossesPerLevel[0].Losses[0].ExperienceLossPercentage = 9;
        shipped.SetConfiguration(changed);
        var hostText = shipped.CustomConfiguration;
        await new ExperienceLossRowsUpdatePlugIn().ApplyUpdateAsync(context, gameConfiguration);
        Assert.Equal(hostText, shipped.CustomConfiguration);
    }

    [Fact]
    public async Task SeasonNineSystemsUpdateAddsTheSeasonNineSkillsOnlyInASeasonNineInstance()
    {
        var (store, plugInManager) = CreatePlugInManager();
        await plugInManager.GetStrategy<string, IDataInitializationPlugIn>(SeasonSix.Id)!.CreateInitialDataAsync(1, false);
        var gameConfiguration = store.OfType<GameConfiguration>().Single();
        using var context = new Context(store);

        // The instance found by discovery adds nothing here, so Skills stays empty.
        await plugInManager.GetActivePlugInsOf<IConfigurationUpdatePlugIn>().OfType<RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineSystemsUpdatePlugIn>().Single().ApplyUpdateAsync(context, gameConfiguration);
        Assert.Empty(gameConfiguration.Skills);

        // Uses the non-public constructor with a Func<bool> that returns true. That instance does
        // add the Season Nine skills.
        var seasonNine = (IConfigurationUpdatePlugIn)Activator.CreateInstance(
            typeof(RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineSystemsUpdatePlugIn),
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
            null,
            [new Func<bool>(() => true)],
            null)!;
        await seasonNine.ApplyUpdateAsync(context, gameConfiguration);

        // The added skill numbers are exactly 618 to 621.
        Assert.Equal([618, 619, 620, 621], gameConfiguration.Skills.Select(s => (int)s.Number).Order());
        var restriction = gameConfiguration.Skills.Single(s => s.Number == RENVOLOR.GameLogic.PlayerActions.Skills.SpellOfRestrictionSkillPlugIn.SkillNumber);
        // The restriction skill is open to 16 classes and has a single consume requirement with
        // minimum 30.
        Assert.Equal(16, restriction.QualifiedCharacters.Count);
        Assert.Equal(30, Assert.Single(restriction.ConsumeRequirements).MinimumValue);
    }

    [Fact]
    public async Task HelperAndVaultUpdatesReplaceOnlyTheOldDefaults()
    {
        using var context = new Context([]);
        var gameConfiguration = context.CreateNew<GameConfiguration>();
        var helper = context.CreateNew<PlugInConfiguration>();
        helper.TypeId = typeof(RENVOLOR.GameLogic.MuHelper.MuHelperFeaturePlugIn).GUID;
        // The helper is seeded with MinLevel 1 and VipMinLevel 5. The vault is seeded disabled
        // with 1 page, cost 100 and a maximum of 9.
        helper.SetConfiguration(new RENVOLOR.GameLogic.MuHelper.MuHelperConfiguration { MinLevel = 1, VipMinLevel = 5 });
        var vault = context.CreateNew<PlugInConfiguration>();
        vault.TypeId = typeof(RENVOLOR.GameLogic.PlugIns.GameplayRules.MultiVaultPlugIn).GUID;
        vault.SetConfiguration(new RENVOLOR.GameLogic.PlugIns.GameplayRules.MultiVaultConfiguration { Enabled = false, DefaultVaultCount = 1, PurchaseExtraVaultCost = 100, MaxVaultsPerAccount = 9 });
        gameConfiguration.PlugInConfigurations.Add(helper);
        gameConfiguration.PlugInConfigurations.Add(vault);

        await new MuHelperLevelUpdatePlugIn().ApplyUpdateAsync(context, gameConfiguration);
        await new VaultPagesDefaultsUpdatePlugIn().ApplyUpdateAsync(context, gameConfiguration);

        var helperConfiguration = helper.GetConfiguration<RENVOLOR.GameLogic.MuHelper.MuHelperConfiguration>()!;
        // MinLevel becomes 80 and VipMinLevel stays 5. The vault becomes enabled with 2 pages and
        // cost 200, and its maximum of 9 is kept.
        Assert.Equal((80, 5), (helperConfiguration.MinLevel, helperConfiguration.VipMinLevel));
        var vaultConfiguration = vault.GetConfiguration<RENVOLOR.GameLogic.PlugIns.GameplayRules.MultiVaultConfiguration>()!;
        Assert.Equal((true, 2, 200, 9), (vaultConfiguration.Enabled, vaultConfiguration.DefaultVaultCount, vaultConfiguration.PurchaseExtraVaultCost, vaultConfiguration.MaxVaultsPerAccount));

        // A MinLevel of 50 is not an old default, so the next run must leave it as it is.
        helperConfiguration.MinLevel = 50;
        helper.SetConfiguration(helperConfiguration);
        await new MuHelperLevelUpdatePlugIn().ApplyUpdateAsync(context, gameConfiguration);
        Assert.Equal(50, helper.GetConfiguration<RENVOLOR.GameLogic.MuHelper.MuHelperConfiguration>()!.MinLevel);
    }

    /// <summary>
    /// Each call makes a new list, so tests share no data. The service provider supplies the
    /// in-memory persistence provider and a logger factory, and discovery then registers every
    /// plug-in found.
    /// </summary>
    private static (List<object> Store, PlugInManager PlugInManager) CreatePlugInManager()
    {
        var store = new List<object>();
        var services = new ServiceCollection()
            .AddSingleton<IPersistenceContextProvider>(new InMemoryContextProvider(store))
            .AddSingleton<ILoggerFactory>(NullLoggerFactory.Instance)
            .BuildServiceProvider();
        var plugInManager = new PlugInManager(null, NullLoggerFactory.Instance, services);
        plugInManager.DiscoverAndRegisterPlugIns();
        return (store, plugInManager);
    }

    /// <summary>
    /// An update with no effect that reports itself as mandatory and as running on a new database.
    /// Only its key and dependencies matter to the ordering tests.
    /// </summary>
    private sealed class TestUpdate(Guid key, UpdateDependency[] dependsOn) : IConfigurationUpdatePlugIn
    {
        public Guid Key => key;

        public int Version => 1;

        public string Name => key.ToString();

        public string Description => string.Empty;

        public string DataInitializationKey => SeasonSix.Id;

        public bool IsMandatory => true;

        public bool RunsOnNewDatabase => true;

        public DateTime CreatedAt => default;

        public DateTime UpdatedAt => default;

        public IEnumerable<UpdateDependency> DependsOn => dependsOn;

        public ValueTask ApplyUpdateAsync(IContext context, GameConfiguration gameConfiguration) => ValueTask.CompletedTask;
    }

    /// <summary>
    /// Holds the saved objects in a list; its contexts create the persistent (basic model) types.
    /// </summary>
    private sealed class InMemoryContextProvider(List<object> store) : IPersistenceContextProvider
    {
        /// <summary>
        /// Only the plain, configuration and typed contexts are served, all over the shared list.
        /// The trade, player, friend and guild contexts and the repository provider throw
        /// NotSupportedException.
        /// </summary>
        public IRepositoryProvider RepositoryProvider => throw new NotSupportedException();

        public IContext CreateNewContext() => new Context(store);

        public IContext CreateNewContext(GameConfiguration gameConfiguration) => new Context(store);

        public IConfigurationContext CreateNewConfigurationContext() => new Context(store);

        public IContext CreateNewTradeContext() => throw new NotSupportedException();

        public IPlayerContext CreateNewPlayerContext(GameConfiguration gameConfiguration) => throw new NotSupportedException();

        public IFriendServerContext CreateNewFriendServerContext() => throw new NotSupportedException();

        public IGuildServerContext CreateNewGuildContext() => throw new NotSupportedException();

        public IContext CreateNewTypedContext(Type editType, bool useCache, GameConfiguration? gameConfiguration = null) => new Context(store);
    }

    private sealed class Context(List<object> store) : IConfigurationContext
    {
        /// <summary>
        /// Maps each data model base type to the first persistent type derived from it. The types
        /// are gathered from every IPersistentTypeRegistry in the persistence assembly, and
        /// non-public constructors are allowed.
        /// </summary>
        private static readonly Dictionary<Type, PersistentType> PersistentTypes = typeof(IPersistentTypeRegistry).Assembly.GetTypes()
            .Where(t => t.IsClass && typeof(IPersistentTypeRegistry).IsAssignableFrom(t))
            .SelectMany(t => ((IPersistentTypeRegistry)Activator.CreateInstance(t, true)!).Types)
            .GroupBy(p => p.Type.BaseType!)
            .ToDictionary(g => g.Key, g => g.First());

        /// <summary>
        /// Holds created objects until SaveChangesAsync moves them into the shared list.
        /// </summary>
        private readonly List<object> _created = [];

        public bool HasChanges => this._created.Count > 0;

        public ValueTask<bool> SaveChangesAsync(CancellationToken cancellationToken = default)
        {
            store.AddRange(this._created);
            this._created.Clear();
            return ValueTask.FromResult(true);
        }

        public T CreateNew<T>(params object[] args)
            where T : class => (T)this.CreateNew(typeof(T), args);

        public object CreateNew(Type type, params object[] args)
        {
            var item = PersistentTypes[type].CreateInstance();
            // A new identifiable object gets a fresh Guid when its Id is still empty.
            if (item is RENVOLOR.Persistence.IIdentifiable { Id: var id } identifiable && id == Guid.Empty)
            {
                identifiable.Id = Guid.NewGuid();
            }

            this._created.Add(item);
            return item;
        }

        /// <summary>
        /// Reads only the shared list, so objects created but not yet saved are not returned.
        /// </summary>
        public ValueTask<IEnumerable<T>> GetAsync<T>(CancellationToken cancellationToken = default)
            where T : class => ValueTask.FromResult<IEnumerable<T>>(store.OfType<T>().ToList());

        public ValueTask<IEnumerable> GetAsync(Type type, CancellationToken cancellationToken = default) => ValueTask.FromResult<IEnumerable>(store.Where(type.IsInstanceOfType).ToList());

        public ValueTask<Guid?> GetDefaultGameConfigurationIdAsync(CancellationToken cancellationToken) => ValueTask.FromResult<Guid?>(null);

        /// <summary>
        /// Returns the context itself, whose Dispose does nothing.
        /// </summary>
        public IDisposable SuspendChangeNotifications() => this;

        public bool Detach(object item) => throw new NotSupportedException();

        public void Attach(object item) => throw new NotSupportedException();

        public ValueTask<bool> DeleteAsync<T>(T obj)
            where T : class => throw new NotSupportedException();

        public Task<T> GetByIdAsync<T>(Guid id, CancellationToken cancellationToken = default)
            where T : class => throw new NotSupportedException();

        public Task<object> GetByIdAsync(Guid id, Type type, CancellationToken cancellationToken = default) => throw new NotSupportedException();

        /// <summary>
        /// Only types with a registered persistent type can be created; CreateNew throws for any
        /// other type.
        /// </summary>
        public bool IsSupporting(Type type) => PersistentTypes.ContainsKey(type);

        public void Dispose()
        {
        }
    }
}
