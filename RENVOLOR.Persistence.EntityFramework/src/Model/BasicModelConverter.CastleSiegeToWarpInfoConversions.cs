/*
 * Turns a graph of RENVOLOR domain objects into matching Persistence.BasicModel objects, with one
 * Convert overload per source type. Each overload first looks the source up in _converted, which
 * compares keys by reference, and returns the earlier target if there is one. Otherwise it creates
 * the target and registers it before copying any field. Only then does it copy scalar values and
 * pass each referenced object and collection entry to ConvertObject. Registering first makes
 * shared references resolve to a single target, and it ends recursion when a cycle leads back to
 * an object still being filled. The map is never cleared here, so a source converted once keeps
 * yielding that same target for the life of the converter.
 */
namespace RENVOLOR.Persistence.EntityFramework.Model;

internal sealed partial class BasicModelConverter
{
    /// <summary>
    /// The objects converted so far, by their source object, so that each source is converted once.
    /// </summary>
    private readonly Dictionary<object, object> _converted = new(ReferenceEqualityComparer.Instance);

    /// <summary>
    /// Converts a stat attribute by copying its id and value. The attribute has no outgoing
    /// references here, so this overload never recurses.
    /// </summary>
    private Persistence.BasicModel.StatAttribute Convert(global::RENVOLOR.AttributeSystem.StatAttribute source)
    {
        // The lookup uses the reference comparer of _converted, so overridden Equals or
        // GetHashCode on the source are ignored. Two distinct attributes with equal values get
        // separate targets. The same instance asked for twice returns the first target, even if
        // its Value changed in between.
        if (_converted.TryGetValue(source, out var converted))
        {
            // The cast assumes the entry was stored by this overload. If the same object had been
            // registered by an overload with another target type, this line would throw
            // InvalidCastException.
            return (Persistence.BasicModel.StatAttribute)converted;
        }

        var target = new Persistence.BasicModel.StatAttribute();
        // Registration comes before any field is set, as in every overload of this class. Calls on
        // one instance must not overlap, because the map is a plain Dictionary with no locking.
        _converted.Add(source, target);
        // The id comes from the GetId() call, while some other overloads below read an Id property
        // directly.
        target.Id = source.GetId();
        target.Value = source.Value;
        return target;
    }

    /// <summary>
    /// Converts a chat server endpoint. If several endpoints share one GameClientDefinition
    /// instance, a conversion that reaches that client again finds it already registered and reuses
    /// its target.
    /// </summary>
    private Persistence.BasicModel.ChatServerEndpoint Convert(global::RENVOLOR.DataModel.Configuration.ChatServerEndpoint source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ChatServerEndpoint)converted;
        }

        var target = new Persistence.BasicModel.ChatServerEndpoint();
        // Add cannot collide here because TryGetValue has just failed for this key, provided
        // nothing else touches the map between the two calls.
        _converted.Add(source, target);
        target.Id = source.GetId();
        // The cast targets the domain type because the target property is typed that way, so the
        // returned object must be an instance of it or the cast throws. The nullable cast lets a
        // null result through, and the ! only silences the compiler's null warning without adding
        // a runtime check.
        target.Client = (global::RENVOLOR.DataModel.Configuration.GameClientDefinition?)ConvertObject(source.Client)!;
        target.NetworkPort = source.NetworkPort;
        return target;
    }

    /// <summary>
    /// Converts an enter gate: its level requirement, number and corner coordinates are copied, and
    /// the exit gate it leads to is converted. Two enter gates that point at the same ExitGate
    /// instance end up pointing at one converted exit gate.
    /// </summary>
    private Persistence.BasicModel.EnterGate Convert(global::RENVOLOR.DataModel.Configuration.EnterGate source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.EnterGate)converted;
        }

        var target = new Persistence.BasicModel.EnterGate();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.LevelRequirement = source.LevelRequirement;
        target.Number = source.Number;
        // The ExitGate can also be reached from a map's ExitGates list, a WarpInfo, a duel area or
        // a mini game entrance. Whichever path gets there first creates the target, and later
        // paths receive it from the lookup.
        target.TargetGate = (global::RENVOLOR.DataModel.Configuration.ExitGate?)ConvertObject(source.TargetGate)!;
        // The coordinates pass through unchanged, and nothing here checks that X1 is not greater
        // than X2 or Y1 not greater than Y2.
        target.X1 = source.X1;
        target.X2 = source.X2;
        target.Y1 = source.Y1;
        target.Y2 = source.Y2;
        return target;
    }

    /// <summary>
    /// Converts an exit gate together with the map it belongs to. The map link is a back reference:
    /// a map lists its exit gates, and each gate names its map.
    /// </summary>
    private Persistence.BasicModel.ExitGate Convert(global::RENVOLOR.DataModel.Configuration.ExitGate source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ExitGate)converted;
        }

        var target = new Persistence.BasicModel.ExitGate();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Direction = source.Direction;
        target.IsSpawnGate = source.IsSpawnGate;
        // Trace: Convert(map M) registers tM and walks M.ExitGates, reaching gate G. Convert(G)
        // registers tG and gets here with G.Map == M. A conversion that reaches M again now finds
        // tM in _converted, so tG.Map becomes tM, whose collections may still be half filled,
        // instead of starting M a second time.
        target.Map = (global::RENVOLOR.DataModel.Configuration.GameMapDefinition?)ConvertObject(source.Map)!;
        target.X1 = source.X1;
        target.X2 = source.X2;
        target.Y1 = source.Y1;
        target.Y2 = source.Y2;
        return target;
    }

    /// <summary>
    /// Converts a game server endpoint. Both ports are copied as they are, with no range check, and
    /// the client definition is shared through the lookup like the chat endpoint's.
    /// </summary>
    private Persistence.BasicModel.GameServerEndpoint Convert(global::RENVOLOR.DataModel.Configuration.GameServerEndpoint source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.GameServerEndpoint)converted;
        }

        var target = new Persistence.BasicModel.GameServerEndpoint();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AlternativePublishedPort = source.AlternativePublishedPort;
        target.Client = (global::RENVOLOR.DataModel.Configuration.GameClientDefinition?)ConvertObject(source.Client)!;
        target.NetworkPort = source.NetworkPort;
        return target;
    }

    /// <summary>
    /// Converts a guild, including its hostility and alliance links to other guilds and its
    /// members. The Id comes from a property, not GetId(), and it is assigned only after both guild
    /// links are converted.
    /// </summary>
    private Persistence.BasicModel.Guild Convert(global::RENVOLOR.DataModel.Entities.Guild source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.Guild)converted;
        }

        var target = new Persistence.BasicModel.Guild();
        _converted.Add(source, target);
        // The four scalars are set before the recursive guild calls. A cycle that leads back to
        // this guild therefore sees Name, Logo, Score and Notice filled in, but not yet Id.
        target.Name = source.Name;
        target.Logo = source.Logo;
        target.Score = source.Score;
        target.Notice = source.Notice;
        // Trace: guild A is hostile to B and B to A. Convert(A) registers tA and reaches B here.
        // Convert(B) registers tB, and B.Hostility leads back to A, which is already registered,
        // so tB.Hostility = tA. Then tA.Hostility = tB. Both end up cross-linked, and neither loop
        // repeats.
        target.Hostility = (global::RENVOLOR.Interfaces.Guild?)ConvertObject(source.Hostility)!;
        target.AllianceGuild = (global::RENVOLOR.Interfaces.Guild?)ConvertObject(source.AllianceGuild)!;
        // From here on, tA carries its Id. Any target that linked to it earlier holds the same
        // instance, so it sees the Id as well.
        target.Id = source.Id;
        // A null member list leaves target.Members as the new target built it, and an empty list
        // adds nothing. Members are added in source enumeration order.
        if (source.Members != null)
        {
            foreach (var x in source.Members)
            {
                target.Members.Add((global::RENVOLOR.DataModel.Entities.GuildMember)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts an option whose effect can grow with level. Its per-level entries, option type and
    /// power-up definition are converted, and the level type, weight, number and sub type are
    /// copied.
    /// </summary>
    private Persistence.BasicModel.IncreasableItemOption Convert(global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.IncreasableItemOption)converted;
        }

        var target = new Persistence.BasicModel.IncreasableItemOption();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.LevelType = source.LevelType;
        target.Weight = source.Weight;
        // Entries keep their source order. If the same ItemOptionOfLevel instance appears twice in
        // the list, the same target is added twice, because the second call hits the lookup.
        if (source.LevelDependentOptions != null)
        {
            foreach (var x in source.LevelDependentOptions)
            {
                target.LevelDependentOptions.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel)ConvertObject(x)!);
            }
        }

        target.Number = source.Number;
        // Many options usually share a few ItemOptionType instances, and each shared instance is
        // converted once and reused here.
        target.OptionType = (global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType?)ConvertObject(source.OptionType)!;
        target.PowerUpDefinition = (global::RENVOLOR.DataModel.Attributes.PowerUpDefinition?)ConvertObject(source.PowerUpDefinition)!;
        target.SubOptionType = source.SubOptionType;
        return target;
    }

    /// <summary>
    /// Converts a drop group tied to a source item. It copies chances, item and monster level
    /// bounds, the money amount and the drop effect, then converts the monster and the possible
    /// items. No bound is checked against its counterpart, so MinimumLevel may exceed MaximumLevel
    /// and is copied as given.
    /// </summary>
    private Persistence.BasicModel.ItemDropItemGroup Convert(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemDropItemGroup)converted;
        }

        var target = new Persistence.BasicModel.ItemDropItemGroup();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Chance = source.Chance;
        target.Description = source.Description;
        target.DropEffect = source.DropEffect;
        target.ExcellentOptionsAddChance = source.ExcellentOptionsAddChance;
        target.ExcellentOptionsMaximumOptionsPerItem = source.ExcellentOptionsMaximumOptionsPerItem;
        target.ItemLevel = source.ItemLevel;
        target.ItemType = source.ItemType;
        target.MaximumLevel = source.MaximumLevel;
        target.MaximumMonsterLevel = source.MaximumMonsterLevel;
        target.MinimumLevel = source.MinimumLevel;
        target.MinimumMonsterLevel = source.MinimumMonsterLevel;
        target.MoneyAmount = source.MoneyAmount;
        // The monster is converted before PossibleItems. Converting the monster can reach deep
        // into the graph through its drop groups and quests, so by the time the list below runs,
        // many item definitions may already be registered.
        target.Monster = (global::RENVOLOR.DataModel.Configuration.MonsterDefinition?)ConvertObject(source.Monster)!;
        target.RequiredCharacterLevel = source.RequiredCharacterLevel;
        target.SourceItemLevel = source.SourceItemLevel;
        // A null list is skipped, so the target keeps whatever PossibleItems collection it was
        // constructed with.
        if (source.PossibleItems != null)
        {
            foreach (var x in source.PossibleItems)
            {
                target.PossibleItems.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a guild's castle siege registration by copying scalars only. GuildId is kept as a
    /// plain value rather than converted to a guild object, so this overload never recurses.
    /// </summary>
    private Persistence.BasicModel.CastleSiegeGuildRegistration Convert(global::RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.CastleSiegeGuildRegistration)converted;
        }

        var target = new Persistence.BasicModel.CastleSiegeGuildRegistration();
        _converted.Add(source, target);
        target.GuildId = source.GuildId;
        target.GuildName = source.GuildName;
        target.Id = source.Id;
        target.Marks = source.Marks;
        target.RegistrationOrder = source.RegistrationOrder;
        return target;
    }

    /// <summary>
    /// Converts a castle siege NPC placement. It copies side, direction, instance id, spawn
    /// coordinates and the persistence flag, and converts the monster definition it spawns.
    /// </summary>
    private Persistence.BasicModel.CastleSiegeNpcDefinition Convert(global::RENVOLOR.DataModel.Configuration.CastleSiegeNpcDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.CastleSiegeNpcDefinition)converted;
        }

        var target = new Persistence.BasicModel.CastleSiegeNpcDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.DefaultSide = source.DefaultSide;
        target.Direction = source.Direction;
        target.InstanceId = source.InstanceId;
        target.IsPersistedToDatabase = source.IsPersistedToDatabase;
        // Many NPC placements can share one MonsterDefinition instance, and the lookup maps all of
        // them to one converted monster.
        target.MonsterDefinition = (global::RENVOLOR.DataModel.Configuration.MonsterDefinition?)ConvertObject(source.MonsterDefinition)!;
        target.SpawnX = source.SpawnX;
        target.SpawnY = source.SpawnY;
        return target;
    }

    /// <summary>
    /// Converts the runtime state of a castle siege NPC. The monster is referenced by
    /// MonsterNumber, a plain value, so nothing here recurses and no MonsterDefinition is pulled
    /// in.
    /// </summary>
    private Persistence.BasicModel.CastleSiegeNpcState Convert(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.CastleSiegeNpcState)converted;
        }

        var target = new Persistence.BasicModel.CastleSiegeNpcState();
        _converted.Add(source, target);
        target.CurrentHp = source.CurrentHp;
        target.DefenseLevel = source.DefenseLevel;
        target.Id = source.Id;
        target.InstanceId = source.InstanceId;
        target.LifeLevel = source.LifeLevel;
        target.MonsterNumber = source.MonsterNumber;
        target.RegenLevel = source.RegenLevel;
        return target;
    }

    /// <summary>
    /// Converts a pending siege reward. The character and item are held only by id values, so the
    /// result carries no object links.
    /// </summary>
    private Persistence.BasicModel.CastleSiegePendingReward Convert(global::RENVOLOR.DataModel.Entities.CastleSiegePendingReward source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.CastleSiegePendingReward)converted;
        }

        var target = new Persistence.BasicModel.CastleSiegePendingReward();
        _converted.Add(source, target);
        target.CharacterId = source.CharacterId;
        target.Id = source.Id;
        target.ItemDefinitionId = source.ItemDefinitionId;
        return target;
    }

    /// <summary>
    /// Converts one schedule entry. DayOfWeek, Hour, Minute and State are copied as given; an Hour
    /// of 25 would pass through unchanged, because no range is checked here.
    /// </summary>
    private Persistence.BasicModel.CastleSiegeStateScheduleEntry Convert(global::RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.CastleSiegeStateScheduleEntry)converted;
        }

        var target = new Persistence.BasicModel.CastleSiegeStateScheduleEntry();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.DayOfWeek = source.DayOfWeek;
        target.Hour = source.Hour;
        target.Minute = source.Minute;
        target.State = source.State;
        return target;
    }

    /// <summary>
    /// Converts an upgrade tier by copying its level, jewel count, zen cost and value. No ordering
    /// between tiers is checked or enforced here.
    /// </summary>
    private Persistence.BasicModel.CastleSiegeUpgradeDefinition Convert(global::RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.CastleSiegeUpgradeDefinition)converted;
        }

        var target = new Persistence.BasicModel.CastleSiegeUpgradeDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Level = source.Level;
        target.RequiredJewelOfGuardianCount = source.RequiredJewelOfGuardianCount;
        target.RequiredZen = source.RequiredZen;
        target.Value = source.Value;
        return target;
    }

    /// <summary>
    /// Converts a rectangular siege zone by copying its id and its two corner coordinates as they
    /// are.
    /// </summary>
    private Persistence.BasicModel.CastleSiegeZoneDefinition Convert(global::RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.CastleSiegeZoneDefinition)converted;
        }

        var target = new Persistence.BasicModel.CastleSiegeZoneDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.X1 = source.X1;
        target.X2 = source.X2;
        target.Y1 = source.Y1;
        target.Y2 = source.Y2;
        return target;
    }

    /// <summary>
    /// Converts a character and everything it reaches: class, current map, inventory, attributes,
    /// drop groups, learned skills, letters and quest states. The class and map lead on into the
    /// game configuration graph, so the first character converted on a fresh converter can pull in
    /// a large part of it. Later characters then mostly hit the lookup.
    /// </summary>
    private Persistence.BasicModel.Character Convert(global::RENVOLOR.DataModel.Entities.Character source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.Character)converted;
        }

        var target = new Persistence.BasicModel.Character();
        _converted.Add(source, target);
        // The class is converted first. If several characters share one CharacterClass instance,
        // they share its target, and the second character finds it already registered.
        target.CharacterClass = (global::RENVOLOR.DataModel.Configuration.CharacterClass?)ConvertObject(source.CharacterClass)!;
        target.CharacterSlot = source.CharacterSlot;
        target.CharacterStatus = source.CharacterStatus;
        target.CreateDate = source.CreateDate;
        target.CurrentMap = (global::RENVOLOR.DataModel.Configuration.GameMapDefinition?)ConvertObject(source.CurrentMap)!;
        target.Experience = source.Experience;
        target.Id = source.Id;
        // The inventory chain runs ItemStorage, then Item, then ItemDefinition, then slot type,
        // skill and price definition. Each level adds a stack frame, so recursion depth follows
        // how deep this graph goes.
        target.Inventory = (global::RENVOLOR.DataModel.Entities.ItemStorage?)ConvertObject(source.Inventory)!;
        target.InventoryExtensions = source.InventoryExtensions;
        target.IsStoreOpened = source.IsStoreOpened;
        target.KeyConfiguration = source.KeyConfiguration;
        target.LevelUpPoints = source.LevelUpPoints;
        target.MasterExperience = source.MasterExperience;
        target.MasterLevelUpPoints = source.MasterLevelUpPoints;
        target.MuHelperConfiguration = source.MuHelperConfiguration;
        target.Name = source.Name;
        target.PlayerKillCount = source.PlayerKillCount;
        target.Pose = source.Pose;
        target.PositionX = source.PositionX;
        target.PositionY = source.PositionY;
        target.State = source.State;
        target.StateRemainingSeconds = source.StateRemainingSeconds;
        target.StoreName = source.StoreName;
        target.UsedFruitPoints = source.UsedFruitPoints;
        target.UsedNegFruitPoints = source.UsedNegFruitPoints;
        // Each collection below is processed only when the source list is non-null, and in the
        // order written. Which collection first reaches a shared object decides where that
        // object's target is created, but the resulting target is the same either way.
        if (source.Attributes != null)
        {
            foreach (var x in source.Attributes)
            {
                target.Attributes.Add((global::RENVOLOR.AttributeSystem.StatAttribute)ConvertObject(x)!);
            }
        }

        if (source.DropItemGroups != null)
        {
            foreach (var x in source.DropItemGroups)
            {
                target.DropItemGroups.Add((global::RENVOLOR.DataModel.Configuration.DropItemGroup)ConvertObject(x)!);
            }
        }

        if (source.LearnedSkills != null)
        {
            foreach (var x in source.LearnedSkills)
            {
                target.LearnedSkills.Add((global::RENVOLOR.DataModel.Entities.SkillEntry)ConvertObject(x)!);
            }
        }

        // Only letter headers are attached to the character. Letter bodies are converted by their
        // own overload, which links a body to its header through the same lookup.
        if (source.Letters != null)
        {
            foreach (var x in source.Letters)
            {
                target.Letters.Add((global::RENVOLOR.Interfaces.LetterHeader)ConvertObject(x)!);
            }
        }

        if (source.QuestStates != null)
        {
            foreach (var x in source.QuestStates)
            {
                target.QuestStates.Add((global::RENVOLOR.DataModel.Entities.CharacterQuestState)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a character class with its combo, home map, next-generation class and attribute
    /// lists. The next-generation link can chain through several classes, and the early
    /// registration keeps that chain finite even if it loops.
    /// </summary>
    private Persistence.BasicModel.CharacterClass Convert(global::RENVOLOR.DataModel.Configuration.CharacterClass source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.CharacterClass)converted;
        }

        var target = new Persistence.BasicModel.CharacterClass();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.CanGetCreated = source.CanGetCreated;
        // Trace: class A has ComboDefinition C, whose steps name skills. Convert(C) converts steps
        // and then skills, and a skill's QualifiedCharacters list may include A. That path finds
        // tA registered and returns it, even though tA's HomeMap and lists are not set yet.
        target.ComboDefinition = (global::RENVOLOR.DataModel.Configuration.SkillComboDefinition?)ConvertObject(source.ComboDefinition)!;
        target.CreationAllowedFlag = source.CreationAllowedFlag;
        target.FruitCalculation = source.FruitCalculation;
        target.HomeMap = (global::RENVOLOR.DataModel.Configuration.GameMapDefinition?)ConvertObject(source.HomeMap)!;
        target.IntroducedIn = source.IntroducedIn;
        target.IsActive = source.IsActive;
        target.IsMasterClass = source.IsMasterClass;
        target.LevelRequirementByCreation = source.LevelRequirementByCreation;
        target.LevelWarpRequirementReductionPercent = source.LevelWarpRequirementReductionPercent;
        target.Name = source.Name;
        // With A.NextGenerationClass = B, Convert(A) registers tA and reaches B. If
        // B.NextGenerationClass were A again, that lookup returns tA and the chain stops.
        // Otherwise it continues until a null link.
        target.NextGenerationClass = (global::RENVOLOR.DataModel.Configuration.CharacterClass?)ConvertObject(source.NextGenerationClass)!;
        target.Number = source.Number;
        // Each list is filled only when non-null, in source order, and shared entries are reused
        // through the lookup.
        if (source.AttributeCombinations != null)
        {
            foreach (var x in source.AttributeCombinations)
            {
                target.AttributeCombinations.Add((global::RENVOLOR.AttributeSystem.AttributeRelationship)ConvertObject(x)!);
            }
        }

        if (source.BaseAttributeValues != null)
        {
            foreach (var x in source.BaseAttributeValues)
            {
                target.BaseAttributeValues.Add((global::RENVOLOR.AttributeSystem.ConstValueAttribute)ConvertObject(x)!);
            }
        }

        if (source.StatAttributes != null)
        {
            foreach (var x in source.StatAttributes)
            {
                target.StatAttributes.Add((global::RENVOLOR.DataModel.Configuration.StatAttributeDefinition)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a character's quest progress for one group. It holds its active and last finished
    /// quest and a kill-count state per requirement.
    /// </summary>
    private Persistence.BasicModel.CharacterQuestState Convert(global::RENVOLOR.DataModel.Entities.CharacterQuestState source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.CharacterQuestState)converted;
        }

        var target = new Persistence.BasicModel.CharacterQuestState();
        _converted.Add(source, target);
        target.Id = source.GetId();
        // If ActiveQuest and LastFinishedQuest are the same QuestDefinition instance, the second
        // conversion hits the lookup and both properties point at one target.
        target.ActiveQuest = (global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition?)ConvertObject(source.ActiveQuest)!;
        target.ClientActionPerformed = source.ClientActionPerformed;
        target.Group = source.Group;
        target.LastFinishedQuest = (global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition?)ConvertObject(source.LastFinishedQuest)!;
        // Each state refers to a QuestMonsterKillRequirement. When that requirement also sits in a
        // converted QuestDefinition's RequiredMonsterKills, both places end up sharing one
        // requirement target.
        if (source.RequirementStates != null)
        {
            foreach (var x in source.RequirementStates)
            {
                target.RequirementStates.Add((global::RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a chat server definition. Its timeouts, intervals, connection limit, description
    /// and server id are copied, and each endpoint is converted together with its client.
    /// </summary>
    private Persistence.BasicModel.ChatServerDefinition Convert(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ChatServerDefinition)converted;
        }

        var target = new Persistence.BasicModel.ChatServerDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.ClientCleanUpInterval = source.ClientCleanUpInterval;
        target.ClientTimeout = source.ClientTimeout;
        target.Description = source.Description;
        target.MaximumConnections = source.MaximumConnections;
        target.RoomCleanUpInterval = source.RoomCleanUpInterval;
        target.ServerId = source.ServerId;
        // A null endpoint list is skipped; otherwise endpoints are added in source order, each
        // through its own overload.
        if (source.Endpoints != null)
        {
            foreach (var x in source.Endpoints)
            {
                target.Endpoints.Add((global::RENVOLOR.DataModel.Configuration.ChatServerEndpoint)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts one requirement of a combination bonus: the minimum count, the option type reached
    /// through the lookup, and the sub option type.
    /// </summary>
    private Persistence.BasicModel.CombinationBonusRequirement Convert(global::RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.CombinationBonusRequirement)converted;
        }

        var target = new Persistence.BasicModel.CombinationBonusRequirement();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.MinimumCount = source.MinimumCount;
        target.OptionType = (global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType?)ConvertObject(source.OptionType)!;
        target.SubOptionType = source.SubOptionType;
        return target;
    }

    /// <summary>
    /// Converts a configuration update record by copying its key, name, description, version and
    /// three timestamps, with no references to follow.
    /// </summary>
    private Persistence.BasicModel.ConfigurationUpdate Convert(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ConfigurationUpdate)converted;
        }

        var target = new Persistence.BasicModel.ConfigurationUpdate();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.CreatedAt = source.CreatedAt;
        target.Description = source.Description;
        target.InstalledAt = source.InstalledAt;
        target.Key = source.Key;
        target.Name = source.Name;
        target.UpdatedAt = source.UpdatedAt;
        target.Version = source.Version;
        return target;
    }

    /// <summary>
    /// Converts the update state, which holds only an id and the initialization key.
    /// </summary>
    private Persistence.BasicModel.ConfigurationUpdateState Convert(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdateState source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ConfigurationUpdateState)converted;
        }

        var target = new Persistence.BasicModel.ConfigurationUpdateState();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.InitializationKey = source.InitializationKey;
        return target;
    }

    /// <summary>
    /// Converts a connect server definition. Limits, ports, patch data and timeouts are copied, and
    /// the client definition is converted. The Id is read from a property rather than GetId().
    /// </summary>
    private Persistence.BasicModel.ConnectServerDefinition Convert(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ConnectServerDefinition)converted;
        }

        var target = new Persistence.BasicModel.ConnectServerDefinition();
        _converted.Add(source, target);
        // None of the connection or request limits are validated here, so a zero or negative value
        // is stored as it is.
        target.CheckMaxConnectionsPerAddress = source.CheckMaxConnectionsPerAddress;
        target.Client = (global::RENVOLOR.DataModel.Configuration.GameClientDefinition?)ConvertObject(source.Client)!;
        target.ClientListenerPort = source.ClientListenerPort;
        target.CurrentPatchVersion = source.CurrentPatchVersion;
        target.Description = source.Description;
        target.DisconnectOnUnknownPacket = source.DisconnectOnUnknownPacket;
        target.Id = source.Id;
        target.ListenerBacklog = source.ListenerBacklog;
        target.MaxConnections = source.MaxConnections;
        target.MaxConnectionsPerAddress = source.MaxConnectionsPerAddress;
        target.MaxFtpRequests = source.MaxFtpRequests;
        target.MaxIpRequests = source.MaxIpRequests;
        target.MaxServerListRequests = source.MaxServerListRequests;
        target.MaximumReceiveSize = source.MaximumReceiveSize;
        target.PatchAddress = source.PatchAddress;
        target.ServerId = source.ServerId;
        target.Timeout = source.Timeout;
        return target;
    }

    /// <summary>
    /// Converts a constant-value attribute: its value and aggregate type are copied, and its
    /// attribute definition is converted through the lookup.
    /// </summary>
    private Persistence.BasicModel.ConstValueAttribute Convert(global::RENVOLOR.AttributeSystem.ConstValueAttribute source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ConstValueAttribute)converted;
        }

        var target = new Persistence.BasicModel.ConstValueAttribute();
        _converted.Add(source, target);
        target.Id = source.GetId();
        // Attribute definitions are shared widely by classes, items, skills and formulas. The
        // first path to reach one creates its target, and every later path reuses it.
        target.Definition = (global::RENVOLOR.AttributeSystem.AttributeDefinition?)ConvertObject(source.Definition)!;
        target.Value = source.Value;
        target.AggregateType = source.AggregateType;
        return target;
    }

    /// <summary>
    /// Converts the Crywolf event state. The occupied and running flags and the two timestamps are
    /// copied, and the Id comes from a property.
    /// </summary>
    private Persistence.BasicModel.CrywolfData Convert(global::RENVOLOR.DataModel.Entities.CrywolfData source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.CrywolfData)converted;
        }

        var target = new Persistence.BasicModel.CrywolfData();
        _converted.Add(source, target);
        target.Id = source.Id;
        target.IsOccupied = source.IsOccupied;
        target.IsWarRunning = source.IsWarRunning;
        target.LastBattleEnd = source.LastBattleEnd;
        target.WarStart = source.WarStart;
        return target;
    }

    /// <summary>
    /// Converts a general drop group. It copies only the fields shown: chance, description,
    /// excellent option settings, item level and type, and monster level bounds. The item-level
    /// bounds, money amount, drop effect and character level copied by the ItemDropItemGroup
    /// overload are not set here.
    /// </summary>
    private Persistence.BasicModel.DropItemGroup Convert(global::RENVOLOR.DataModel.Configuration.DropItemGroup source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.DropItemGroup)converted;
        }

        var target = new Persistence.BasicModel.DropItemGroup();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Chance = source.Chance;
        target.Description = source.Description;
        target.ExcellentOptionsAddChance = source.ExcellentOptionsAddChance;
        target.ExcellentOptionsMaximumOptionsPerItem = source.ExcellentOptionsMaximumOptionsPerItem;
        target.ItemLevel = source.ItemLevel;
        target.ItemType = source.ItemType;
        target.MaximumMonsterLevel = source.MaximumMonsterLevel;
        target.MinimumMonsterLevel = source.MinimumMonsterLevel;
        // The monster link is converted before PossibleItems, matching the ItemDropItemGroup
        // overload.
        target.Monster = (global::RENVOLOR.DataModel.Configuration.MonsterDefinition?)ConvertObject(source.Monster)!;
        // Duplicate items in the source list become duplicate references to one converted
        // definition.
        if (source.PossibleItems != null)
        {
            foreach (var x in source.PossibleItems)
            {
                target.PossibleItems.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a duel arena with its index and three gates. If the two player gates or the
    /// spectator gate are the same ExitGate instance, they collapse to one target.
    /// </summary>
    private Persistence.BasicModel.DuelArea Convert(global::RENVOLOR.DataModel.Configuration.DuelArea source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.DuelArea)converted;
        }

        var target = new Persistence.BasicModel.DuelArea();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.FirstPlayerGate = (global::RENVOLOR.DataModel.Configuration.ExitGate?)ConvertObject(source.FirstPlayerGate)!;
        target.Index = source.Index;
        target.SecondPlayerGate = (global::RENVOLOR.DataModel.Configuration.ExitGate?)ConvertObject(source.SecondPlayerGate)!;
        target.SpectatorsGate = (global::RENVOLOR.DataModel.Configuration.ExitGate?)ConvertObject(source.SpectatorsGate)!;
        return target;
    }

    /// <summary>
    /// Converts the duel settings: fee, score and spectator limits, minimum level, exit gate and
    /// arena list.
    /// </summary>
    private Persistence.BasicModel.DuelConfiguration Convert(global::RENVOLOR.DataModel.Configuration.DuelConfiguration source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.DuelConfiguration)converted;
        }

        var target = new Persistence.BasicModel.DuelConfiguration();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.EntranceFee = source.EntranceFee;
        // Trace: if Exit is gate E and an arena's SpectatorsGate is also E, this line creates tE.
        // The arena conversion below then finds E registered and links the same tE.
        target.Exit = (global::RENVOLOR.DataModel.Configuration.ExitGate?)ConvertObject(source.Exit)!;
        target.MaximumScore = source.MaximumScore;
        target.MaximumSpectatorsPerDuelRoom = source.MaximumSpectatorsPerDuelRoom;
        target.MinimumCharacterLevel = source.MinimumCharacterLevel;
        if (source.DuelAreas != null)
        {
            foreach (var x in source.DuelAreas)
            {
                target.DuelAreas.Add((global::RENVOLOR.DataModel.Configuration.DuelArea)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a friend entry by copying only ids and the two status flags, so it has no object
    /// links to follow.
    /// </summary>
    private Persistence.BasicModel.Friend Convert(global::RENVOLOR.Interfaces.Friend source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.Friend)converted;
        }

        var target = new Persistence.BasicModel.Friend();
        _converted.Add(source, target);
        target.Id = source.Id;
        target.CharacterId = source.CharacterId;
        target.FriendId = source.FriendId;
        target.Accepted = source.Accepted;
        target.RequestOpen = source.RequestOpen;
        return target;
    }

    /// <summary>
    /// Converts a game client definition. Its description, episode, language, season, serial and
    /// version are copied. Endpoints and connect servers that share one client instance share this
    /// target.
    /// </summary>
    private Persistence.BasicModel.GameClientDefinition Convert(global::RENVOLOR.DataModel.Configuration.GameClientDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.GameClientDefinition)converted;
        }

        var target = new Persistence.BasicModel.GameClientDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Description = source.Description;
        target.Episode = source.Episode;
        target.Language = source.Language;
        target.Season = source.Season;
        target.Serial = source.Serial;
        target.Version = source.Version;
        return target;
    }

    /// <summary>
    /// Converts the root game configuration. Every scalar and single reference is set first, then
    /// each list in the order written. Lists processed early create shared targets that later lists
    /// and nested objects reuse. For example, a map reached through a class's HomeMap in the
    /// CharacterClasses loop is already registered when the Maps loop reaches it.
    /// </summary>
    private Persistence.BasicModel.GameConfiguration Convert(global::RENVOLOR.DataModel.Configuration.GameConfiguration source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.GameConfiguration)converted;
        }

        var target = new Persistence.BasicModel.GameConfiguration();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AncientDropLevelBonus = source.AncientDropLevelBonus;
        target.AreaSkillHitsPlayer = source.AreaSkillHitsPlayer;
        // The cash shop and castle siege configurations are converted through ConvertObject like
        // every other reference, and their targets are registered under their own source objects.
        target.CashShopConfiguration = (global::RENVOLOR.DataModel.Configuration.CashShopConfiguration?)ConvertObject(source.CashShopConfiguration)!;
        target.CastleSiegeConfiguration = (global::RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration?)ConvertObject(source.CastleSiegeConfiguration)!;
        target.CharacterNameRegex = source.CharacterNameRegex;
        target.ClampMoneyOnPickup = source.ClampMoneyOnPickup;
        target.DamagePerOneItemDurability = source.DamagePerOneItemDurability;
        target.DamagePerOnePetDurability = source.DamagePerOnePetDurability;
        // Converting DuelConfiguration here converts its exit gate, and from there the gate's map.
        // So a whole map can be created before any list loop has started.
        target.DuelConfiguration = (global::RENVOLOR.DataModel.Configuration.DuelConfiguration?)ConvertObject(source.DuelConfiguration)!;
        target.ExcellentDropLevelBonus = source.ExcellentDropLevelBonus;
        target.ExcellentItemDropLevelDelta = source.ExcellentItemDropLevelDelta;
        target.ExperienceFormula = source.ExperienceFormula;
        target.ExperienceRate = source.ExperienceRate;
        target.HitsPerOneItemDurability = source.HitsPerOneItemDurability;
        target.InfoRange = source.InfoRange;
        target.ItemDropDuration = source.ItemDropDuration;
        target.LetterSendPrice = source.LetterSendPrice;
        target.MasterExperienceFormula = source.MasterExperienceFormula;
        target.MasterExperienceRate = source.MasterExperienceRate;
        target.MaximumCharactersPerAccount = source.MaximumCharactersPerAccount;
        target.MaximumInventoryMoney = source.MaximumInventoryMoney;
        target.MaximumItemOptionLevelDrop = source.MaximumItemOptionLevelDrop;
        target.MaximumLetters = source.MaximumLetters;
        target.MaximumLevel = source.MaximumLevel;
        target.MaximumMasterLevel = source.MaximumMasterLevel;
        target.MaximumPartySize = source.MaximumPartySize;
        target.MaximumPasswordLength = source.MaximumPasswordLength;
        target.MaximumVaultMoney = source.MaximumVaultMoney;
        target.MinimumMonsterLevelForMasterExperience = source.MinimumMonsterLevelForMasterExperience;
        target.MoneyDropDuration = source.MoneyDropDuration;
        target.PreventExperienceOverflow = source.PreventExperienceOverflow;
        target.RecoveryInterval = source.RecoveryInterval;
        target.ShouldDropMoney = source.ShouldDropMoney;
        // A null list is skipped, leaving the target's collection as constructed, and an empty
        // list adds nothing. The same rule holds for every list below.
        if (source.Attributes != null)
        {
            foreach (var x in source.Attributes)
            {
                target.Attributes.Add((global::RENVOLOR.AttributeSystem.AttributeDefinition)ConvertObject(x)!);
            }
        }

        if (source.CharacterClasses != null)
        {
            foreach (var x in source.CharacterClasses)
            {
                // Classes come before Items and Maps. Any map or item a class reaches is created
                // on this pass, and the later loops only collect the existing targets.
                target.CharacterClasses.Add((global::RENVOLOR.DataModel.Configuration.CharacterClass)ConvertObject(x)!);
            }
        }

        if (source.DropItemGroups != null)
        {
            foreach (var x in source.DropItemGroups)
            {
                target.DropItemGroups.Add((global::RENVOLOR.DataModel.Configuration.DropItemGroup)ConvertObject(x)!);
            }
        }

        if (source.GlobalAttributeCombinations != null)
        {
            foreach (var x in source.GlobalAttributeCombinations)
            {
                target.GlobalAttributeCombinations.Add((global::RENVOLOR.AttributeSystem.AttributeRelationship)ConvertObject(x)!);
            }
        }

        if (source.GlobalBaseAttributeValues != null)
        {
            foreach (var x in source.GlobalBaseAttributeValues)
            {
                target.GlobalBaseAttributeValues.Add((global::RENVOLOR.AttributeSystem.ConstValueAttribute)ConvertObject(x)!);
            }
        }

        if (source.ItemLevelBonusTables != null)
        {
            foreach (var x in source.ItemLevelBonusTables)
            {
                target.ItemLevelBonusTables.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable)ConvertObject(x)!);
            }
        }

        if (source.ItemOptionCombinationBonuses != null)
        {
            foreach (var x in source.ItemOptionCombinationBonuses)
            {
                target.ItemOptionCombinationBonuses.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus)ConvertObject(x)!);
            }
        }

        if (source.ItemOptionTypes != null)
        {
            foreach (var x in source.ItemOptionTypes)
            {
                target.ItemOptionTypes.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType)ConvertObject(x)!);
            }
        }

        if (source.ItemOptions != null)
        {
            foreach (var x in source.ItemOptions)
            {
                target.ItemOptions.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition)ConvertObject(x)!);
            }
        }

        if (source.ItemPriceDefinitions != null)
        {
            foreach (var x in source.ItemPriceDefinitions)
            {
                target.ItemPriceDefinitions.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition)ConvertObject(x)!);
            }
        }

        if (source.ItemSetGroups != null)
        {
            foreach (var x in source.ItemSetGroups)
            {
                target.ItemSetGroups.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup)ConvertObject(x)!);
            }
        }

        if (source.ItemSlotTypes != null)
        {
            foreach (var x in source.ItemSlotTypes)
            {
                target.ItemSlotTypes.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemSlotType)ConvertObject(x)!);
            }
        }

        if (source.ItemStatProfiles != null)
        {
            foreach (var x in source.ItemStatProfiles)
            {
                target.ItemStatProfiles.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemStatProfile)ConvertObject(x)!);
            }
        }

        if (source.Items != null)
        {
            foreach (var x in source.Items)
            {
                // Items appear both here and inside drop groups, crafting settings and quest
                // requirements. The lookup keeps one target per ItemDefinition instance whichever
                // list reaches it first.
                target.Items.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition)ConvertObject(x)!);
            }
        }

        if (source.JewelMixes != null)
        {
            foreach (var x in source.JewelMixes)
            {
                target.JewelMixes.Add((global::RENVOLOR.DataModel.Configuration.JewelMix)ConvertObject(x)!);
            }
        }

        if (source.MagicEffects != null)
        {
            foreach (var x in source.MagicEffects)
            {
                target.MagicEffects.Add((global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition)ConvertObject(x)!);
            }
        }

        if (source.Maps != null)
        {
            foreach (var x in source.Maps)
            {
                // A map already created through a class home map or a gate is returned from the
                // lookup and added here, so the list holds the same instance that the other links
                // point at.
                target.Maps.Add((global::RENVOLOR.DataModel.Configuration.GameMapDefinition)ConvertObject(x)!);
            }
        }

        if (source.MasterSkillRoots != null)
        {
            foreach (var x in source.MasterSkillRoots)
            {
                target.MasterSkillRoots.Add((global::RENVOLOR.DataModel.Configuration.MasterSkillRoot)ConvertObject(x)!);
            }
        }

        if (source.MiniGameDefinitions != null)
        {
            foreach (var x in source.MiniGameDefinitions)
            {
                target.MiniGameDefinitions.Add((global::RENVOLOR.DataModel.Configuration.MiniGameDefinition)ConvertObject(x)!);
            }
        }

        if (source.Monsters != null)
        {
            foreach (var x in source.Monsters)
            {
                target.Monsters.Add((global::RENVOLOR.DataModel.Configuration.MonsterDefinition)ConvertObject(x)!);
            }
        }

        if (source.PlugInConfigurations != null)
        {
            foreach (var x in source.PlugInConfigurations)
            {
                target.PlugInConfigurations.Add((global::RENVOLOR.PlugIns.PlugInConfiguration)ConvertObject(x)!);
            }
        }

        if (source.Skills != null)
        {
            foreach (var x in source.Skills)
            {
                target.Skills.Add((global::RENVOLOR.DataModel.Configuration.Skill)ConvertObject(x)!);
            }
        }

        if (source.WarpList != null)
        {
            foreach (var x in source.WarpList)
            {
                // Warp entries come last. Their gates and maps have usually been converted by
                // then, so each entry mostly links existing targets.
                target.WarpList.Add((global::RENVOLOR.DataModel.Configuration.WarpInfo)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a map: scalars, battle zone, safe-zone map, terrain data and seven lists of
    /// power-ups, drop groups, gates, requirements, spawns and terrain variants. Enter gates lead
    /// to exit gates on other maps, so converting one map can cascade through every map connected
    /// by gates.
    /// </summary>
    private Persistence.BasicModel.GameMapDefinition Convert(global::RENVOLOR.DataModel.Configuration.GameMapDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.GameMapDefinition)converted;
        }

        var target = new Persistence.BasicModel.GameMapDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.BattleZone = (global::RENVOLOR.DataModel.Configuration.BattleZoneDefinition?)ConvertObject(source.BattleZone)!;
        target.Discriminator = source.Discriminator;
        target.ExpMultiplier = source.ExpMultiplier;
        target.IntroducedIn = source.IntroducedIn;
        target.IsActive = source.IsActive;
        target.Name = source.Name;
        target.Number = source.Number;
        // Trace: if map M names itself as its SafezoneMap, this line reaches M, which was
        // registered above, and tM.SafezoneMap becomes tM. If it names another map N, N is
        // converted in full before M's own lists are filled.
        target.SafezoneMap = (global::RENVOLOR.DataModel.Configuration.GameMapDefinition?)ConvertObject(source.SafezoneMap)!;
        target.TerrainData = source.TerrainData;
        if (source.CharacterPowerUpDefinitions != null)
        {
            foreach (var x in source.CharacterPowerUpDefinitions)
            {
                target.CharacterPowerUpDefinitions.Add((global::RENVOLOR.DataModel.Attributes.PowerUpDefinition)ConvertObject(x)!);
            }
        }

        if (source.DropItemGroups != null)
        {
            foreach (var x in source.DropItemGroups)
            {
                target.DropItemGroups.Add((global::RENVOLOR.DataModel.Configuration.DropItemGroup)ConvertObject(x)!);
            }
        }

        // Each enter gate converts its target exit gate, and that gate converts its map. A map
        // reached this way is built completely before M continues to its ExitGates list.
        if (source.EnterGates != null)
        {
            foreach (var x in source.EnterGates)
            {
                target.EnterGates.Add((global::RENVOLOR.DataModel.Configuration.EnterGate)ConvertObject(x)!);
            }
        }

        // Exit gates that were already created through another map's enter gates come back from
        // the lookup. Their Map link already points at tM, which was registered at the start.
        if (source.ExitGates != null)
        {
            foreach (var x in source.ExitGates)
            {
                target.ExitGates.Add((global::RENVOLOR.DataModel.Configuration.ExitGate)ConvertObject(x)!);
            }
        }

        if (source.MapRequirements != null)
        {
            foreach (var x in source.MapRequirements)
            {
                target.MapRequirements.Add((global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement)ConvertObject(x)!);
            }
        }

        // Spawn areas link back to this map through GameMap, and that link resolves to tM through
        // the lookup.
        if (source.MonsterSpawns != null)
        {
            foreach (var x in source.MonsterSpawns)
            {
                target.MonsterSpawns.Add((global::RENVOLOR.DataModel.Configuration.MonsterSpawnArea)ConvertObject(x)!);
            }
        }

        if (source.TerrainVariants != null)
        {
            foreach (var x in source.TerrainVariants)
            {
                target.TerrainVariants.Add((global::RENVOLOR.DataModel.Configuration.GameMapTerrainVariant)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a terrain variant by copying its description, number and terrain data; there are no
    /// links to follow.
    /// </summary>
    private Persistence.BasicModel.GameMapTerrainVariant Convert(global::RENVOLOR.DataModel.Configuration.GameMapTerrainVariant source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.GameMapTerrainVariant)converted;
        }

        var target = new Persistence.BasicModel.GameMapTerrainVariant();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Description = source.Description;
        target.Number = source.Number;
        target.TerrainData = source.TerrainData;
        return target;
    }

    /// <summary>
    /// Converts a server's configuration. Its player limit is copied and its map list converted.
    /// When these are the same map instances as the game configuration's, the list holds the same
    /// targets.
    /// </summary>
    private Persistence.BasicModel.GameServerConfiguration Convert(global::RENVOLOR.DataModel.Configuration.GameServerConfiguration source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.GameServerConfiguration)converted;
        }

        var target = new Persistence.BasicModel.GameServerConfiguration();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.MaximumPlayers = source.MaximumPlayers;
        if (source.Maps != null)
        {
            foreach (var x in source.Maps)
            {
                target.Maps.Add((global::RENVOLOR.DataModel.Configuration.GameMapDefinition)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a game server definition. The game configuration is converted before the server
    /// configuration, so shared maps are created under the game configuration and only collected by
    /// the server configuration.
    /// </summary>
    private Persistence.BasicModel.GameServerDefinition Convert(global::RENVOLOR.DataModel.Configuration.GameServerDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.GameServerDefinition)converted;
        }

        var target = new Persistence.BasicModel.GameServerDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Description = source.Description;
        target.ExperienceRate = source.ExperienceRate;
        target.GameConfiguration = (global::RENVOLOR.DataModel.Configuration.GameConfiguration?)ConvertObject(source.GameConfiguration)!;
        target.PvpEnabled = source.PvpEnabled;
        target.ServerConfiguration = (global::RENVOLOR.DataModel.Configuration.GameServerConfiguration?)ConvertObject(source.ServerConfiguration)!;
        // ServerID is copied under its own spelling, separate from Id, which comes from GetId().
        target.ServerID = source.ServerID;
        if (source.Endpoints != null)
        {
            foreach (var x in source.Endpoints)
            {
                target.Endpoints.Add((global::RENVOLOR.DataModel.Configuration.GameServerEndpoint)ConvertObject(x)!);
            }
        }

        // Join requirements are converted like other attribute requirements and share targets with
        // identical instances elsewhere.
        if (source.JoinRequirements != null)
        {
            foreach (var x in source.JoinRequirements)
            {
                target.JoinRequirements.Add((global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a plain gate rectangle by copying its corners as they are; there are no links to
    /// follow.
    /// </summary>
    private Persistence.BasicModel.Gate Convert(global::RENVOLOR.DataModel.Configuration.Gate source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.Gate)converted;
        }

        var target = new Persistence.BasicModel.Gate();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.X1 = source.X1;
        target.X2 = source.X2;
        target.Y1 = source.Y1;
        target.Y2 = source.Y2;
        return target;
    }

    /// <summary>
    /// Converts a gens abuse record. Killer and victim are held as id values, so there is no object
    /// link and no recursion.
    /// </summary>
    private Persistence.BasicModel.GensAbuse Convert(global::RENVOLOR.DataModel.Entities.GensAbuse source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.GensAbuse)converted;
        }

        var target = new Persistence.BasicModel.GensAbuse();
        _converted.Add(source, target);
        target.Id = source.Id;
        target.KillCount = source.KillCount;
        target.KillerId = source.KillerId;
        target.LastKillAt = source.LastKillAt;
        target.VictimId = source.VictimId;
        return target;
    }

    /// <summary>
    /// Converts a gens membership by copying the character id, faction, rank data and the join,
    /// leave and reward timestamps.
    /// </summary>
    private Persistence.BasicModel.GensMember Convert(global::RENVOLOR.DataModel.Entities.GensMember source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.GensMember)converted;
        }

        var target = new Persistence.BasicModel.GensMember();
        _converted.Add(source, target);
        target.CharacterId = source.CharacterId;
        target.Contribution = source.Contribution;
        target.Gens = source.Gens;
        target.Id = source.Id;
        target.JoinedAt = source.JoinedAt;
        target.LeftAt = source.LeftAt;
        target.Rank = source.Rank;
        target.RankingPosition = source.RankingPosition;
        target.RewardClaimedAt = source.RewardClaimedAt;
        return target;
    }

    /// <summary>
    /// Converts a guild's chat binding. The guild and external channel are held as values, and the
    /// provider, scope and hosted flag are copied as given.
    /// </summary>
    private Persistence.BasicModel.GuildChatBinding Convert(global::RENVOLOR.DataModel.Entities.GuildChatBinding source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.GuildChatBinding)converted;
        }

        var target = new Persistence.BasicModel.GuildChatBinding();
        _converted.Add(source, target);
        target.BoundAt = source.BoundAt;
        target.BoundBy = source.BoundBy;
        target.ExternalChannelId = source.ExternalChannelId;
        target.ExternalServerId = source.ExternalServerId;
        target.GuildId = source.GuildId;
        target.Id = source.Id;
        target.IsHosted = source.IsHosted;
        target.Provider = source.Provider;
        target.Scope = source.Scope;
        return target;
    }

    /// <summary>
    /// Converts a guild member by copying only the id and status. No guild or character link is set
    /// in this conversion.
    /// </summary>
    private Persistence.BasicModel.GuildMember Convert(global::RENVOLOR.DataModel.Entities.GuildMember source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.GuildMember)converted;
        }

        var target = new Persistence.BasicModel.GuildMember();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Status = source.Status;
        return target;
    }

    /// <summary>
    /// Converts an item instance. Its definition, durability, level, slot, pentagram, pet, serial,
    /// socket and store pricing fields are copied, and its option links and set memberships are
    /// converted.
    /// </summary>
    private Persistence.BasicModel.Item Convert(global::RENVOLOR.DataModel.Entities.Item source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.Item)converted;
        }

        var target = new Persistence.BasicModel.Item();
        _converted.Add(source, target);
        target.Id = source.GetId();
        // Definition and StorePriceItemDefinition may be the same ItemDefinition instance, and
        // then both resolve to one target.
        target.Definition = (global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?)ConvertObject(source.Definition)!;
        target.Durability = source.Durability;
        target.HasSkill = source.HasSkill;
        target.ItemSlot = source.ItemSlot;
        target.Level = source.Level;
        target.PentagramElement = source.PentagramElement;
        target.PentagramErrtels = source.PentagramErrtels;
        target.PetExperience = source.PetExperience;
        target.Serial = source.Serial;
        target.SocketCount = source.SocketCount;
        target.StorePrice = source.StorePrice;
        target.StorePriceCoinType = source.StorePriceCoinType;
        target.StorePriceItemDefinition = (global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?)ConvertObject(source.StorePriceItemDefinition)!;
        // Option links keep source order. Each link converts the IncreasableItemOption it points
        // at, so items with the same option share that option's target.
        if (source.ItemOptions != null)
        {
            foreach (var x in source.ItemOptions)
            {
                target.ItemOptions.Add((global::RENVOLOR.DataModel.Entities.ItemOptionLink)ConvertObject(x)!);
            }
        }

        // Set memberships are ItemOfItemSet entries. Each one links back to its group, and the
        // group lists its members, which the early registration keeps from looping.
        if (source.ItemSetGroups != null)
        {
            foreach (var x in source.ItemSetGroups)
            {
                target.ItemSetGroups.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts the visible look of an item: its definition, slot, level and the option types that
    /// show. It holds no durability or other item state.
    /// </summary>
    private Persistence.BasicModel.ItemAppearance Convert(global::RENVOLOR.DataModel.Entities.ItemAppearance source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemAppearance)converted;
        }

        var target = new Persistence.BasicModel.ItemAppearance();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Definition = (global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?)ConvertObject(source.Definition)!;
        target.ItemSlot = source.ItemSlot;
        target.Level = source.Level;
        if (source.VisibleOptions != null)
        {
            foreach (var x in source.VisibleOptions)
            {
                target.VisibleOptions.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a base power-up of an item definition: its aggregate type and base value, the
    /// per-level bonus table and the attribute it raises.
    /// </summary>
    private Persistence.BasicModel.ItemBasePowerUpDefinition Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemBasePowerUpDefinition)converted;
        }

        var target = new Persistence.BasicModel.ItemBasePowerUpDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AggregateType = source.AggregateType;
        target.BaseValue = source.BaseValue;
        target.BonusPerLevelTable = (global::RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable?)ConvertObject(source.BonusPerLevelTable)!;
        target.TargetAttribute = (global::RENVOLOR.AttributeSystem.AttributeDefinition?)ConvertObject(source.TargetAttribute)!;
        return target;
    }

    /// <summary>
    /// Converts a crafting recipe holder: handler class name, name, number and its simple crafting
    /// settings. Those settings pull in the required and result item lists.
    /// </summary>
    private Persistence.BasicModel.ItemCrafting Convert(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemCrafting)converted;
        }

        var target = new Persistence.BasicModel.ItemCrafting();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.ItemCraftingHandlerClassName = source.ItemCraftingHandlerClassName;
        target.Name = source.Name;
        target.Number = source.Number;
        target.SimpleCraftingSettings = (global::RENVOLOR.DataModel.Configuration.ItemCrafting.SimpleCraftingSettings?)ConvertObject(source.SimpleCraftingSettings)!;
        return target;
    }

    /// <summary>
    /// Converts one required ingredient of a crafting recipe. Its amount and level bounds, price
    /// divisor, percentages and result codes are copied, and its possible items and required option
    /// types are converted.
    /// </summary>
    private Persistence.BasicModel.ItemCraftingRequiredItem Convert(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingRequiredItem source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemCraftingRequiredItem)converted;
        }

        var target = new Persistence.BasicModel.ItemCraftingRequiredItem();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AddPercentage = source.AddPercentage;
        target.FailResult = source.FailResult;
        target.MaximumAmount = source.MaximumAmount;
        target.MaximumItemLevel = source.MaximumItemLevel;
        target.MinimumAmount = source.MinimumAmount;
        target.MinimumItemLevel = source.MinimumItemLevel;
        target.NpcPriceDivisor = source.NpcPriceDivisor;
        // Reference, FailResult and SuccessResult are copied as plain values; nothing here looks
        // up what they refer to.
        target.Reference = source.Reference;
        target.SuccessResult = source.SuccessResult;
        if (source.PossibleItems != null)
        {
            foreach (var x in source.PossibleItems)
            {
                target.PossibleItems.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition)ConvertObject(x)!);
            }
        }

        if (source.RequiredItemOptions != null)
        {
            foreach (var x in source.RequiredItemOptions)
            {
                target.RequiredItemOptions.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts one result of a crafting recipe: the level added, durability, random level bounds
    /// and the resulting item definition. The bounds are copied as given.
    /// </summary>
    private Persistence.BasicModel.ItemCraftingResultItem Convert(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemCraftingResultItem)converted;
        }

        var target = new Persistence.BasicModel.ItemCraftingResultItem();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AddLevel = source.AddLevel;
        target.Durability = source.Durability;
        target.ItemDefinition = (global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?)ConvertObject(source.ItemDefinition)!;
        target.RandomMaximumLevel = source.RandomMaximumLevel;
        target.RandomMinimumLevel = source.RandomMinimumLevel;
        target.Reference = source.Reference;
        return target;
    }

    /// <summary>
    /// Converts an item definition with all flags, sizes, limits and formulas. Its effect, slot
    /// type, price definition, skill and stat profile are converted, followed by six lists.
    /// </summary>
    private Persistence.BasicModel.ItemDefinition Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemDefinition)converted;
        }

        var target = new Persistence.BasicModel.ItemDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        // ConsumeEffect, ItemSlot, PriceDefinition, Skill and StatProfile are each converted once
        // per instance. Many definitions sharing one slot type or price definition therefore all
        // link the same target.
        target.ConsumeEffect = (global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition?)ConvertObject(source.ConsumeEffect)!;
        target.DropLevel = source.DropLevel;
        target.DropsFromMonsters = source.DropsFromMonsters;
        target.Durability = source.Durability;
        target.ExcellentBonus = source.ExcellentBonus;
        target.ExcellentRaisesLevel = source.ExcellentRaisesLevel;
        target.Group = source.Group;
        target.Height = source.Height;
        target.IntroducedIn = source.IntroducedIn;
        target.IsActive = source.IsActive;
        target.IsAmmunition = source.IsAmmunition;
        target.IsBoundToCharacter = source.IsBoundToCharacter;
        target.IsDroppable = source.IsDroppable;
        target.IsPersonalStoreSellable = source.IsPersonalStoreSellable;
        target.IsQuestItem = source.IsQuestItem;
        target.IsRepairable = source.IsRepairable;
        target.IsSellableToNpc = source.IsSellableToNpc;
        target.IsStorable = source.IsStorable;
        target.IsTradable = source.IsTradable;
        target.ItemSlot = (global::RENVOLOR.DataModel.Configuration.Items.ItemSlotType?)ConvertObject(source.ItemSlot)!;
        target.MaximumDropLevel = source.MaximumDropLevel;
        target.MaximumItemLevel = source.MaximumItemLevel;
        target.MaximumSockets = source.MaximumSockets;
        target.Name = source.Name;
        target.Number = source.Number;
        target.PetExperienceFormula = source.PetExperienceFormula;
        target.PriceDefinition = (global::RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition?)ConvertObject(source.PriceDefinition)!;
        target.Skill = (global::RENVOLOR.DataModel.Configuration.Skill?)ConvertObject(source.Skill)!;
        target.StatProfile = (global::RENVOLOR.DataModel.Configuration.Items.ItemStatProfile?)ConvertObject(source.StatProfile)!;
        target.StorageLimitPerCharacter = source.StorageLimitPerCharacter;
        target.Value = source.Value;
        target.Width = source.Width;
        if (source.BasePowerUpAttributes != null)
        {
            foreach (var x in source.BasePowerUpAttributes)
            {
                target.BasePowerUpAttributes.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition)ConvertObject(x)!);
            }
        }

        // Trace: definition D has a drop group G whose PossibleItems contains D. The group
        // conversion reaches D, finds tD registered, and adds tD to its list before tD's own later
        // lists are filled.
        if (source.DropItems != null)
        {
            foreach (var x in source.DropItems)
            {
                target.DropItems.Add((global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup)ConvertObject(x)!);
            }
        }

        if (source.PossibleItemOptions != null)
        {
            foreach (var x in source.PossibleItemOptions)
            {
                target.PossibleItemOptions.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition)ConvertObject(x)!);
            }
        }

        if (source.PossibleItemSetGroups != null)
        {
            foreach (var x in source.PossibleItemSetGroups)
            {
                target.PossibleItemSetGroups.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup)ConvertObject(x)!);
            }
        }

        if (source.QualifiedCharacters != null)
        {
            foreach (var x in source.QualifiedCharacters)
            {
                // Qualified classes are converted through their overload, which can reach home
                // maps and skills. This is one of the routes by which an item conversion spreads
                // into the wider configuration.
                target.QualifiedCharacters.Add((global::RENVOLOR.DataModel.Configuration.CharacterClass)ConvertObject(x)!);
            }
        }

        if (source.Requirements != null)
        {
            foreach (var x in source.Requirements)
            {
                target.Requirements.Add((global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a bonus-per-level table: its name and description, and each level bonus entry in
    /// source order.
    /// </summary>
    private Persistence.BasicModel.ItemLevelBonusTable Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemLevelBonusTable)converted;
        }

        var target = new Persistence.BasicModel.ItemLevelBonusTable();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Description = source.Description;
        target.Name = source.Name;
        if (source.BonusPerLevel != null)
        {
            foreach (var x in source.BonusPerLevel)
            {
                target.BonusPerLevel.Add((global::RENVOLOR.DataModel.Configuration.Items.LevelBonus)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts one level-to-price pair by copying the level and price; there are no links to
    /// follow.
    /// </summary>
    private Persistence.BasicModel.ItemLevelPrice Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemLevelPrice source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemLevelPrice)converted;
        }

        var target = new Persistence.BasicModel.ItemLevelPrice();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Level = source.Level;
        target.Price = source.Price;
        return target;
    }

    /// <summary>
    /// Converts an item's membership in a set. It links a bonus option, the item definition and the
    /// set group back.
    /// </summary>
    private Persistence.BasicModel.ItemOfItemSet Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemOfItemSet)converted;
        }

        var target = new Persistence.BasicModel.ItemOfItemSet();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AncientSetDiscriminator = source.AncientSetDiscriminator;
        target.BonusOption = (global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption?)ConvertObject(source.BonusOption)!;
        target.ItemDefinition = (global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?)ConvertObject(source.ItemDefinition)!;
        // Trace: group S lists member I, and I.ItemSetGroup is S. Convert(S) registers tS, reaches
        // I, and this line gets tS from the lookup. tS does not yet contain tI at this point; it
        // is added right after Convert(I) returns.
        target.ItemSetGroup = (global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup?)ConvertObject(source.ItemSetGroup)!;
        return target;
    }

    /// <summary>
    /// Converts a fixed item option: number, sub type, option type and power-up definition, with
    /// the last two shared through the lookup.
    /// </summary>
    private Persistence.BasicModel.ItemOption Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemOption source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemOption)converted;
        }

        var target = new Persistence.BasicModel.ItemOption();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Number = source.Number;
        target.OptionType = (global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType?)ConvertObject(source.OptionType)!;
        target.PowerUpDefinition = (global::RENVOLOR.DataModel.Attributes.PowerUpDefinition?)ConvertObject(source.PowerUpDefinition)!;
        target.SubOptionType = source.SubOptionType;
        return target;
    }

    /// <summary>
    /// Converts a bonus granted for combining item options. It copies whether it applies multiple
    /// times, the number and description, and converts the bonus power-up and its requirement list.
    /// </summary>
    private Persistence.BasicModel.ItemOptionCombinationBonus Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemOptionCombinationBonus)converted;
        }

        var target = new Persistence.BasicModel.ItemOptionCombinationBonus();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AppliesMultipleTimes = source.AppliesMultipleTimes;
        target.Bonus = (global::RENVOLOR.DataModel.Attributes.PowerUpDefinition?)ConvertObject(source.Bonus)!;
        target.Description = source.Description;
        target.Number = source.Number;
        if (source.Requirements != null)
        {
            foreach (var x in source.Requirements)
            {
                target.Requirements.Add((global::RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts an option definition that groups possible options. Its add chance, random flag,
    /// maximum per item and name are copied, and each possible option is converted in order.
    /// </summary>
    private Persistence.BasicModel.ItemOptionDefinition Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemOptionDefinition)converted;
        }

        var target = new Persistence.BasicModel.ItemOptionDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AddChance = source.AddChance;
        target.AddsRandomly = source.AddsRandomly;
        target.MaximumOptionsPerItem = source.MaximumOptionsPerItem;
        target.Name = source.Name;
        if (source.PossibleOptions != null)
        {
            foreach (var x in source.PossibleOptions)
            {
                target.PossibleOptions.Add((global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts an item's link to an option: index, level and the IncreasableItemOption it points
    /// at, so links to the same option share one target.
    /// </summary>
    private Persistence.BasicModel.ItemOptionLink Convert(global::RENVOLOR.DataModel.Entities.ItemOptionLink source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemOptionLink)converted;
        }

        var target = new Persistence.BasicModel.ItemOptionLink();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Index = source.Index;
        target.ItemOption = (global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption?)ConvertObject(source.ItemOption)!;
        target.Level = source.Level;
        return target;
    }

    /// <summary>
    /// Converts one level step of an increasable option: level, required item level and the
    /// power-up for that level.
    /// </summary>
    private Persistence.BasicModel.ItemOptionOfLevel Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemOptionOfLevel)converted;
        }

        var target = new Persistence.BasicModel.ItemOptionOfLevel();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Level = source.Level;
        target.PowerUpDefinition = (global::RENVOLOR.DataModel.Attributes.PowerUpDefinition?)ConvertObject(source.PowerUpDefinition)!;
        target.RequiredItemLevel = source.RequiredItemLevel;
        return target;
    }

    /// <summary>
    /// Converts an option type by copying its id, description, visibility flag and name; there are
    /// no links to follow.
    /// </summary>
    private Persistence.BasicModel.ItemOptionType Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemOptionType)converted;
        }

        var target = new Persistence.BasicModel.ItemOptionType();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Description = source.Description;
        target.IsVisible = source.IsVisible;
        target.Name = source.Name;
        return target;
    }

    /// <summary>
    /// Converts an item price definition. The formula, crafting reference price, modifiers, name,
    /// quantity scaling and rounding are copied, and each per-level price is converted in order.
    /// </summary>
    private Persistence.BasicModel.ItemPriceDefinition Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemPriceDefinition)converted;
        }

        var target = new Persistence.BasicModel.ItemPriceDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.BasePriceFormula = source.BasePriceFormula;
        target.CraftingReferencePrice = source.CraftingReferencePrice;
        // Modifiers is assigned directly, not passed to ConvertObject, so no entries of its own
        // are registered in _converted.
        target.Modifiers = source.Modifiers;
        target.Name = source.Name;
        target.QuantityScaling = source.QuantityScaling;
        target.SellingPriceRounding = source.SellingPriceRounding;
        if (source.PricePerLevel != null)
        {
            foreach (var x in source.PricePerLevel)
            {
                target.PricePerLevel.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemLevelPrice)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts one requirement formula: the add, percent and level terms, the keep-base flag and
    /// the attribute it targets.
    /// </summary>
    private Persistence.BasicModel.ItemRequirementFormula Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemRequirementFormula source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemRequirementFormula)converted;
        }

        var target = new Persistence.BasicModel.ItemRequirementFormula();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Add = source.Add;
        target.Attribute = (global::RENVOLOR.AttributeSystem.AttributeDefinition?)ConvertObject(source.Attribute)!;
        target.KeepBase = source.KeepBase;
        target.LevelRequirementBasis = source.LevelRequirementBasis;
        target.LevelWeight = source.LevelWeight;
        target.Percent = source.Percent;
        return target;
    }

    /// <summary>
    /// Converts an item set group: its flags, counts, name and level, its option definition and its
    /// member entries. The members link back to this group, and the registration above resolves
    /// that link.
    /// </summary>
    private Persistence.BasicModel.ItemSetGroup Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemSetGroup)converted;
        }

        var target = new Persistence.BasicModel.ItemSetGroup();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AlwaysApplies = source.AlwaysApplies;
        target.CountDistinct = source.CountDistinct;
        target.MinimumItemCount = source.MinimumItemCount;
        target.Name = source.Name;
        target.Options = (global::RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition?)ConvertObject(source.Options)!;
        target.SetLevel = source.SetLevel;
        if (source.Items != null)
        {
            foreach (var x in source.Items)
            {
                target.Items.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a slot type by copying its description and slot list as they are.
    /// </summary>
    private Persistence.BasicModel.ItemSlotType Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemSlotType source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemSlotType)converted;
        }

        var target = new Persistence.BasicModel.ItemSlotType();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Description = source.Description;
        // ItemSlots is assigned directly, not through ConvertObject, so it is not tracked in
        // _converted.
        target.ItemSlots = source.ItemSlots;
        return target;
    }

    /// <summary>
    /// Converts a stat profile: its scalars, then its requirement formulas, then its stat terms,
    /// each list in source order.
    /// </summary>
    private Persistence.BasicModel.ItemStatProfile Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemStatProfile source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemStatProfile)converted;
        }

        var target = new Persistence.BasicModel.ItemStatProfile();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.ExcellentLevelAdd = source.ExcellentLevelAdd;
        target.LevelPerItemLevel = source.LevelPerItemLevel;
        target.Name = source.Name;
        target.StrengthPerOptionLevel = source.StrengthPerOptionLevel;
        if (source.RequirementFormulas != null)
        {
            foreach (var x in source.RequirementFormulas)
            {
                target.RequirementFormulas.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemRequirementFormula)ConvertObject(x)!);
            }
        }

        if (source.StatTerms != null)
        {
            foreach (var x in source.StatTerms)
            {
                target.StatTerms.Add((global::RENVOLOR.DataModel.Configuration.Items.ItemStatTerms)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts one stat term of a profile. Ancient, excellent and table settings are copied, and
    /// the target attribute and bonus table are converted.
    /// </summary>
    private Persistence.BasicModel.ItemStatTerms Convert(global::RENVOLOR.DataModel.Configuration.Items.ItemStatTerms source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemStatTerms)converted;
        }

        var target = new Persistence.BasicModel.ItemStatTerms();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AncientAdd = source.AncientAdd;
        target.AncientAfterLevelBonus = source.AncientAfterLevelBonus;
        target.AncientDropLevelDivisor = source.AncientDropLevelDivisor;
        target.AncientState = source.AncientState;
        target.AncientTimes = source.AncientTimes;
        target.Attribute = (global::RENVOLOR.AttributeSystem.AttributeDefinition?)ConvertObject(source.Attribute)!;
        target.ExcellentAdd = source.ExcellentAdd;
        target.ExcellentDropLevelDivisor = source.ExcellentDropLevelDivisor;
        target.ExcellentState = source.ExcellentState;
        target.ExcellentTimes = source.ExcellentTimes;
        target.PerLevelAfterHalving = source.PerLevelAfterHalving;
        // The bonus table may also sit in the game configuration's ItemLevelBonusTables list.
        // Whichever path reaches it first creates its target.
        target.Table = (global::RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable?)ConvertObject(source.Table)!;
        target.TableState = source.TableState;
        return target;
    }

    /// <summary>
    /// Converts an item storage: the money amount, then each stored item. Both character
    /// inventories and monster merchant stores use this overload.
    /// </summary>
    private Persistence.BasicModel.ItemStorage Convert(global::RENVOLOR.DataModel.Entities.ItemStorage source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.ItemStorage)converted;
        }

        var target = new Persistence.BasicModel.ItemStorage();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Money = source.Money;
        // A null item list leaves the target's list as constructed. Otherwise every item is
        // converted with its definition, options and set links.
        if (source.Items != null)
        {
            foreach (var x in source.Items)
            {
                target.Items.Add((global::RENVOLOR.DataModel.Entities.Item)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts one jewel bank balance by copying the account id, jewel key and count, with no
    /// object links.
    /// </summary>
    private Persistence.BasicModel.JewelBankBalance Convert(global::RENVOLOR.DataModel.Entities.JewelBankBalance source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.JewelBankBalance)converted;
        }

        var target = new Persistence.BasicModel.JewelBankBalance();
        _converted.Add(source, target);
        target.AccountId = source.AccountId;
        target.Count = source.Count;
        target.Id = source.Id;
        target.JewelKey = source.JewelKey;
        return target;
    }

    /// <summary>
    /// Converts a jewel mix pairing a single jewel definition with its mixed form. Both are item
    /// definitions shared through the lookup.
    /// </summary>
    private Persistence.BasicModel.JewelMix Convert(global::RENVOLOR.DataModel.Configuration.JewelMix source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.JewelMix)converted;
        }

        var target = new Persistence.BasicModel.JewelMix();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.MixedJewel = (global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?)ConvertObject(source.MixedJewel)!;
        target.Number = source.Number;
        target.SingleJewel = (global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?)ConvertObject(source.SingleJewel)!;
        return target;
    }

    /// <summary>
    /// Converts a letter body. The message, animation and rotation are copied, and the header and
    /// sender appearance are converted.
    /// </summary>
    private Persistence.BasicModel.LetterBody Convert(global::RENVOLOR.DataModel.Entities.LetterBody source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.LetterBody)converted;
        }

        var target = new Persistence.BasicModel.LetterBody();
        _converted.Add(source, target);
        target.Animation = source.Animation;
        // When the character's Letters list has already converted this header, the body links that
        // same target, so body and header stay joined.
        target.Header = (global::RENVOLOR.Interfaces.LetterHeader?)ConvertObject(source.Header)!;
        target.Id = source.Id;
        target.Message = source.Message;
        target.Rotation = source.Rotation;
        target.SenderAppearance = (global::RENVOLOR.DataModel.Entities.AppearanceData?)ConvertObject(source.SenderAppearance)!;
        return target;
    }

    /// <summary>
    /// Converts a letter header by copying sender, receiver, subject, date and read flag. It has no
    /// links, and the Id is read from a property.
    /// </summary>
    private Persistence.BasicModel.LetterHeader Convert(global::RENVOLOR.Interfaces.LetterHeader source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.LetterHeader)converted;
        }

        var target = new Persistence.BasicModel.LetterHeader();
        _converted.Add(source, target);
        target.Id = source.Id;
        target.SenderName = source.SenderName;
        target.ReceiverName = source.ReceiverName;
        target.Subject = source.Subject;
        target.LetterDate = source.LetterDate;
        target.ReadFlag = source.ReadFlag;
        return target;
    }

    /// <summary>
    /// Converts one level bonus entry: the level and its additional value.
    /// </summary>
    private Persistence.BasicModel.LevelBonus Convert(global::RENVOLOR.DataModel.Configuration.Items.LevelBonus source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.LevelBonus)converted;
        }

        var target = new Persistence.BasicModel.LevelBonus();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AdditionalValue = source.AdditionalValue;
        target.Level = source.Level;
        return target;
    }

    /// <summary>
    /// Converts one level-dependent damage entry: the level and its damage.
    /// </summary>
    private Persistence.BasicModel.LevelDependentDamage Convert(global::RENVOLOR.DataModel.Configuration.Items.LevelDependentDamage source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.LevelDependentDamage)converted;
        }

        var target = new Persistence.BasicModel.LevelDependentDamage();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Damage = source.Damage;
        target.Level = source.Level;
        return target;
    }

    /// <summary>
    /// Converts a magic effect. Its four chance and duration values are converted, along with
    /// separate lists of regular and PvP power-ups. The divisors, flags, name, number and sub type
    /// are copied.
    /// </summary>
    private Persistence.BasicModel.MagicEffectDefinition Convert(global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.MagicEffectDefinition)converted;
        }

        var target = new Persistence.BasicModel.MagicEffectDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        // Chance and ChancePvp may be the same value instance, and then both resolve to one
        // target. The two Duration links behave the same way.
        target.Chance = (global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue?)ConvertObject(source.Chance)!;
        target.ChancePvp = (global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue?)ConvertObject(source.ChancePvp)!;
        target.Duration = (global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue?)ConvertObject(source.Duration)!;
        target.DurationDependsOnTargetLevel = source.DurationDependsOnTargetLevel;
        target.DurationPvp = (global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue?)ConvertObject(source.DurationPvp)!;
        target.InformObservers = source.InformObservers;
        target.MonsterTargetLevelDivisor = source.MonsterTargetLevelDivisor;
        target.Name = source.Name;
        target.Number = source.Number;
        target.PlayerTargetLevelDivisor = source.PlayerTargetLevelDivisor;
        target.SendDuration = source.SendDuration;
        target.StopByDeath = source.StopByDeath;
        target.SubType = source.SubType;
        if (source.PowerUpDefinitions != null)
        {
            foreach (var x in source.PowerUpDefinitions)
            {
                target.PowerUpDefinitions.Add((global::RENVOLOR.DataModel.Attributes.PowerUpDefinition)ConvertObject(x)!);
            }
        }

        // The PvP list is filled separately from the regular one. A power-up that appears in both
        // becomes one shared target listed twice.
        if (source.PowerUpDefinitionsPvp != null)
        {
            foreach (var x in source.PowerUpDefinitionsPvp)
            {
                target.PowerUpDefinitionsPvp.Add((global::RENVOLOR.DataModel.Attributes.PowerUpDefinition)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a master skill definition. Its formulas, rank and level bounds are copied, and the
    /// replaced skill, root, target attribute, passive power-ups and required skills are converted.
    /// </summary>
    private Persistence.BasicModel.MasterSkillDefinition Convert(global::RENVOLOR.DataModel.Configuration.MasterSkillDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.MasterSkillDefinition)converted;
        }

        var target = new Persistence.BasicModel.MasterSkillDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Aggregation = source.Aggregation;
        target.DisplayValueFormula = source.DisplayValueFormula;
        target.ExtendsDuration = source.ExtendsDuration;
        target.MaximumLevel = source.MaximumLevel;
        target.MinimumLevel = source.MinimumLevel;
        target.Rank = source.Rank;
        // Trace: skill K has MasterDefinition M, and M.ReplacedSkill or RequiredMasterSkills leads
        // back to K. When Convert(K) reaches M, M's conversion finds tK already registered and
        // links it, so the cycle ends after one pass.
        target.ReplacedSkill = (global::RENVOLOR.DataModel.Configuration.Skill?)ConvertObject(source.ReplacedSkill)!;
        target.Root = (global::RENVOLOR.DataModel.Configuration.MasterSkillRoot?)ConvertObject(source.Root)!;
        target.TargetAttribute = (global::RENVOLOR.AttributeSystem.AttributeDefinition?)ConvertObject(source.TargetAttribute)!;
        target.ValueFormula = source.ValueFormula;
        if (source.PassivePowerUps != null)
        {
            foreach (var x in source.PassivePowerUps)
            {
                target.PassivePowerUps.Add((global::RENVOLOR.DataModel.Attributes.PowerUpDefinition)ConvertObject(x)!);
            }
        }

        if (source.RequiredMasterSkills != null)
        {
            foreach (var x in source.RequiredMasterSkills)
            {
                target.RequiredMasterSkills.Add((global::RENVOLOR.DataModel.Configuration.Skill)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a master skill tree root by copying its id, read from a property, and its name.
    /// </summary>
    private Persistence.BasicModel.MasterSkillRoot Convert(global::RENVOLOR.DataModel.Configuration.MasterSkillRoot source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.MasterSkillRoot)converted;
        }

        var target = new Persistence.BasicModel.MasterSkillRoot();
        _converted.Add(source, target);
        target.Id = source.Id;
        target.Name = source.Name;
        return target;
    }

    /// <summary>
    /// Converts a mini game change event. Its texts, index, kill settings and target are copied,
    /// and its spawn area, target monster and terrain changes are converted.
    /// </summary>
    private Persistence.BasicModel.MiniGameChangeEvent Convert(global::RENVOLOR.DataModel.Configuration.MiniGameChangeEvent source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.MiniGameChangeEvent)converted;
        }

        var target = new Persistence.BasicModel.MiniGameChangeEvent();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Description = source.Description;
        target.Index = source.Index;
        target.Message = source.Message;
        target.MinimumTargetLevel = source.MinimumTargetLevel;
        target.MultiplyKillsByPlayers = source.MultiplyKillsByPlayers;
        target.NumberOfKills = source.NumberOfKills;
        // The spawn area converts its map and monster, so one event can pull in a whole map graph
        // if that map has not been reached yet.
        target.SpawnArea = (global::RENVOLOR.DataModel.Configuration.MonsterSpawnArea?)ConvertObject(source.SpawnArea)!;
        target.Target = source.Target;
        target.TargetDefinition = (global::RENVOLOR.DataModel.Configuration.MonsterDefinition?)ConvertObject(source.TargetDefinition)!;
        if (source.TerrainChanges != null)
        {
            foreach (var x in source.TerrainChanges)
            {
                target.TerrainChanges.Add((global::RENVOLOR.DataModel.Configuration.MiniGameTerrainChange)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a mini game definition: all level and player bounds, durations, fees and flags, the
    /// entrance gate, both ticket items, and its change events, rewards and spawn waves.
    /// </summary>
    private Persistence.BasicModel.MiniGameDefinition Convert(global::RENVOLOR.DataModel.Configuration.MiniGameDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.MiniGameDefinition)converted;
        }

        var target = new Persistence.BasicModel.MiniGameDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AllowParty = source.AllowParty;
        target.ArePlayerKillersAllowedToEnter = source.ArePlayerKillersAllowedToEnter;
        target.Description = source.Description;
        target.EnterDuration = source.EnterDuration;
        target.Entrance = (global::RENVOLOR.DataModel.Configuration.ExitGate?)ConvertObject(source.Entrance)!;
        target.EntranceFee = source.EntranceFee;
        target.ExitDuration = source.ExitDuration;
        // FreeTicketItem and TicketItem may be the same definition, and then both share one
        // target.
        target.FreeTicketItem = (global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?)ConvertObject(source.FreeTicketItem)!;
        target.GameDuration = source.GameDuration;
        target.GameLevel = source.GameLevel;
        target.IntroducedIn = source.IntroducedIn;
        target.IsActive = source.IsActive;
        target.MapCreationPolicy = source.MapCreationPolicy;
        target.MaximumCharacterLevel = source.MaximumCharacterLevel;
        target.MaximumPlayerCount = source.MaximumPlayerCount;
        target.MaximumSpecialCharacterLevel = source.MaximumSpecialCharacterLevel;
        target.MinimumCharacterLevel = source.MinimumCharacterLevel;
        target.MinimumPlayerCount = source.MinimumPlayerCount;
        target.MinimumSpecialCharacterLevel = source.MinimumSpecialCharacterLevel;
        target.Name = source.Name;
        target.RequiresMasterClass = source.RequiresMasterClass;
        target.SaveRankingStatistics = source.SaveRankingStatistics;
        target.TicketItem = (global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?)ConvertObject(source.TicketItem)!;
        target.TicketItemLevel = source.TicketItemLevel;
        target.Type = source.Type;
        if (source.ChangeEvents != null)
        {
            foreach (var x in source.ChangeEvents)
            {
                target.ChangeEvents.Add((global::RENVOLOR.DataModel.Configuration.MiniGameChangeEvent)ConvertObject(x)!);
            }
        }

        if (source.Rewards != null)
        {
            foreach (var x in source.Rewards)
            {
                target.Rewards.Add((global::RENVOLOR.DataModel.Configuration.MiniGameReward)ConvertObject(x)!);
            }
        }

        if (source.SpawnWaves != null)
        {
            foreach (var x in source.SpawnWaves)
            {
                target.SpawnWaves.Add((global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a ranking entry. Converting its character pulls in that character's whole graph,
    /// unless the character was converted earlier on this converter.
    /// </summary>
    private Persistence.BasicModel.MiniGameRankingEntry Convert(global::RENVOLOR.DataModel.Statistics.MiniGameRankingEntry source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.MiniGameRankingEntry)converted;
        }

        var target = new Persistence.BasicModel.MiniGameRankingEntry();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Character = (global::RENVOLOR.DataModel.Entities.Character?)ConvertObject(source.Character)!;
        target.GameInstanceId = source.GameInstanceId;
        target.MiniGame = (global::RENVOLOR.DataModel.Configuration.MiniGameDefinition?)ConvertObject(source.MiniGame)!;
        target.Rank = source.Rank;
        target.Score = source.Score;
        target.Timestamp = source.Timestamp;
        return target;
    }

    /// <summary>
    /// Converts one mini game reward: rank, amount, type and success flag, with an item drop group
    /// and a required monster kill converted through the lookup.
    /// </summary>
    private Persistence.BasicModel.MiniGameReward Convert(global::RENVOLOR.DataModel.Configuration.MiniGameReward source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.MiniGameReward)converted;
        }

        var target = new Persistence.BasicModel.MiniGameReward();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.ItemReward = (global::RENVOLOR.DataModel.Configuration.DropItemGroup?)ConvertObject(source.ItemReward)!;
        target.Rank = source.Rank;
        target.RequiredKill = (global::RENVOLOR.DataModel.Configuration.MonsterDefinition?)ConvertObject(source.RequiredKill)!;
        target.RequiredSuccess = source.RequiredSuccess;
        target.RewardAmount = source.RewardAmount;
        target.RewardType = source.RewardType;
        return target;
    }

    /// <summary>
    /// Converts a spawn wave by copying its number, start and end times, message and description.
    /// </summary>
    private Persistence.BasicModel.MiniGameSpawnWave Convert(global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.MiniGameSpawnWave)converted;
        }

        var target = new Persistence.BasicModel.MiniGameSpawnWave();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Description = source.Description;
        target.EndTime = source.EndTime;
        target.Message = source.Message;
        target.StartTime = source.StartTime;
        target.WaveNumber = source.WaveNumber;
        return target;
    }

    /// <summary>
    /// Converts one terrain change: its start and end coordinates, the attribute, and the set and
    /// client update flags, all copied as given.
    /// </summary>
    private Persistence.BasicModel.MiniGameTerrainChange Convert(global::RENVOLOR.DataModel.Configuration.MiniGameTerrainChange source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.MiniGameTerrainChange)converted;
        }

        var target = new Persistence.BasicModel.MiniGameTerrainChange();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.EndX = source.EndX;
        target.EndY = source.EndY;
        target.IsClientUpdateRequired = source.IsClientUpdateRequired;
        target.SetTerrainAttribute = source.SetTerrainAttribute;
        target.StartX = source.StartX;
        target.StartY = source.StartY;
        target.TerrainAttribute = source.TerrainAttribute;
        return target;
    }

    /// <summary>
    /// Converts one monster attribute value: the attribute definition through the lookup, and its
    /// numeric value.
    /// </summary>
    private Persistence.BasicModel.MonsterAttribute Convert(global::RENVOLOR.DataModel.Configuration.MonsterAttribute source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.MonsterAttribute)converted;
        }

        var target = new Persistence.BasicModel.MonsterAttribute();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AttributeDefinition = (global::RENVOLOR.AttributeSystem.AttributeDefinition?)ConvertObject(source.AttributeDefinition)!;
        target.Value = source.Value;
        return target;
    }

    /// <summary>
    /// Converts a monster definition. It copies delays, ranges, numbers and flags, then converts
    /// the attack skill, merchant store, attributes, buffs, drop groups, craftings and quests.
    /// </summary>
    private Persistence.BasicModel.MonsterDefinition Convert(global::RENVOLOR.DataModel.Configuration.MonsterDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.MonsterDefinition)converted;
        }

        var target = new Persistence.BasicModel.MonsterDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AttackDelay = source.AttackDelay;
        target.AttackRange = source.AttackRange;
        target.AttackSkill = (global::RENVOLOR.DataModel.Configuration.Skill?)ConvertObject(source.AttackSkill)!;
        target.Attribute = source.Attribute;
        target.Designation = source.Designation;
        target.IntelligenceTypeName = source.IntelligenceTypeName;
        target.IntroducedIn = source.IntroducedIn;
        target.IsActive = source.IsActive;
        // The merchant store is an ItemStorage converted like an inventory, so every item sold is
        // converted together with its definition.
        target.MerchantStore = (global::RENVOLOR.DataModel.Entities.ItemStorage?)ConvertObject(source.MerchantStore)!;
        target.MoveDelay = source.MoveDelay;
        target.MoveRange = source.MoveRange;
        target.NpcWindow = source.NpcWindow;
        target.Number = source.Number;
        target.NumberOfMaximumItemDrops = source.NumberOfMaximumItemDrops;
        target.ObjectKind = source.ObjectKind;
        target.RespawnDelay = source.RespawnDelay;
        target.ViewRange = source.ViewRange;
        if (source.Attributes != null)
        {
            foreach (var x in source.Attributes)
            {
                target.Attributes.Add((global::RENVOLOR.DataModel.Configuration.MonsterAttribute)ConvertObject(x)!);
            }
        }

        if (source.Buffs != null)
        {
            foreach (var x in source.Buffs)
            {
                target.Buffs.Add((global::RENVOLOR.DataModel.Configuration.Buff)ConvertObject(x)!);
            }
        }

        if (source.DropItemGroups != null)
        {
            foreach (var x in source.DropItemGroups)
            {
                target.DropItemGroups.Add((global::RENVOLOR.DataModel.Configuration.DropItemGroup)ConvertObject(x)!);
            }
        }

        if (source.ItemCraftings != null)
        {
            foreach (var x in source.ItemCraftings)
            {
                target.ItemCraftings.Add((global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting)ConvertObject(x)!);
            }
        }

        // Trace: monster N gives quest Q, and Q.QuestGiver is N. The quest conversion reaches N,
        // finds tN registered, and links it while tN's quest list is still being filled.
        if (source.Quests != null)
        {
            foreach (var x in source.Quests)
            {
                target.Quests.Add((global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a spawn area. Its direction, health override, quantity, trigger, wave and rectangle
    /// are copied, and its map and monster are converted.
    /// </summary>
    private Persistence.BasicModel.MonsterSpawnArea Convert(global::RENVOLOR.DataModel.Configuration.MonsterSpawnArea source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.MonsterSpawnArea)converted;
        }

        var target = new Persistence.BasicModel.MonsterSpawnArea();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Direction = source.Direction;
        // The map link points back at the map whose MonsterSpawns list usually leads here. That
        // map is already registered, so this line gets its target without converting the map
        // again.
        target.GameMap = (global::RENVOLOR.DataModel.Configuration.GameMapDefinition?)ConvertObject(source.GameMap)!;
        target.MaximumHealthOverride = source.MaximumHealthOverride;
        target.MonsterDefinition = (global::RENVOLOR.DataModel.Configuration.MonsterDefinition?)ConvertObject(source.MonsterDefinition)!;
        target.Quantity = source.Quantity;
        target.SpawnTrigger = source.SpawnTrigger;
        target.WaveNumber = source.WaveNumber;
        target.X1 = source.X1;
        target.X2 = source.X2;
        target.Y1 = source.Y1;
        target.Y2 = source.Y2;
        return target;
    }

    /// <summary>
    /// Converts a plug-in configuration by copying its type id, active flag, custom configuration,
    /// custom source and external assembly name as they are.
    /// </summary>
    private Persistence.BasicModel.PlugInConfiguration Convert(global::RENVOLOR.PlugIns.PlugInConfiguration source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.PlugInConfiguration)converted;
        }

        var target = new Persistence.BasicModel.PlugInConfiguration();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.CustomConfiguration = source.CustomConfiguration;
        target.CustomPlugInSource = source.CustomPlugInSource;
        target.ExternalAssemblyName = source.ExternalAssemblyName;
        target.IsActive = source.IsActive;
        target.TypeId = source.TypeId;
        return target;
    }

    /// <summary>
    /// Converts a power-up definition: its boost value and target attribute, both shared through
    /// the lookup.
    /// </summary>
    private Persistence.BasicModel.PowerUpDefinition Convert(global::RENVOLOR.DataModel.Attributes.PowerUpDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.PowerUpDefinition)converted;
        }

        var target = new Persistence.BasicModel.PowerUpDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Boost = (global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue?)ConvertObject(source.Boost)!;
        target.TargetAttribute = (global::RENVOLOR.AttributeSystem.AttributeDefinition?)ConvertObject(source.TargetAttribute)!;
        return target;
    }

    /// <summary>
    /// Converts a power-up value: the aggregate type, value and maximum, the constant element and
    /// each related attribute relationship.
    /// </summary>
    private Persistence.BasicModel.PowerUpDefinitionValue Convert(global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.PowerUpDefinitionValue)converted;
        }

        var target = new Persistence.BasicModel.PowerUpDefinitionValue();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AggregateType = source.AggregateType;
        target.ConstantValue = (global::RENVOLOR.AttributeSystem.SimpleElement?)ConvertObject(source.ConstantValue)!;
        target.MaximumValue = source.MaximumValue;
        target.Value = source.Value;
        // Related values keep source order, and a relationship shared by several values becomes
        // one target in each list.
        if (source.RelatedValues != null)
        {
            foreach (var x in source.RelatedValues)
            {
                target.RelatedValues.Add((global::RENVOLOR.AttributeSystem.AttributeRelationship)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a quest definition. Its level bounds, numbers, money and flags are copied, and the
    /// qualified class, quest giver and the item, kill and reward lists are converted.
    /// </summary>
    private Persistence.BasicModel.QuestDefinition Convert(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.QuestDefinition)converted;
        }

        var target = new Persistence.BasicModel.QuestDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Group = source.Group;
        target.MaximumCharacterLevel = source.MaximumCharacterLevel;
        target.MinimumCharacterLevel = source.MinimumCharacterLevel;
        target.Name = source.Name;
        target.Number = source.Number;
        target.QualifiedCharacter = (global::RENVOLOR.DataModel.Configuration.CharacterClass?)ConvertObject(source.QualifiedCharacter)!;
        // The quest giver's own Quests list usually contains this quest, and the early
        // registration stops that loop.
        target.QuestGiver = (global::RENVOLOR.DataModel.Configuration.MonsterDefinition?)ConvertObject(source.QuestGiver)!;
        target.RefuseNumber = source.RefuseNumber;
        target.Repeatable = source.Repeatable;
        target.RequiredStartMoney = source.RequiredStartMoney;
        target.RequiresClientAction = source.RequiresClientAction;
        target.StartingNumber = source.StartingNumber;
        if (source.RequiredItems != null)
        {
            foreach (var x in source.RequiredItems)
            {
                target.RequiredItems.Add((global::RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement)ConvertObject(x)!);
            }
        }

        if (source.RequiredMonsterKills != null)
        {
            foreach (var x in source.RequiredMonsterKills)
            {
                target.RequiredMonsterKills.Add((global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement)ConvertObject(x)!);
            }
        }

        if (source.Rewards != null)
        {
            foreach (var x in source.Rewards)
            {
                target.Rewards.Add((global::RENVOLOR.DataModel.Configuration.Quests.QuestReward)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a quest item requirement: the minimum number, the item definition and the drop
    /// group that supplies it.
    /// </summary>
    private Persistence.BasicModel.QuestItemRequirement Convert(global::RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.QuestItemRequirement)converted;
        }

        var target = new Persistence.BasicModel.QuestItemRequirement();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.DropItemGroup = (global::RENVOLOR.DataModel.Configuration.DropItemGroup?)ConvertObject(source.DropItemGroup)!;
        target.Item = (global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?)ConvertObject(source.Item)!;
        target.MinimumNumber = source.MinimumNumber;
        return target;
    }

    /// <summary>
    /// Converts a monster kill requirement: the minimum number and the monster, shared with every
    /// other link to that monster.
    /// </summary>
    private Persistence.BasicModel.QuestMonsterKillRequirement Convert(global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.QuestMonsterKillRequirement)converted;
        }

        var target = new Persistence.BasicModel.QuestMonsterKillRequirement();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.MinimumNumber = source.MinimumNumber;
        target.Monster = (global::RENVOLOR.DataModel.Configuration.MonsterDefinition?)ConvertObject(source.Monster)!;
        return target;
    }

    /// <summary>
    /// Converts a character's kill progress toward one requirement: the kill count and the
    /// requirement, shared with the quest definition's own list.
    /// </summary>
    private Persistence.BasicModel.QuestMonsterKillRequirementState Convert(global::RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.QuestMonsterKillRequirementState)converted;
        }

        var target = new Persistence.BasicModel.QuestMonsterKillRequirementState();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.KillCount = source.KillCount;
        target.Requirement = (global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement?)ConvertObject(source.Requirement)!;
        return target;
    }

    /// <summary>
    /// Converts a quest reward. Its type and value are copied, and its attribute, skill and item
    /// reward are converted. ItemReward is an item instance, so it goes through the Item overload
    /// rather than the definition one.
    /// </summary>
    private Persistence.BasicModel.QuestReward Convert(global::RENVOLOR.DataModel.Configuration.Quests.QuestReward source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.QuestReward)converted;
        }

        var target = new Persistence.BasicModel.QuestReward();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AttributeReward = (global::RENVOLOR.AttributeSystem.AttributeDefinition?)ConvertObject(source.AttributeReward)!;
        target.ItemReward = (global::RENVOLOR.DataModel.Entities.Item?)ConvertObject(source.ItemReward)!;
        target.RewardType = source.RewardType;
        target.SkillReward = (global::RENVOLOR.DataModel.Configuration.Skill?)ConvertObject(source.SkillReward)!;
        target.Value = source.Value;
        return target;
    }

    /// <summary>
    /// Converts a plain rectangle by copying its corner coordinates as given.
    /// </summary>
    private Persistence.BasicModel.Rectangle Convert(global::RENVOLOR.DataModel.Configuration.Rectangle source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.Rectangle)converted;
        }

        var target = new Persistence.BasicModel.Rectangle();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.X1 = source.X1;
        target.X2 = source.X2;
        target.Y1 = source.Y1;
        target.Y2 = source.Y2;
        return target;
    }

    /// <summary>
    /// Converts simple crafting settings. Money, success chances, result option chances and
    /// percentage additions are copied, then the required and result item lists are converted.
    /// </summary>
    private Persistence.BasicModel.SimpleCraftingSettings Convert(global::RENVOLOR.DataModel.Configuration.ItemCrafting.SimpleCraftingSettings source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.SimpleCraftingSettings)converted;
        }

        var target = new Persistence.BasicModel.SimpleCraftingSettings();
        _converted.Add(source, target);
        target.Id = source.GetId();
        // The success percentages and chances are copied as given; nothing here checks that
        // SuccessPercent stays within MaximumSuccessPercent.
        target.MaximumSuccessPercent = source.MaximumSuccessPercent;
        target.Money = source.Money;
        target.MoneyPerFinalSuccessPercentage = source.MoneyPerFinalSuccessPercentage;
        target.MultipleAllowed = source.MultipleAllowed;
        target.NpcPriceDivisor = source.NpcPriceDivisor;
        target.ResultItemExcellentOptionChance = source.ResultItemExcellentOptionChance;
        target.ResultItemLuckOptionChance = source.ResultItemLuckOptionChance;
        target.ResultItemMaxExcOptionCount = source.ResultItemMaxExcOptionCount;
        target.ResultItemSelect = source.ResultItemSelect;
        target.ResultItemSkillChance = source.ResultItemSkillChance;
        target.SuccessPercent = source.SuccessPercent;
        target.SuccessPercentageAdditionForAncientItem = source.SuccessPercentageAdditionForAncientItem;
        target.SuccessPercentageAdditionForExcellentItem = source.SuccessPercentageAdditionForExcellentItem;
        target.SuccessPercentageAdditionForGuardianItem = source.SuccessPercentageAdditionForGuardianItem;
        target.SuccessPercentageAdditionForLuck = source.SuccessPercentageAdditionForLuck;
        target.SuccessPercentageAdditionForSocketItem = source.SuccessPercentageAdditionForSocketItem;
        if (source.RequiredItems != null)
        {
            foreach (var x in source.RequiredItems)
            {
                target.RequiredItems.Add((global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingRequiredItem)ConvertObject(x)!);
            }
        }

        if (source.ResultItems != null)
        {
            foreach (var x in source.ResultItems)
            {
                target.ResultItems.Add((global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a skill. Its damage, range, hit and target settings are copied, and its area
    /// settings, elemental target, magic effect, master definition and four lists are converted.
    /// </summary>
    private Persistence.BasicModel.Skill Convert(global::RENVOLOR.DataModel.Configuration.Skill source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.Skill)converted;
        }

        var target = new Persistence.BasicModel.Skill();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AreaSkillSettings = (global::RENVOLOR.DataModel.Configuration.AreaSkillSettings?)ConvertObject(source.AreaSkillSettings)!;
        target.AttackDamage = source.AttackDamage;
        target.DamageType = source.DamageType;
        target.ElementalModifierTarget = (global::RENVOLOR.AttributeSystem.AttributeDefinition?)ConvertObject(source.ElementalModifierTarget)!;
        target.ImplicitTargetRange = source.ImplicitTargetRange;
        target.MagicEffectDef = (global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition?)ConvertObject(source.MagicEffectDef)!;
        // The master definition may lead back to this skill through ReplacedSkill or
        // RequiredMasterSkills, and that link resolves to the target registered above.
        target.MasterDefinition = (global::RENVOLOR.DataModel.Configuration.MasterSkillDefinition?)ConvertObject(source.MasterDefinition)!;
        target.MovesTarget = source.MovesTarget;
        target.MovesToTarget = source.MovesToTarget;
        target.Name = source.Name;
        target.Number = source.Number;
        target.NumberOfHitsPerAttack = source.NumberOfHitsPerAttack;
        target.Range = source.Range;
        target.SkillType = source.SkillType;
        target.SkipElementalModifier = source.SkipElementalModifier;
        target.Target = source.Target;
        target.TargetRestriction = source.TargetRestriction;
        if (source.AttributeRelationships != null)
        {
            foreach (var x in source.AttributeRelationships)
            {
                target.AttributeRelationships.Add((global::RENVOLOR.AttributeSystem.AttributeRelationship)ConvertObject(x)!);
            }
        }

        // ConsumeRequirements and Requirements are separate lists of the same type. A requirement
        // instance in both becomes one target listed in each.
        if (source.ConsumeRequirements != null)
        {
            foreach (var x in source.ConsumeRequirements)
            {
                target.ConsumeRequirements.Add((global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement)ConvertObject(x)!);
            }
        }

        if (source.QualifiedCharacters != null)
        {
            foreach (var x in source.QualifiedCharacters)
            {
                target.QualifiedCharacters.Add((global::RENVOLOR.DataModel.Configuration.CharacterClass)ConvertObject(x)!);
            }
        }

        if (source.Requirements != null)
        {
            foreach (var x in source.Requirements)
            {
                target.Requirements.Add((global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts a skill combo by copying its name and completion time and converting its steps in
    /// source order.
    /// </summary>
    private Persistence.BasicModel.SkillComboDefinition Convert(global::RENVOLOR.DataModel.Configuration.SkillComboDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.SkillComboDefinition)converted;
        }

        var target = new Persistence.BasicModel.SkillComboDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.MaximumCompletionTime = source.MaximumCompletionTime;
        target.Name = source.Name;
        if (source.Steps != null)
        {
            foreach (var x in source.Steps)
            {
                target.Steps.Add((global::RENVOLOR.DataModel.Configuration.SkillComboStep)ConvertObject(x)!);
            }
        }

        return target;
    }

    /// <summary>
    /// Converts one combo step: its order, final-step flag and the skill it requires.
    /// </summary>
    private Persistence.BasicModel.SkillComboStep Convert(global::RENVOLOR.DataModel.Configuration.SkillComboStep source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.SkillComboStep)converted;
        }

        var target = new Persistence.BasicModel.SkillComboStep();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.IsFinalStep = source.IsFinalStep;
        target.Order = source.Order;
        target.Skill = (global::RENVOLOR.DataModel.Configuration.Skill?)ConvertObject(source.Skill)!;
        return target;
    }

    /// <summary>
    /// Converts a learned skill entry. Only Skill goes through ConvertObject; the attribute and
    /// power-up fields are assigned directly and are not registered in _converted.
    /// </summary>
    private Persistence.BasicModel.SkillEntry Convert(global::RENVOLOR.DataModel.Entities.SkillEntry source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.SkillEntry)converted;
        }

        var target = new Persistence.BasicModel.SkillEntry();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Attributes = source.Attributes;
        target.Level = source.Level;
        target.PowerUpChance = source.PowerUpChance;
        target.PowerUpChancePvp = source.PowerUpChancePvp;
        target.PowerUpDuration = source.PowerUpDuration;
        target.PowerUpDurationPvp = source.PowerUpDurationPvp;
        target.PowerUps = source.PowerUps;
        target.PowerUpsPvp = source.PowerUpsPvp;
        target.Skill = (global::RENVOLOR.DataModel.Configuration.Skill?)ConvertObject(source.Skill)!;
        return target;
    }

    /// <summary>
    /// Converts a stat attribute definition: its base value, the increasable-by-player flag and the
    /// attribute definition it rests on.
    /// </summary>
    private Persistence.BasicModel.StatAttributeDefinition Convert(global::RENVOLOR.DataModel.Configuration.StatAttributeDefinition source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.StatAttributeDefinition)converted;
        }

        var target = new Persistence.BasicModel.StatAttributeDefinition();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Attribute = (global::RENVOLOR.AttributeSystem.AttributeDefinition?)ConvertObject(source.Attribute)!;
        target.BaseValue = source.BaseValue;
        target.IncreasableByPlayer = source.IncreasableByPlayer;
        return target;
    }

    /// <summary>
    /// Converts the system configuration by copying start, schema, resolver, network observation
    /// and console settings as they are, with no links to follow.
    /// </summary>
    private Persistence.BasicModel.SystemConfiguration Convert(global::RENVOLOR.DataModel.Configuration.SystemConfiguration source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.SystemConfiguration)converted;
        }

        var target = new Persistence.BasicModel.SystemConfiguration();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.AutoStart = source.AutoStart;
        target.AutoUpdateSchema = source.AutoUpdateSchema;
        target.IpResolver = source.IpResolver;
        target.IpResolverParameter = source.IpResolverParameter;
        target.NetworkAnalyzerLiveBufferSize = source.NetworkAnalyzerLiveBufferSize;
        target.NetworkObservationArchivePath = source.NetworkObservationArchivePath;
        target.NetworkObservationMaxSessionSizeMb = source.NetworkObservationMaxSessionSizeMb;
        target.NetworkObservationMaxTotalSizeMb = source.NetworkObservationMaxTotalSizeMb;
        target.NetworkObservationRetentionDays = source.NetworkObservationRetentionDays;
        target.ReadConsoleInput = source.ReadConsoleInput;
        target.TimeZoneId = source.TimeZoneId;
        return target;
    }

    /// <summary>
    /// Converts a warp entry: cost, index, level requirement and name, plus the exit gate it leads
    /// to.
    /// </summary>
    private Persistence.BasicModel.WarpInfo Convert(global::RENVOLOR.DataModel.Configuration.WarpInfo source)
    {
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.WarpInfo)converted;
        }

        var target = new Persistence.BasicModel.WarpInfo();
        _converted.Add(source, target);
        target.Id = source.GetId();
        target.Costs = source.Costs;
        // The gate is usually already converted through its map, and then this line links that
        // existing target, so the warp and the map share one gate.
        target.Gate = (global::RENVOLOR.DataModel.Configuration.ExitGate?)ConvertObject(source.Gate)!;
        target.Index = source.Index;
        target.LevelRequirement = source.LevelRequirement;
        target.Name = source.Name;
        return target;
    }
}
