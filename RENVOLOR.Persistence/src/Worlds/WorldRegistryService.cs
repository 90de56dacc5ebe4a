/*
 * Keeps a registry of worlds (their game server ids, database, rates and texts) and of character
 * transfers, guarded by one lock and saved as indented JSON after each change when a file path is
 * given. The default world, upserts and template creation change the world list; start and
 * shutdown go through the server provider and then set the running flag. Transfers need the
 * persistence of both worlds, registered first through RegisterWorldContextProvider, because the
 * character is read from the source world's database and copied into the target world's database
 * by the nested entity copier. The public snapshot groups the live game servers under their
 * worlds.
 */
using System.Collections;
using System.Reflection;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Persistence.Worlds;

/// <summary>
/// Keeps the worlds of the host (each with its database and its game servers) and the character
/// transfers between them. The registry is kept in a JSON file; without a file it lives in memory only.
/// </summary>
public sealed class WorldRegistryService
{
    /// <summary>
    /// Id given to the default world when none exists; also used to find it when no world is
    /// flagged as default.
    /// </summary>
    private const string DefaultWorldId = "main";

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = true };

    /// <summary>
    /// Path of the JSON file; null keeps the registry in memory, and Save then writes nothing.
    /// </summary>
    private readonly string? _file;
    private readonly WorldSeason _season;
    /// <summary>
    /// Guards both _data and _contextProviders; every call of Save happens while it is held, so
    /// this instance never writes the file twice at once.
    /// </summary>
    private readonly object _gate = new();
    /// <summary>
    /// World ids compare case-insensitively, and the last registration for an id wins. These
    /// providers live in memory only and are not part of the saved registry, so they must be
    /// registered again after each start.
    /// </summary>
    private readonly Dictionary<string, IPersistenceContextProvider> _contextProviders = new(StringComparer.OrdinalIgnoreCase);
    private readonly RegistryData _data;

    /// <summary>
    /// Initializes a new instance of the <see cref="WorldRegistryService"/> class.
    /// </summary>
    /// <param name="connectionString">Where the registry is kept: the path of its JSON file, or <c>null</c> to keep it in memory.</param>
    /// <param name="season">The season of the worlds which are created by default.</param>
    public WorldRegistryService(string? connectionString, WorldSeason season)
    {
        this._file = connectionString;
        this._season = season;
        // A missing file or a null path gives an empty registry; a file holding JSON null also
        // gives an empty one instead of null.
        this._data = connectionString is not null && File.Exists(connectionString)
            ? JsonSerializer.Deserialize<RegistryData>(File.ReadAllText(connectionString), JsonOptions) ?? new RegistryData()
            : new RegistryData();
    }

    /// <summary>Returns the worlds.</summary>
    public IReadOnlyList<WorldDefinition> GetWorlds()
    {
        lock (this._gate)
        {
            // Returns a copy of the list, so callers can enumerate it without the lock, but the
            // world objects inside are the same instances the registry holds and saves.
            return this._data.Worlds.ToList();
        }
    }

    /// <summary>Returns the character transfers, the latest first.</summary>
    public IReadOnlyList<WorldTransferRecord> GetTransfers()
    {
        lock (this._gate)
        {
            // Sorted copy, so the stored order (the order of insertion) is not changed.
            return this._data.Transfers.OrderByDescending(t => t.TransferredAtUtc).ToList();
        }
    }

    /// <summary>Registers the persistence of a world, which is needed to transfer characters from or to it.</summary>
    public void RegisterWorldContextProvider(string worldId, IPersistenceContextProvider contextProvider)
    {
        lock (this._gate)
        {
            this._contextProviders[worldId] = contextProvider;
        }
    }

    /// <summary>Returns the registered persistence of a world.</summary>
    public IPersistenceContextProvider? GetWorldContextProvider(string worldId)
    {
        lock (this._gate)
        {
            return this._contextProviders.GetValueOrDefault(worldId);
        }
    }

    /// <summary>
    /// Creates the default world if no world exists, and assigns the given game servers which belong to no world to the default world.
    /// </summary>
    public WorldDefinition EnsureDefaultWorld(IEnumerable<int> serverIds)
    {
        lock (this._gate)
        {
            // A world flagged as default wins; otherwise a world whose id equals "main" in any
            // casing is taken, even without the flag.
            var world = this._data.Worlds.FirstOrDefault(w => w.IsDefault)
                        ?? this._data.Worlds.FirstOrDefault(w => string.Equals(w.WorldId, DefaultWorldId, StringComparison.OrdinalIgnoreCase));
            if (world is null)
            {
                world = new WorldDefinition { WorldId = DefaultWorldId, IsDefault = true, Season = this._season };
                this._data.Worlds.Add(world);
            }

            // The set starts with the servers of every world, including this one, and HashSet.Add
            // returns false for ids already present, so the filter drops ids owned by any world
            // and repeats within serverIds. Example: worlds hold 1, 2 and 3, serverIds is 2, 3, 4,
            // 4; only the first 4 passes, and after sorting this world holds 3 and 4.
            var assigned = this._data.Worlds.SelectMany(w => w.ServerIds).ToHashSet();
            world.ServerIds.AddRange(serverIds.Where(assigned.Add));
            world.ServerIds.Sort();
            // Saves even when nothing was added.
            this.Save();
            return world;
        }
    }

    /// <summary>Adds the world, or replaces the world with the same id.</summary>
    public WorldDefinition UpsertWorld(WorldDefinition world)
    {
        // Checked before taking the lock, since it needs no registry state.
        if (string.IsNullOrWhiteSpace(world.WorldId))
        {
            throw new ArgumentException("A world needs an id.", nameof(world));
        }

        lock (this._gate)
        {
            // Matching ignores case, so an upsert of "Main" replaces "main" and the stored id
            // takes the new casing; the whole object is replaced, not merged.
            var index = this._data.Worlds.FindIndex(w => string.Equals(w.WorldId, world.WorldId, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                this._data.Worlds.Add(world);
            }
            else
            {
                this._data.Worlds[index] = world;
            }

            this.Save();
            return world;
        }
    }

    /// <summary>Starts or shuts down the game servers of a world.</summary>
    public async ValueTask<WorldDefinition> SetWorldRunningAsync(string worldId, bool start, IServerProvider serverProvider)
    {
        // Throws before touching any server when the world does not exist.
        var world = this.GetWorld(worldId);
        // Only servers of the game server type whose ids the world lists are started or shut down,
        // one after another; if one of them throws, the running flag and the file stay unchanged.
        foreach (var server in serverProvider.Servers.Where(s => s.Type == ServerType.GameServer && world.ServerIds.Contains(s.Id)))
        {
            if (start)
            {
                await server.StartAsync().ConfigureAwait(false);
            }
            else
            {
                await server.ShutdownAsync().ConfigureAwait(false);
            }
        }

        // The lock is taken only after the awaits, because a lock can't be held across await.
        lock (this._gate)
        {
            world.IsRunning = start;
            this.Save();
        }

        return world;
    }

    /// <summary>
    /// Creates a world with the rates and texts of the source world. With <see cref="WorldTemplateMode.CopiedCharacters"/>
    /// the new world starts with the database of the source world, else with an empty one.
    /// </summary>
    public ValueTask<WorldDefinition> CreateWorldFromTemplateAsync(WorldTemplateCreateRequest request)
    {
        // Checked first so a blank id or database name never reaches the registry.
        if (string.IsNullOrWhiteSpace(request.NewWorldId) || string.IsNullOrWhiteSpace(request.DatabaseName))
        {
            throw new ArgumentException("The new world needs an id and a database name.", nameof(request));
        }

        // Throws when the source world does not exist; the new world takes its multipliers, event
        // presets and server choice texts.
        var source = this.GetWorld(request.SourceWorldId);
        // Built outside the lock; ids, names and the database name are trimmed, blank names fall
        // back to the trimmed id, and server ids are made distinct and sorted. The new world
        // always starts not running.
        var world = new WorldDefinition
        {
            WorldId = request.NewWorldId.Trim(),
            NameEn = string.IsNullOrWhiteSpace(request.NameEn) ? request.NewWorldId.Trim() : request.NameEn,
            NameVi = string.IsNullOrWhiteSpace(request.NameVi) ? request.NewWorldId.Trim() : request.NameVi,
            DatabaseName = request.DatabaseName.Trim(),
            ServerIds = request.ServerIds.Distinct().Order().ToList(),
            Season = request.Season,
            ExperienceMultiplier = source.ExperienceMultiplier,
            MasterExperienceMultiplier = source.MasterExperienceMultiplier,
            DropMultiplier = source.DropMultiplier,
            ZenMultiplier = source.ZenMultiplier,
            EventPresetEn = source.EventPresetEn,
            EventPresetVi = source.EventPresetVi,
            ServerChoiceTextEn = source.ServerChoiceTextEn,
            ServerChoiceTextVi = source.ServerChoiceTextVi,
            TemplateSourceWorldId = source.WorldId,
            TemplateMode = request.Mode,
            OpeningDateUtc = WorldDefinition.ParseSydneyToUtc(request.OpeningSydneyText),
            TransferEnabled = request.TransferEnabled,
            IsRunning = false,
            DatabaseConnectionString = WithDatabase(source.DatabaseConnectionString, request.DatabaseName.Trim()),
        };

        // Both uniqueness checks and the insert happen under one lock, so two concurrent creations
        // can't both pass them.
        lock (this._gate)
        {
            if (this._data.Worlds.Any(w => string.Equals(w.WorldId, world.WorldId, StringComparison.OrdinalIgnoreCase)))
            {
                throw new InvalidOperationException($"The world '{world.WorldId}' exists already.");
            }

            if (this._data.Worlds.Any(w => string.Equals(w.DatabaseName, world.DatabaseName, StringComparison.OrdinalIgnoreCase)))
            {
                throw new InvalidOperationException($"The database '{world.DatabaseName}' belongs to another world.");
            }

            this._data.Worlds.Add(world);
            this.Save();
        }

        // All work is synchronous, so a completed ValueTask is returned.
        return ValueTask.FromResult(world);
    }

    /// <summary>
    /// Copies a character of an account to the same account in another world. Each character is
    /// transferred once; both worlds must allow transfers and have a registered persistence.
    /// </summary>
    public async ValueTask<WorldTransferRecord> TransferCharacterOnceAsync(string sourceWorldId, string targetWorldId, string accountLogin, string characterName, string actor, CancellationToken cancellationToken = default)
    {
        var login = accountLogin.Trim();
        var name = characterName.Trim();
        var source = this.GetWorld(sourceWorldId);
        var target = this.GetWorld(targetWorldId);
        // GetWorld returns the stored instance, so ids that differ only in case or surrounding
        // spaces give the same object and are rejected here.
        if (source == target || !source.TransferEnabled || !target.TransferEnabled)
        {
            throw new InvalidOperationException("Both worlds must be different and allow transfers.");
        }

        lock (this._gate)
        {
            // A character counts as transferred by its source world and name, whatever the target,
            // so a second transfer to any world is refused. The check runs under the lock but the
            // record is added only after the save at the end.
            if (this._data.Transfers.Any(t => string.Equals(t.SourceWorldId, source.WorldId, StringComparison.OrdinalIgnoreCase)
                                              && string.Equals(t.CharacterName, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new InvalidOperationException($"The character '{name}' was transferred from '{source.WorldId}' already.");
            }
        }

        // Both providers must have been registered for this process, or the transfer stops before
        // any database is opened.
        var sourceProvider = this.GetWorldContextProvider(source.WorldId) ?? throw new InvalidOperationException($"The world '{source.WorldId}' is not registered.");
        var targetProvider = this.GetWorldContextProvider(target.WorldId) ?? throw new InvalidOperationException($"The world '{target.WorldId}' is not registered.");
        // Each context is created with the default game configuration of its own world's database.
        using var sourceContext = sourceProvider.CreateNewPlayerContext(await LoadConfigurationAsync(sourceProvider, cancellationToken).ConfigureAwait(false));
        var targetConfiguration = await LoadConfigurationAsync(targetProvider, cancellationToken).ConfigureAwait(false);
        using var targetContext = targetProvider.CreateNewPlayerContext(targetConfiguration);

        var sourceAccount = await sourceContext.GetAccountByLoginNameAsync(login, cancellationToken).ConfigureAwait(false);
        // A missing account and a missing character both end in this exception, since the
        // null-conditional yields null for a missing account.
        var character = sourceAccount?.Characters.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase))
                        ?? throw new InvalidOperationException($"The account '{login}' has no character '{name}' in '{source.WorldId}'.");
        var targetAccount = await targetContext.GetAccountByLoginNameAsync(login, cancellationToken).ConfigureAwait(false)
                            ?? throw new InvalidOperationException($"The account '{login}' does not exist in '{target.WorldId}'.");
        // Character names must be free in the target world even on other accounts.
        if (await targetContext.GetAccountByCharacterNameAsync(character.Name, cancellationToken).ConfigureAwait(false) is not null)
        {
            throw new InvalidOperationException($"The name '{character.Name}' is taken in '{target.WorldId}'.");
        }

        var copier = new EntityCopier(targetContext, targetConfiguration);
        // Seeding the map makes every reference from the character to its account resolve to the
        // existing target account instead of copying the source account.
        copier.Copied[sourceAccount] = targetAccount;
        var copy = (Character)copier.Copy(character);
        // Takes the lowest slot from 0 to 254 that no target character uses; with slots 0, 1 and 3
        // taken it picks 2. If all are taken, First throws.
        copy.CharacterSlot = (byte)Enumerable.Range(0, byte.MaxValue).First(slot => targetAccount.Characters.All(c => c.CharacterSlot != slot));
        targetAccount.Characters.Add(copy);
        // A false result means nothing was saved in the target world, and no transfer record is
        // written.
        if (!await targetContext.SaveChangesAsync(cancellationToken).ConfigureAwait(false))
        {
            throw new InvalidOperationException("The transferred character could not be saved.");
        }

        var record = new WorldTransferRecord
        {
            TransferId = Guid.NewGuid(),
            SourceWorldId = source.WorldId,
            TargetWorldId = target.WorldId,
            AccountLogin = login,
            CharacterName = character.Name,
            Actor = actor,
            TransferredAtUtc = DateTimeOffset.UtcNow,
        };
        lock (this._gate)
        {
            this._data.Transfers.Add(record);
            this.Save();
        }

        return record;
    }

    /// <summary>
    /// Returns the public summaries of the worlds with their running game servers. Without any world,
    /// all game servers form the default world.
    /// </summary>
    public IReadOnlyList<WorldPublicSummary> BuildGroupedSnapshot(IEnumerable<IGameServer> gameServers, DateTimeOffset utcNow)
    {
        var servers = gameServers.ToList();
        // With no worlds at all, every given game server goes into a newly created default world
        // before the grouping.
        if (this.GetWorlds().Count == 0)
        {
            this.EnsureDefaultWorld(servers.Select(s => s.Id));
        }

        return this.GetWorlds().Select(world =>
        {
            // Servers that belong to no world appear in no summary; a world's servers are listed
            // by ascending id.
            var entries = servers.Where(s => world.ServerIds.Contains(s.Id)).OrderBy(s => s.Id).Select(s => new WorldServerEntry
            {
                Id = s.Id,
                Description = s.Description,
                CurrentConnections = s.CurrentConnections,
                MaximumConnections = s.MaximumConnections,
            }).ToList();
            // Season9 maps to "s9" and "S9"; every other season maps to "s6" and "S6.3". Totals
            // are summed over the listed servers only.
            return new WorldPublicSummary
            {
                WorldId = world.WorldId,
                NameEn = world.NameEn,
                NameVi = world.NameVi,
                Season = world.Season == WorldSeason.Season9 ? "s9" : "s6",
                SeasonBadge = world.Season == WorldSeason.Season9 ? "S9" : "S6.3",
                IsRunning = world.IsRunning,
                IsOpen = world.IsOpenAt(utcNow),
                OpeningDateUtc = world.OpeningDateUtc,
                OpeningDateSydney = world.FormatOpeningSydney(),
                TransferEnabled = world.TransferEnabled,
                ExperienceMultiplier = world.ExperienceMultiplier,
                MasterExperienceMultiplier = world.MasterExperienceMultiplier,
                DropMultiplier = world.DropMultiplier,
                ZenMultiplier = world.ZenMultiplier,
                EventPresetEn = world.EventPresetEn,
                EventPresetVi = world.EventPresetVi,
                ServerChoiceTextEn = world.ServerChoiceTextEn,
                ServerChoiceTextVi = world.ServerChoiceTextVi,
                TotalPlayers = entries.Sum(e => e.CurrentConnections),
                TotalCapacity = entries.Sum(e => e.MaximumConnections),
                Servers = entries,
            };
        }).ToList();
    }

    /// <summary>
    /// Reads the default game configuration of a world's database through a short-lived
    /// configuration context, and throws when the database has none.
    /// </summary>
    private static async ValueTask<GameConfiguration> LoadConfigurationAsync(IPersistenceContextProvider provider, CancellationToken cancellationToken)
    {
        using var context = provider.CreateNewConfigurationContext();
        var id = await context.GetDefaultGameConfigurationIdAsync(cancellationToken).ConfigureAwait(false)
                 ?? throw new InvalidOperationException("The world has no game configuration.");
        return await context.GetByIdAsync<GameConfiguration>(id, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Drops every Database= entry, whatever its casing or leading spaces, and appends the new one;
    /// empty entries vanish. Example: "Host=db;Database=old;Username=u" with "w2" gives
    /// "Host=db;Username=u;Database=w2".
    /// </summary>
    private static string WithDatabase(string connectionString, string databaseName)
    {
        var parts = connectionString.Split(';', StringSplitOptions.RemoveEmptyEntries)
            .Where(p => !p.TrimStart().StartsWith("Database=", StringComparison.OrdinalIgnoreCase))
            .Append("Database=" + databaseName);
        return string.Join(';', parts);
    }

    private WorldDefinition GetWorld(string worldId)
    {
        lock (this._gate)
        {
            // Only the requested id is trimmed; stored ids are compared as stored, ignoring case.
            return this._data.Worlds.FirstOrDefault(w => string.Equals(w.WorldId, worldId?.Trim(), StringComparison.OrdinalIgnoreCase))
                   ?? throw new InvalidOperationException($"The world '{worldId}' does not exist.");
        }
    }

    private void Save()
    {
        if (this._file is null)
        {
            return;
        }

        // The directory of the file is created first, since writing into a missing directory would
        // fail.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(this._file))!);
        // Writing to a temporary file and then moving it over the target means a failed write
        // leaves the previous registry file in place.
        var temporary = this._file + ".tmp";
        File.WriteAllText(temporary, JsonSerializer.Serialize(this._data, JsonOptions));
        File.Move(temporary, this._file, true);
    }

    /// <summary>
    /// The saved shape of the registry: the worlds and the transfer records.
    /// </summary>
    private sealed class RegistryData
    {
        public List<WorldDefinition> Worlds { get; set; } = [];

        public List<WorldTransferRecord> Transfers { get; set; } = [];
    }

    /// <summary>
    /// Copies an entity graph into the context of another world. Configuration objects are not
    /// copied; they are replaced by the object with the same id of the target configuration.
    /// </summary>
    private sealed class EntityCopier(IContext targetContext, GameConfiguration targetConfiguration)
    {
        /// <summary>
        /// Built on first use from the target configuration, then reused for the whole copy.
        /// </summary>
        private Dictionary<Guid, object>? _configurationObjects;

        /// <summary>
        /// Compares by reference, so an object reached twice is copied once and cycles end.
        /// </summary>
        public Dictionary<object, object> Copied { get; } = new(ReferenceEqualityComparer.Instance);

        public object Copy(object source)
        {
            if (this.Copied.TryGetValue(source, out var done))
            {
                return done;
            }

            // Configuration objects are never copied: the object with the same id in the target
            // configuration is used, and a missing one stops the copy.
            if (IsConfigurationType(source.GetType()))
            {
                return this.ConfigurationObjects.GetValueOrDefault(source.GetId())
                       ?? throw new InvalidOperationException($"The target world lacks the {source.GetType().Name} {source.GetId()}.");
            }

            var baseType = ModelType(source.GetType());
            var copy = targetContext.CreateNew(baseType);
            // Recorded before the properties are copied, so references back to this object inside
            // its graph resolve to the copy instead of recursing.
            this.Copied[source] = copy;
            // Properties are taken from the model type, so members declared only on a storage
            // subclass are not copied; indexers are skipped.
            foreach (var property in baseType.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var value = property.GetValue(source);
                // Only properties typed exactly as ICollection<> are filled item by item into the
                // collection the new object already has; a missing one throws.
                if (value is IEnumerable items && property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(ICollection<>))
                {
                    var targetItems = property.GetValue(copy) ?? throw new InvalidOperationException($"{property.Name} of the copy is missing.");
                    var add = property.PropertyType.GetMethod(nameof(ICollection<object>.Add))!;
                    // The items are listed first so the loop does not enumerate the source
                    // collection while the copy grows.
                    foreach (var item in items.Cast<object>().ToList())
                    {
                        add.Invoke(targetItems, [IsCopied(item.GetType()) ? this.Copy(item) : item]);
                    }
                }
                else if (property.GetSetMethod(true) is { } setter)
                {
                    // Values of other types, null included, are assigned as they are.
                    setter.Invoke(copy, [value is not null && IsCopied(value.GetType()) ? this.Copy(value) : value]);
                }
            }

            return copy;
        }

        /// <summary>
        /// Collects every object of every configuration list by id; when ids repeat, the first one
        /// is kept.
        /// </summary>
        private Dictionary<Guid, object> ConfigurationObjects => this._configurationObjects ??= GameConfigurationHelper.Enumerables.Values
            .SelectMany(e => e(targetConfiguration).Cast<object>())
            .GroupBy(o => o.GetId())
            .ToDictionary(g => g.Key, g => g.First());

        private static bool IsConfigurationType(Type type) => GameConfigurationHelper.Enumerables.Keys.Any(k => k.IsAssignableFrom(type));

        /// <summary>
        /// Only classes from namespaces starting with "RENVOLOR." are copied deeply; strings and
        /// everything else are shared with the source.
        /// </summary>
        private static bool IsCopied(Type type) => type.IsClass && type != typeof(string) && type.Namespace?.StartsWith("RENVOLOR.", StringComparison.Ordinal) == true;

        private static Type ModelType(Type type)
        {
            // The nearest type of the data model, e.g. the data model class of a storage type.
            for (var candidate = type; candidate is not null; candidate = candidate.BaseType)
            {
                // Example: a storage class in a persistence namespace that derives from a data
                // model class yields that data model class; a type with no such ancestor yields
                // itself.
                if (candidate.Namespace is { } ns && (ns.StartsWith("RENVOLOR.DataModel", StringComparison.Ordinal) || ns.StartsWith("RENVOLOR.AttributeSystem", StringComparison.Ordinal) || ns.StartsWith("RENVOLOR.Interfaces", StringComparison.Ordinal)))
                {
                    return candidate;
                }
            }

            return type;
        }
    }
}
