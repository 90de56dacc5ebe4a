/*
 * Builds the initial data of a new database for one game version inside a single configuration
 * context and saves it once. CreateGameConfiguration adds the attributes, item option types, maps
 * and character classes, then applies the version and item stat profiles. CreateServerDefinitions
 * adds one client, connect server, shared game server configuration and system configuration, and
 * the matching configuration updates are installed before saving. Test accounts, if wished, go
 * into a separate player context opened after that save. Subclasses supply the key, caption,
 * client, class list and map list; the map list must come before the classes, and each parent
 * class before its evolutions.
 */
using System.Linq.Expressions;
using Microsoft.Extensions.Logging;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.Updates;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization;

/// <summary>
/// Base class of the data initializations: creates the game configuration of a game version (attributes, character classes,
/// maps), the server definitions, the state of the configuration updates and, if wished, test accounts.
/// </summary>
public abstract class DataInitializationBase : IDataInitializationPlugIn
{
    /// <summary>
    /// The port of the connect server, at which the game client connects first.
    /// </summary>
    public const int ConnectServerPort = 44406;

    /// <summary>
    /// The port of the first game server; the following game servers use the next ports.
    /// </summary>
    public const int FirstGameServerPort = 55901;

    private const byte SafezoneFlag = 0x01;
    /// <summary>
    /// Side length of the terrain grid, so a terrain holds 256 × 256 coordinate bytes after its
    /// header; byte coordinates of the spawn area always fall inside it.
    /// </summary>
    private const int TerrainSize = 256;

    private readonly IPersistenceContextProvider _persistenceContextProvider;
    /// <summary>
    /// Kept beyond the constructor because GetUpdatePlugIns builds a plug-in manager with it.
    /// </summary>
    private readonly ILoggerFactory _loggerFactory;
    private readonly ILogger _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataInitializationBase"/> class.
    /// </summary>
    /// <param name="persistenceContextProvider">The persistence context provider.</param>
    /// <param name="loggerFactory">The logger factory.</param>
    protected DataInitializationBase(IPersistenceContextProvider persistenceContextProvider, ILoggerFactory loggerFactory)
    {
        this._persistenceContextProvider = persistenceContextProvider;
        this._loggerFactory = loggerFactory;
        // The category comes from GetType, so log lines carry the concrete subclass rather than
        // this base class.
        this._logger = loggerFactory.CreateLogger(this.GetType());
    }

    /// <inheritdoc />
    public abstract string Key { get; }

    /// <inheritdoc />
    public abstract string Caption { get; }

    /// <summary>
    /// Gets the client which this data is made for.
    /// </summary>
    protected abstract (byte Season, byte Episode, string Description) Client { get; }

    /// <summary>
    /// Gets the character classes of the game version: their number, name and, if it's a further generation,
    /// the number of the class it evolves from.
    /// </summary>
    protected abstract IEnumerable<(byte Number, Expression<Func<string>> Name, byte? EvolvesFrom)> CharacterClassesOfVersion { get; }

    /// <summary>
    /// Gets the maps of the game version, the first one is the home map of the characters.
    /// </summary>
    protected abstract IEnumerable<(short Number, Expression<Func<string>> Name)> MapsOfVersion { get; }

    /// <summary>
    /// Gets the maximum level of a character.
    /// </summary>
    protected virtual short MaximumLevel => 400;

    /// <summary>
    /// Gets the spawn area of the home map, which is its safezone, too.
    /// </summary>
    protected virtual (byte X1, byte Y1, byte X2, byte Y2) HomeSpawnArea => (130, 116, 151, 137);

    /// <inheritdoc />
    public async Task CreateInitialDataAsync(byte numberOfGameServers, bool createTestAccounts)
    {
        // Declared outside the first using block so the player context of the test accounts can be
        // created with it after the configuration context is disposed.
        GameConfiguration gameConfiguration;
        using (var context = this._persistenceContextProvider.CreateNewConfigurationContext())
        {
            gameConfiguration = this.CreateGameConfiguration(context);
            // Math.Max turns a requested count of zero into one, so at least one game server
            // definition always exists.
            this.CreateServerDefinitions(context, gameConfiguration, Math.Max((byte)1, numberOfGameServers));
            var state = context.CreateNew<ConfigurationUpdateState>();
            state.InitializationKey = this.Key;

            // Runs before SaveChangesAsync, so what the updates add to the context is stored in
            // the same save as the rest of the configuration.
            await NewDatabaseUpdates.InstallAsync(context, gameConfiguration, this.GetUpdatePlugIns()).ConfigureAwait(false);
            await context.SaveChangesAsync().ConfigureAwait(false);
            this._logger.LogInformation("Created the initial data of {Caption}.", this.Caption);
        }

        // The accounts are created only after the configuration was saved, in their own player
        // context bound to that configuration.
        if (createTestAccounts)
        {
            using var context = this._persistenceContextProvider.CreateNewPlayerContext(gameConfiguration);
            // Creates the accounts test0 to test9.
            for (var i = 0; i < 10; i++)
            {
                var account = context.CreateNew<Account>();
                account.LoginName = $"test{i}";
                // Each password is the login name itself, stored as a BCrypt hash.
                account.PasswordHash = BCrypt.Net.BCrypt.HashPassword(account.LoginName);
                account.EMail = $"{account.LoginName}@localhost";
                account.SecurityCode = "111111";
                account.RegistrationDate = DateTime.UtcNow;
                account.State = AccountState.Normal;
                // Every account gets its own empty vault storage.
                account.Vault = context.CreateNew<ItemStorage>();
            }

            await context.SaveChangesAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Creates the game configuration in the context.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>The created game configuration.</returns>
    protected virtual GameConfiguration CreateGameConfiguration(IContext context)
    {
        var gameConfiguration = context.CreateNew<GameConfiguration>();
        gameConfiguration.MaximumLevel = this.MaximumLevel;
        // Zero master levels are configured by default.
        gameConfiguration.MaximumMasterLevel = 0;
        gameConfiguration.ExperienceRate = 1.0f;
        gameConfiguration.MasterExperienceRate = 1.0f;
        // Example trace: level 0 gives 0, level 1 gives 10·9·0·0 = 0, level 2 gives 10·10·1·1 =
        // 100; from level 256 the second term is added, which is still 0 at 256, so level 256
        // needs 10·264·255·255 = 171666000.
        gameConfiguration.ExperienceFormula = "if(level == 0, 0, if(level < 256, 10 * (level + 8) * (level - 1) * (level - 1), (10 * (level + 8) * (level - 1) * (level - 1)) + (1000 * (level - 247) * (level - 256) * (level - 256))))";
        gameConfiguration.MaximumCharactersPerAccount = 5;
        gameConfiguration.MaximumPartySize = 5;
        gameConfiguration.MaximumInventoryMoney = int.MaxValue;
        gameConfiguration.MaximumVaultMoney = int.MaxValue;
        gameConfiguration.MaximumPasswordLength = 20;
        gameConfiguration.MaximumLetters = 50;
        gameConfiguration.LetterSendPrice = 1000;
        gameConfiguration.InfoRange = 12;
        gameConfiguration.RecoveryInterval = 3000;
        gameConfiguration.ShouldDropMoney = true;
        gameConfiguration.ItemDropDuration = TimeSpan.FromMinutes(1);
        gameConfiguration.MoneyDropDuration = TimeSpan.FromMinutes(1);
        // Names must be 3 to 10 ASCII letters or digits.
        gameConfiguration.CharacterNameRegex = "^[a-zA-Z0-9]{3,10}$";
        gameConfiguration.DamagePerOneItemDurability = 2000;
        gameConfiguration.DamagePerOnePetDurability = 1000;
        gameConfiguration.HitsPerOneItemDurability = 1000;

        // Attributes come first because the later steps map the static Stats definitions onto this
        // configuration with GetPersistent; maps come before classes because AddCharacterClasses
        // takes the first map as home map.
        this.AddAttributes(context, gameConfiguration);
        AddItemOptionTypes(context, gameConfiguration);
        this.AddMaps(context, gameConfiguration);
        this.AddCharacterClasses(context, gameConfiguration);
        // These run last so they see all maps, classes and attributes created above.
        IntroducedGameVersions.Apply(gameConfiguration);
        Items.ItemStatProfiles.Apply(context, gameConfiguration);
        return gameConfiguration;
    }

    /// <summary>
    /// Gets the configuration updates of this data initialization, which this assembly holds.
    /// </summary>
    protected virtual IEnumerable<IConfigurationUpdatePlugIn> GetUpdatePlugIns()
    {
        // A new database has no plug-in configurations yet, so the updates are active as their types say.
        var plugInManager = new PlugInManager(null, this._loggerFactory, null);
        // Only plug-in types that implement IConfigurationUpdatePlugIn are registered, each into
        // this fresh manager.
        foreach (var registration in new GeneratedPlugInRegistry().PlugIns.Where(r => typeof(IConfigurationUpdatePlugIn).IsAssignableFrom(r.PlugInType)))
        {
            registration.Register(plugInManager);
        }

        // Keeps only updates whose DataInitializationKey equals this initialization's Key; the
        // filter is lazy and runs when the caller enumerates it.
        return plugInManager.GetActivePlugInsOf<IConfigurationUpdatePlugIn>().Where(update => update.DataInitializationKey == this.Key);
    }

    private void AddAttributes(IContext context, GameConfiguration gameConfiguration)
    {
        // GetValue(null) reads the static AttributeDefinition properties of Stats; each gets a new
        // context object with the same Id, so lookups by id find the persistent copy.
        var stats = typeof(Stats).GetProperties().Where(p => p.PropertyType == typeof(AttributeDefinition)).Select(p => (AttributeDefinition)p.GetValue(null)!);
        foreach (var stat in stats)
        {
            var attribute = context.CreateNew<AttributeDefinition>();
            attribute.Id = stat.Id;
            attribute.Designation = stat.Designation;
            attribute.Description = stat.Description;
            attribute.MaximumValue = stat.MaximumValue;
            gameConfiguration.Attributes.Add(attribute);
        }

        // The total values start at the base values, the maximum health at the total vitality; items and effects add to them.
        (AttributeDefinition Total, AttributeDefinition Base)[] totals =
        [
            (Stats.TotalStrength, Stats.BaseStrength),
            (Stats.TotalAgility, Stats.BaseAgility),
            (Stats.TotalVitality, Stats.BaseVitality),
            (Stats.TotalEnergy, Stats.BaseEnergy),
            (Stats.TotalLeadership, Stats.BaseLeadership),
            (Stats.TotalLevel, Stats.Level),
            (Stats.MaximumHealth, Stats.TotalVitality),
        ];
        // Each pair adds its input times 1 to its target, so a base strength of 28 yields a total
        // strength of 28 before items and effects; the maximum health pair feeds from the total
        // vitality, so it is chained after the vitality pair.
        foreach (var (total, baseValue) in totals)
        {
            var relationship = context.CreateNew<AttributeRelationship>();
            relationship.TargetAttribute = total.GetPersistent(gameConfiguration);
            relationship.InputAttribute = baseValue.GetPersistent(gameConfiguration);
            relationship.InputOperator = InputOperator.Multiply;
            relationship.InputOperand = 1;
            gameConfiguration.GlobalAttributeCombinations.Add(relationship);
        }
    }

    /// <summary>
    /// Adds the item option types with the fixed ids of <see cref="ItemOptionTypes"/>, which the game logic compares with.
    /// </summary>
    private static void AddItemOptionTypes(IContext context, GameConfiguration gameConfiguration)
    {
        // The six fixed option types are copied with their names, descriptions and visibility.
        foreach (var fixedType in new[] { ItemOptionTypes.Luck, ItemOptionTypes.Option, ItemOptionTypes.Excellent, ItemOptionTypes.Wing, ItemOptionTypes.SocketOption, ItemOptionTypes.GuardianOption })
        {
            var optionType = context.CreateNew<ItemOptionType>();
            optionType.Name = fixedType.Name;
            optionType.Description = fixedType.Description;
            optionType.IsVisible = fixedType.IsVisible;
            // The id comes from the fixed type instead of the type and number scheme, so
            // comparisons in the game logic by id match the stored object.
            GuidHelper.SetGuid(optionType, fixedType.GetId());
            gameConfiguration.ItemOptionTypes.Add(optionType);
        }
    }

    private void AddMaps(IContext context, GameConfiguration gameConfiguration)
    {
        // The first map of MapsOfVersion becomes the home map; it stays null only when the list is
        // empty.
        GameMapDefinition? home = null;
        foreach (var (number, name) in this.MapsOfVersion)
        {
            var map = context.CreateNew<GameMapDefinition>();
            map.Number = number;
            map.Name = LocalizedStringResourceExtensions.FromResource(name);
            map.ExpMultiplier = 1;
            map.IsActive = true;
            // ??= assigns only on the first iteration, so every map, the home map itself included,
            // gets the first map as its safezone map.
            home ??= map;
            map.SafezoneMap = home;
            // Only the home map gets safezone flags; all other maps get a terrain without any
            // flag.
            map.TerrainData = this.CreateTerrain(map == home);
            // The id derives from the map number, so a map with the same number always gets the
            // same id.
            GuidHelper.SetGuid(map, number);
            gameConfiguration.Maps.Add(map);
        }

        // With no maps there is no home and no spawn gate.
        if (home is null)
        {
            return;
        }

        // The spawn gate covers the same rectangle that CreateTerrain marks as safezone.
        var (x1, y1, x2, y2) = this.HomeSpawnArea;
        var spawnGate = context.CreateNew<ExitGate>();
        spawnGate.Map = home;
        spawnGate.IsSpawnGate = true;
        spawnGate.X1 = x1;
        spawnGate.Y1 = y1;
        spawnGate.X2 = x2;
        spawnGate.Y2 = y2;
        home.ExitGates.Add(spawnGate);
    }

    /// <summary>
    /// Creates a flat terrain on which every coordinate can be walked; the home spawn area is the safezone of the home map.
    /// The layout is the one of the game client: three header bytes and a flag byte per coordinate.
    /// </summary>
    private byte[] CreateTerrain(bool isHome)
    {
        // 3 + 65536 = 65539 bytes, all zero, so every coordinate starts without any flag.
        var terrain = new byte[3 + (TerrainSize * TerrainSize)];
        if (isHome)
        {
            var (x1, y1, x2, y2) = this.HomeSpawnArea;
            // Both bounds are inclusive: the default area (130, 116) to (151, 137) marks 22 × 22 =
            // 484 coordinates.
            for (var y = y1; y <= y2; y++)
            {
                for (var x = x1; x <= x2; x++)
                {
                    // Row-major index after the three header bytes: for x = 130 and y = 116 it is
                    // 3 + 116·256 + 130 = 29829.
                    terrain[3 + (y * TerrainSize) + x] = SafezoneFlag;
                }
            }
        }

        return terrain;
    }

    private void AddCharacterClasses(IContext context, GameConfiguration gameConfiguration)
    {
        // Null when no maps exist, in which case the classes get no home map.
        var home = gameConfiguration.Maps.FirstOrDefault();
        // Holds the classes created so far by number, so a class can find the one it evolves from;
        // that parent must appear earlier in CharacterClassesOfVersion.
        var classes = new Dictionary<byte, CharacterClass>();
        foreach (var (number, name, evolvesFrom) in this.CharacterClassesOfVersion)
        {
            var characterClass = context.CreateNew<CharacterClass>();
            characterClass.Number = number;
            characterClass.Name = LocalizedStringResourceExtensions.FromResource(name);
            characterClass.IsActive = true;
            characterClass.HomeMap = home;
            // Only classes without a predecessor can be chosen at character creation.
            characterClass.CanGetCreated = evolvesFrom is null;
            // A predecessor number that was not created yet falls into the else branch and is
            // treated like a first generation class.
            if (evolvesFrom is { } previousNumber && classes.TryGetValue(previousNumber, out var previous))
            {
                previous.NextGenerationClass = characterClass;

                // The third generation is the master class.
                characterClass.IsMasterClass = classes.Values.Any(c => c.NextGenerationClass == previous);
                // An evolved class starts with the same base stats as its predecessor.
                this.AddStats(context, gameConfiguration, characterClass, StartStatsOf(previous));
            }
            else
            {
                this.AddStats(context, gameConfiguration, characterClass, StartStats(number));
            }

            GuidHelper.SetGuid(characterClass, number);
            // The indexer overwrites on a repeated number, so a later evolution links to the last
            // class with that number.
            classes[number] = characterClass;
            gameConfiguration.CharacterClasses.Add(characterClass);
        }
    }

    private static (float Strength, float Agility, float Vitality, float Energy, float Leadership) StartStatsOf(CharacterClass characterClass)
    {
        // A stat the class doesn't have counts as 0, which keeps leadership away from evolutions
        // of classes without it.
        float Get(AttributeDefinition attribute) => characterClass.StatAttributes.FirstOrDefault(s => s.Attribute?.Id == attribute.Id)?.BaseValue ?? 0;
        return (Get(Stats.BaseStrength), Get(Stats.BaseAgility), Get(Stats.BaseVitality), Get(Stats.BaseEnergy), Get(Stats.BaseLeadership));
    }

    /// <summary>
    /// Gets the stats a character of a first generation class starts with.
    /// </summary>
    private static (float Strength, float Agility, float Vitality, float Energy, float Leadership) StartStats(byte classNumber) => classNumber switch
    {
        0 => (18, 18, 15, 30, 0),
        4 => (28, 20, 25, 10, 0),
        8 => (22, 25, 20, 15, 0),
        12 => (26, 26, 26, 26, 0),
        16 => (26, 20, 20, 15, 25),
        20 => (21, 21, 18, 23, 0),
        24 => (32, 27, 25, 20, 0),
        _ => (20, 20, 20, 20, 0),
    };

    /// <summary>
    /// Adds the level and base stat entries of one class; only the stats can be raised by the
    /// player.
    /// </summary>
    private void AddStats(IContext context, GameConfiguration gameConfiguration, CharacterClass characterClass, (float Strength, float Agility, float Vitality, float Energy, float Leadership) stats)
    {
        void Add(AttributeDefinition attribute, float value, bool increasable)
        {
            var stat = context.CreateNew<StatAttributeDefinition>();
            stat.Attribute = attribute.GetPersistent(gameConfiguration);
            stat.BaseValue = value;
            stat.IncreasableByPlayer = increasable;
            characterClass.StatAttributes.Add(stat);
        }

        // Every class starts at level 1, which the player can't raise directly.
        Add(Stats.Level, 1, false);
        Add(Stats.BaseStrength, stats.Strength, true);
        Add(Stats.BaseAgility, stats.Agility, true);
        Add(Stats.BaseVitality, stats.Vitality, true);
        Add(Stats.BaseEnergy, stats.Energy, true);
        // Leadership is added only when positive; among the start stats only class 16 has it, and
        // its evolutions inherit it.
        if (stats.Leadership > 0)
        {
            Add(Stats.BaseLeadership, stats.Leadership, true);
        }
    }

    private void CreateServerDefinitions(IContext context, GameConfiguration gameConfiguration, byte numberOfGameServers)
    {
        // One client definition is shared by the connect server and every game server endpoint.
        var client = context.CreateNew<GameClientDefinition>();
        (client.Season, client.Episode, client.Description) = this.Client;
        client.Language = RENVOLOR.Network.PlugIns.ClientLanguage.English;

        var connectServer = context.CreateNew<ConnectServerDefinition>();
        connectServer.Description = $"Connect Server ({this.Client.Description})";
        connectServer.Client = client;
        connectServer.ClientListenerPort = ConnectServerPort;
        connectServer.CheckMaxConnectionsPerAddress = true;
        connectServer.MaxConnectionsPerAddress = 20;
        connectServer.MaxConnections = 10000;
        connectServer.ListenerBacklog = 100;
        connectServer.MaxFtpRequests = 1;
        connectServer.MaxIpRequests = 5;
        connectServer.MaxServerListRequests = 5;
        connectServer.MaximumReceiveSize = 6;
        connectServer.Timeout = TimeSpan.FromMinutes(1);
        connectServer.DisconnectOnUnknownPacket = true;
        connectServer.PatchAddress = "127.0.0.1";

        // One server configuration serves all game servers and lists every map of the game
        // configuration.
        var serverConfiguration = context.CreateNew<GameServerConfiguration>();
        serverConfiguration.MaximumPlayers = 1000;
        foreach (var map in gameConfiguration.Maps)
        {
            serverConfiguration.Maps.Add(map);
        }

        // Servers get ids 0 to n-1 and consecutive ports: three servers listen on 55901, 55902 and
        // 55903.
        for (byte i = 0; i < numberOfGameServers; i++)
        {
            var server = context.CreateNew<GameServerDefinition>();
            server.ServerID = i;
            server.Description = $"Server {i}";
            server.ExperienceRate = 1.0f;
            server.PvpEnabled = true;
            server.GameConfiguration = gameConfiguration;
            server.ServerConfiguration = serverConfiguration;
            var endpoint = context.CreateNew<GameServerEndpoint>();
            endpoint.Client = client;
            endpoint.NetworkPort = FirstGameServerPort + i;
            server.Endpoints.Add(endpoint);
        }

        // Created in the context without any link to the other objects here.
        var systemConfiguration = context.CreateNew<SystemConfiguration>();
        systemConfiguration.AutoStart = true;
        systemConfiguration.AutoUpdateSchema = true;
        systemConfiguration.IpResolver = RENVOLOR.Network.IpResolverType.Loopback;
    }
}
