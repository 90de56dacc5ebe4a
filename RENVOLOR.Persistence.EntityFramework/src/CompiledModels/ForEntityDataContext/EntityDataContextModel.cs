/*
 * Builds the EF Core runtime model for EntityDataContext once, in the static constructor, and
 * exposes it through Instance as an IModel. Initialize fills the empty model in ordered phases
 * over the same 131 entity types. It creates every type first, then wires the foreign keys between
 * them, then attaches each type's annotations, and last adds model-wide settings for the Npgsql
 * PostgreSQL provider. The static constructor runs Initialize either inline or on a dedicated
 * thread with an explicit stack size, chosen by an AppContext switch. Only after that does it call
 * FinalizeModel, whose result becomes the single shared instance.
 */
using System;
using System.Threading;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Ties this model to the EntityDataContext type named here. If that context class is renamed
    /// or moved, this typeof must follow or the code stops compiling.
    /// </summary>
    [DbContext(typeof(global::RENVOLOR.Persistence.EntityFramework.EntityDataContext))]
    public class EntityDataContextModel : RuntimeModel
    {
        /// <summary>
        /// The runtime runs this at most once per application domain, the first time the type is
        /// touched, and any other thread that touches the type meanwhile waits until it finishes.
        /// If Initialize or FinalizeModel throws here, the type fails to initialize. Every later
        /// read of Instance then throws TypeInitializationException instead of returning a
        /// half-built model.
        /// </summary>
        static EntityDataContextModel()
        {
            // The private constructor leaves the model empty. Every entity type, key and
            // annotation is added by Initialize, so this object must not be handed out before
            // FinalizeModel has run on it.
            var model = new EntityDataContextModel();
            // C# runs all static field initializers before the static constructor body, so the
            // switch field already holds its value here even though it is declared further down
            // the class. When the switch is on, Initialize runs on the calling thread with
            // whatever stack that thread has.
            if (_useOldBehavior31751)
            {
                // On this inline path any exception from Initialize propagates straight out of the
                // static constructor and becomes a type initialization failure.
                model.Initialize();
            }
            else
            {
                // Otherwise Initialize runs on a new thread whose stack is set explicitly to 10 *
                // 1024 * 1024 = 10,485,760 bytes. The stack depth available to Initialize and the
                // Create calls beneath it then no longer depends on whichever thread first touched
                // this type. An exception thrown inside Initialize on this thread is unhandled
                // there, and in .NET that ends the process rather than surfacing as a type
                // initialization error.
                var thread = new Thread(model.Initialize, 10 * 1024 * 1024);
                // Start followed at once by Join makes the hand-off synchronous. The static
                // constructor stays blocked until Initialize has returned, so FinalizeModel below
                // never sees a model that is still being filled.
                thread.Start();
                // While it waits here, the calling thread is still inside this type's initializer.
                // Code run by Initialize must therefore not touch static members of this class
                // such as Instance: the worker would wait for the initializer, the initializer
                // would wait for the worker, and neither would finish.
                thread.Join();
            }

            // FinalizeModel is called only after every entity type, key and annotation exists, and
            // its result, cast back to this class, becomes the shared instance. If FinalizeModel
            // returned a different type, the cast would throw InvalidCastException and type
            // initialization would fail.
            _instance = (EntityDataContextModel)model.FinalizeModel();
        }

        /// <summary>
        /// The entityTypeCount of 131 equals the number of Create calls in Initialize, one per
        /// entity type, so adding or removing a type means changing both. typeConfigurationCount is
        /// 0, matching the fact that Initialize adds no type configurations. skipDetectChanges set
        /// to false leaves change detection switched on. The Guid is a fixed identifier for this
        /// model.
        /// </summary>
        private EntityDataContextModel()
            : base(skipDetectChanges: false, modelId: new Guid("075c1dc4-b15f-400b-88fe-b82fde54411d"), entityTypeCount: 131, typeConfigurationCount: 0)
        {
        }

        /// <summary>
        /// True only when the named AppContext switch is present and set to true. A missing switch
        /// makes TryGetSwitch return false, so by default the dedicated-thread path is taken. The
        /// field is read only by the static constructor, so the switch must be set before this type
        /// is first used; setting it later has no effect in the running process.
        /// </summary>
        private static readonly bool _useOldBehavior31751 =
            AppContext.TryGetSwitch("Microsoft.EntityFrameworkCore.Issue31751", out var enabled31751) && enabled31751;

        /// <summary>
        /// Written once, at the end of the static constructor, and private, so nothing outside this
        /// class can replace it. It stays null only while the static constructor is still running.
        /// </summary>
        private static EntityDataContextModel _instance;
        /// <summary>
        /// Reading this property is what triggers the static constructor on first use. The first
        /// caller pays the whole build cost, and every later caller gets the same finalized object.
        /// The IModel return type hides the mutable RuntimeModel members from callers.
        /// </summary>
        public static IModel Instance => _instance;

        /// <summary>
        /// Builds the model in a fixed order of phases: all entity types, then all foreign keys,
        /// then per-type annotations, then model-wide annotations. Each foreign key call takes both
        /// of its entity types as arguments, and several relationships form cycles. For example,
        /// castle siege configuration and castle siege zone definition point at each other, as do
        /// skill and master skill definition. No order of Create calls alone could create every
        /// referenced type before the types that refer to it, so all types are created first.
        /// </summary>
        private void Initialize()
        {
            // Each Create call receives this model and returns the new entity type. The result is
            // kept in a local so the key and annotation phases can refer to it. The list is in
            // alphabetical order of type name. A new entity type needs a Create call here, its
            // foreign key calls and an annotation call further down, and a changed count in the
            // constructor.
            var account = AccountEntityType.Create(this);
            var accountAttributeGrant = AccountAttributeGrantEntityType.Create(this);
            var accountCharacterClass = AccountCharacterClassEntityType.Create(this);
            var accountExternalLink = AccountExternalLinkEntityType.Create(this);
            var appearanceData = AppearanceDataEntityType.Create(this);
            var areaSkillSettings = AreaSkillSettingsEntityType.Create(this);
            var assetOperation = AssetOperationEntityType.Create(this);
            var attributeDefinition = AttributeDefinitionEntityType.Create(this);
            var attributeRelationship = AttributeRelationshipEntityType.Create(this);
            var attributeRequirement = AttributeRequirementEntityType.Create(this);
            var battleZoneDefinition = BattleZoneDefinitionEntityType.Create(this);
            var buff = BuffEntityType.Create(this);
            var cashShopCoinGrant = CashShopCoinGrantEntityType.Create(this);
            var cashShopConfiguration = CashShopConfigurationEntityType.Create(this);
            var cashShopPackage = CashShopPackageEntityType.Create(this);
            var cashShopProduct = CashShopProductEntityType.Create(this);
            var cashShopStorageItem = CashShopStorageItemEntityType.Create(this);
            var castleSiegeConfiguration = CastleSiegeConfigurationEntityType.Create(this);
            var castleSiegeData = CastleSiegeDataEntityType.Create(this);
            var castleSiegeGuild = CastleSiegeGuildEntityType.Create(this);
            var castleSiegeGuildRegistration = CastleSiegeGuildRegistrationEntityType.Create(this);
            var castleSiegeNpcDefinition = CastleSiegeNpcDefinitionEntityType.Create(this);
            var castleSiegeNpcState = CastleSiegeNpcStateEntityType.Create(this);
            var castleSiegePendingReward = CastleSiegePendingRewardEntityType.Create(this);
            var castleSiegeStateScheduleEntry = CastleSiegeStateScheduleEntryEntityType.Create(this);
            var castleSiegeUpgradeDefinition = CastleSiegeUpgradeDefinitionEntityType.Create(this);
            var castleSiegeZoneDefinition = CastleSiegeZoneDefinitionEntityType.Create(this);
            var character = CharacterEntityType.Create(this);
            var characterClass = CharacterClassEntityType.Create(this);
            var characterDropItemGroup = CharacterDropItemGroupEntityType.Create(this);
            var characterQuestState = CharacterQuestStateEntityType.Create(this);
            var chatServerDefinition = ChatServerDefinitionEntityType.Create(this);
            var chatServerEndpoint = ChatServerEndpointEntityType.Create(this);
            var combinationBonusRequirement = CombinationBonusRequirementEntityType.Create(this);
            // Configuration update, configuration update state, crywolf data, friend and system
            // configuration appear in no foreign key call below, neither as the referring type nor
            // as the referred one. Within this model they stand alone, but each still receives its
            // annotations in the later phase.
            var configurationUpdate = ConfigurationUpdateEntityType.Create(this);
            var configurationUpdateState = ConfigurationUpdateStateEntityType.Create(this);
            var connectServerDefinition = ConnectServerDefinitionEntityType.Create(this);
            var constValueAttribute = ConstValueAttributeEntityType.Create(this);
            var crywolfData = CrywolfDataEntityType.Create(this);
            var dropItemGroup = DropItemGroupEntityType.Create(this);
            var dropItemGroupItemDefinition = DropItemGroupItemDefinitionEntityType.Create(this);
            var duelArea = DuelAreaEntityType.Create(this);
            var duelConfiguration = DuelConfigurationEntityType.Create(this);
            var enterGate = EnterGateEntityType.Create(this);
            var exitGate = ExitGateEntityType.Create(this);
            var friend = FriendEntityType.Create(this);
            var gameClientDefinition = GameClientDefinitionEntityType.Create(this);
            // Game configuration declares only three keys of its own, yet more than twenty keys
            // below point at it, from attribute definitions and character classes to skills and
            // warp info. That makes it the hub that most definition types hang from.
            var gameConfiguration = GameConfigurationEntityType.Create(this);
            var gameMapDefinition = GameMapDefinitionEntityType.Create(this);
            var gameMapDefinitionDropItemGroup = GameMapDefinitionDropItemGroupEntityType.Create(this);
            var gameMapTerrainVariant = GameMapTerrainVariantEntityType.Create(this);
            var gameServerConfiguration = GameServerConfigurationEntityType.Create(this);
            var gameServerConfigurationGameMapDefinition = GameServerConfigurationGameMapDefinitionEntityType.Create(this);
            var gameServerDefinition = GameServerDefinitionEntityType.Create(this);
            var gameServerEndpoint = GameServerEndpointEntityType.Create(this);
            var gensAbuse = GensAbuseEntityType.Create(this);
            var gensMember = GensMemberEntityType.Create(this);
            var guild = GuildEntityType.Create(this);
            var guildChatBinding = GuildChatBindingEntityType.Create(this);
            var guildMember = GuildMemberEntityType.Create(this);
            var increasableItemOption = IncreasableItemOptionEntityType.Create(this);
            var item = ItemEntityType.Create(this);
            var itemAppearance = ItemAppearanceEntityType.Create(this);
            var itemAppearanceItemOptionType = ItemAppearanceItemOptionTypeEntityType.Create(this);
            var itemBasePowerUpDefinition = ItemBasePowerUpDefinitionEntityType.Create(this);
            var itemCrafting = ItemCraftingEntityType.Create(this);
            var itemCraftingRequiredItem = ItemCraftingRequiredItemEntityType.Create(this);
            var itemCraftingRequiredItemItemDefinition = ItemCraftingRequiredItemItemDefinitionEntityType.Create(this);
            var itemCraftingRequiredItemItemOptionType = ItemCraftingRequiredItemItemOptionTypeEntityType.Create(this);
            var itemCraftingResultItem = ItemCraftingResultItemEntityType.Create(this);
            // Item definition is referred to by more than twenty keys below, from cash shop
            // products, crafting items, drop groups, jewel mixes, mini games, quest requirements
            // and items themselves. A change to its key shape therefore touches many relationships
            // at once.
            var itemDefinition = ItemDefinitionEntityType.Create(this);
            var itemDefinitionCharacterClass = ItemDefinitionCharacterClassEntityType.Create(this);
            var itemDefinitionItemOptionDefinition = ItemDefinitionItemOptionDefinitionEntityType.Create(this);
            var itemDefinitionItemSetGroup = ItemDefinitionItemSetGroupEntityType.Create(this);
            var itemDropItemGroup = ItemDropItemGroupEntityType.Create(this);
            var itemDropItemGroupItemDefinition = ItemDropItemGroupItemDefinitionEntityType.Create(this);
            var itemItemOfItemSet = ItemItemOfItemSetEntityType.Create(this);
            var itemLevelBonusTable = ItemLevelBonusTableEntityType.Create(this);
            var itemLevelPrice = ItemLevelPriceEntityType.Create(this);
            var itemOfItemSet = ItemOfItemSetEntityType.Create(this);
            var itemOption = ItemOptionEntityType.Create(this);
            var itemOptionCombinationBonus = ItemOptionCombinationBonusEntityType.Create(this);
            var itemOptionDefinition = ItemOptionDefinitionEntityType.Create(this);
            var itemOptionLink = ItemOptionLinkEntityType.Create(this);
            var itemOptionOfLevel = ItemOptionOfLevelEntityType.Create(this);
            var itemOptionType = ItemOptionTypeEntityType.Create(this);
            var itemPriceDefinition = ItemPriceDefinitionEntityType.Create(this);
            var itemRequirementFormula = ItemRequirementFormulaEntityType.Create(this);
            var itemSetGroup = ItemSetGroupEntityType.Create(this);
            var itemSlotType = ItemSlotTypeEntityType.Create(this);
            var itemStatProfile = ItemStatProfileEntityType.Create(this);
            var itemStatTerms = ItemStatTermsEntityType.Create(this);
            // Item storage is created near the end of this alphabetical list, yet the very first
            // foreign key below, on Account, points at it. That only works because no key is built
            // until this whole list has run. Item storage declares no key of its own here but is
            // referred to from account, character, item and monster definition.
            var itemStorage = ItemStorageEntityType.Create(this);
            var jewelBankBalance = JewelBankBalanceEntityType.Create(this);
            var jewelMix = JewelMixEntityType.Create(this);
            var letterBody = LetterBodyEntityType.Create(this);
            var letterHeader = LetterHeaderEntityType.Create(this);
            var levelBonus = LevelBonusEntityType.Create(this);
            var magicEffectDefinition = MagicEffectDefinitionEntityType.Create(this);
            var masterSkillDefinition = MasterSkillDefinitionEntityType.Create(this);
            var masterSkillDefinitionSkill = MasterSkillDefinitionSkillEntityType.Create(this);
            var masterSkillRoot = MasterSkillRootEntityType.Create(this);
            var miniGameChangeEvent = MiniGameChangeEventEntityType.Create(this);
            var miniGameDefinition = MiniGameDefinitionEntityType.Create(this);
            var miniGameRankingEntry = MiniGameRankingEntryEntityType.Create(this);
            var miniGameReward = MiniGameRewardEntityType.Create(this);
            var miniGameSpawnWave = MiniGameSpawnWaveEntityType.Create(this);
            var miniGameTerrainChange = MiniGameTerrainChangeEntityType.Create(this);
            var monsterAttribute = MonsterAttributeEntityType.Create(this);
            var monsterDefinition = MonsterDefinitionEntityType.Create(this);
            var monsterDefinitionDropItemGroup = MonsterDefinitionDropItemGroupEntityType.Create(this);
            var monsterSpawnArea = MonsterSpawnAreaEntityType.Create(this);
            var plugInConfiguration = PlugInConfigurationEntityType.Create(this);
            var powerUpDefinition = PowerUpDefinitionEntityType.Create(this);
            // Power up definition value declares no key of its own here but is referred to by six
            // keys: one from attribute relationship, four from magic effect definition and one
            // from power up definition.
            var powerUpDefinitionValue = PowerUpDefinitionValueEntityType.Create(this);
            var questDefinition = QuestDefinitionEntityType.Create(this);
            var questItemRequirement = QuestItemRequirementEntityType.Create(this);
            var questMonsterKillRequirement = QuestMonsterKillRequirementEntityType.Create(this);
            var questMonsterKillRequirementState = QuestMonsterKillRequirementStateEntityType.Create(this);
            var questReward = QuestRewardEntityType.Create(this);
            // Rectangle declares no key of its own here but is referred to by three separate keys
            // from battle zone definition.
            var rectangle = RectangleEntityType.Create(this);
            var simpleCraftingSettings = SimpleCraftingSettingsEntityType.Create(this);
            var skill = SkillEntityType.Create(this);
            var skillCharacterClass = SkillCharacterClassEntityType.Create(this);
            var skillComboDefinition = SkillComboDefinitionEntityType.Create(this);
            var skillComboStep = SkillComboStepEntityType.Create(this);
            var skillEntry = SkillEntryEntityType.Create(this);
            var statAttribute = StatAttributeEntityType.Create(this);
            var statAttributeDefinition = StatAttributeDefinitionEntityType.Create(this);
            var systemConfiguration = SystemConfigurationEntityType.Create(this);
            var warpInfo = WarpInfoEntityType.Create(this);

            // Foreign keys are created per owning type, in the same alphabetical order as the
            // Create calls. Each call passes the type whose class defines the key first and the
            // type it refers to second. The number in a method name only tells apart the keys of
            // one type, so CreateForeignKey1 on Account and CreateForeignKey1 on
            // AccountAttributeGrant are unrelated relationships.
            AccountEntityType.CreateForeignKey1(account, itemStorage);
            AccountAttributeGrantEntityType.CreateForeignKey1(accountAttributeGrant, account);
            AccountAttributeGrantEntityType.CreateForeignKey2(accountAttributeGrant, attributeDefinition);
            AccountCharacterClassEntityType.CreateForeignKey1(accountCharacterClass, account);
            AccountCharacterClassEntityType.CreateForeignKey2(accountCharacterClass, characterClass);
            AccountExternalLinkEntityType.CreateForeignKey1(accountExternalLink, account);
            AppearanceDataEntityType.CreateForeignKey1(appearanceData, characterClass);
            AssetOperationEntityType.CreateForeignKey1(assetOperation, account);
            AttributeDefinitionEntityType.CreateForeignKey1(attributeDefinition, gameConfiguration);
            // Attribute relationship has seven keys. Three of them, the third, fourth and seventh,
            // point at attribute definition, so one relationship row can refer to up to three
            // different attribute definitions. The rest point at character class, game
            // configuration, power up definition value and skill.
            AttributeRelationshipEntityType.CreateForeignKey1(attributeRelationship, characterClass);
            AttributeRelationshipEntityType.CreateForeignKey2(attributeRelationship, gameConfiguration);
            AttributeRelationshipEntityType.CreateForeignKey3(attributeRelationship, attributeDefinition);
            AttributeRelationshipEntityType.CreateForeignKey4(attributeRelationship, attributeDefinition);
            AttributeRelationshipEntityType.CreateForeignKey5(attributeRelationship, powerUpDefinitionValue);
            AttributeRelationshipEntityType.CreateForeignKey6(attributeRelationship, skill);
            AttributeRelationshipEntityType.CreateForeignKey7(attributeRelationship, attributeDefinition);
            // Attribute requirement has six keys: two to skill and one each to attribute
            // definition, game map definition, game server definition and item definition. Each is
            // its own relationship even where two of them share a target type.
            AttributeRequirementEntityType.CreateForeignKey1(attributeRequirement, attributeDefinition);
            AttributeRequirementEntityType.CreateForeignKey2(attributeRequirement, gameMapDefinition);
            AttributeRequirementEntityType.CreateForeignKey3(attributeRequirement, gameServerDefinition);
            AttributeRequirementEntityType.CreateForeignKey4(attributeRequirement, itemDefinition);
            AttributeRequirementEntityType.CreateForeignKey5(attributeRequirement, skill);
            AttributeRequirementEntityType.CreateForeignKey6(attributeRequirement, skill);
            // Battle zone definition holds three separate keys to rectangle, so a single zone can
            // refer to three different rectangles.
            BattleZoneDefinitionEntityType.CreateForeignKey1(battleZoneDefinition, rectangle);
            BattleZoneDefinitionEntityType.CreateForeignKey2(battleZoneDefinition, rectangle);
            BattleZoneDefinitionEntityType.CreateForeignKey3(battleZoneDefinition, rectangle);
            BuffEntityType.CreateForeignKey1(buff, magicEffectDefinition);
            BuffEntityType.CreateForeignKey2(buff, monsterDefinition);
            CashShopCoinGrantEntityType.CreateForeignKey1(cashShopCoinGrant, account);
            CashShopPackageEntityType.CreateForeignKey1(cashShopPackage, cashShopConfiguration);
            CashShopProductEntityType.CreateForeignKey1(cashShopProduct, cashShopPackage);
            CashShopProductEntityType.CreateForeignKey2(cashShopProduct, itemDefinition);
            CashShopStorageItemEntityType.CreateForeignKey1(cashShopStorageItem, account);
            // Castle siege configuration and castle siege zone definition refer to each other. The
            // first and third keys here point from the configuration to zone definitions, and two
            // keys further down point from zone definitions back to the configuration. The
            // configuration also carries two keys each to game map definition and item definition.
            CastleSiegeConfigurationEntityType.CreateForeignKey1(castleSiegeConfiguration, castleSiegeZoneDefinition);
            CastleSiegeConfigurationEntityType.CreateForeignKey2(castleSiegeConfiguration, gameMapDefinition);
            CastleSiegeConfigurationEntityType.CreateForeignKey3(castleSiegeConfiguration, castleSiegeZoneDefinition);
            CastleSiegeConfigurationEntityType.CreateForeignKey4(castleSiegeConfiguration, gameMapDefinition);
            CastleSiegeConfigurationEntityType.CreateForeignKey5(castleSiegeConfiguration, itemDefinition);
            CastleSiegeConfigurationEntityType.CreateForeignKey6(castleSiegeConfiguration, itemDefinition);
            CastleSiegeDataEntityType.CreateForeignKey1(castleSiegeData, guild);
            CastleSiegeGuildEntityType.CreateForeignKey1(castleSiegeGuild, castleSiegeData);
            CastleSiegeGuildEntityType.CreateForeignKey2(castleSiegeGuild, guild);
            CastleSiegeGuildRegistrationEntityType.CreateForeignKey1(castleSiegeGuildRegistration, guild);
            CastleSiegeNpcDefinitionEntityType.CreateForeignKey1(castleSiegeNpcDefinition, castleSiegeConfiguration);
            CastleSiegeNpcDefinitionEntityType.CreateForeignKey2(castleSiegeNpcDefinition, monsterDefinition);
            CastleSiegeNpcStateEntityType.CreateForeignKey1(castleSiegeNpcState, castleSiegeData);
            CastleSiegePendingRewardEntityType.CreateForeignKey1(castleSiegePendingReward, character);
            CastleSiegePendingRewardEntityType.CreateForeignKey2(castleSiegePendingReward, itemDefinition);
            CastleSiegeStateScheduleEntryEntityType.CreateForeignKey1(castleSiegeStateScheduleEntry, castleSiegeConfiguration);
            // Castle siege upgrade definition has five keys, all pointing at castle siege
            // configuration. Each call creates its own relationship, so removing one call drops
            // only that relationship and leaves the other four in place.
            CastleSiegeUpgradeDefinitionEntityType.CreateForeignKey1(castleSiegeUpgradeDefinition, castleSiegeConfiguration);
            CastleSiegeUpgradeDefinitionEntityType.CreateForeignKey2(castleSiegeUpgradeDefinition, castleSiegeConfiguration);
            CastleSiegeUpgradeDefinitionEntityType.CreateForeignKey3(castleSiegeUpgradeDefinition, castleSiegeConfiguration);
            CastleSiegeUpgradeDefinitionEntityType.CreateForeignKey4(castleSiegeUpgradeDefinition, castleSiegeConfiguration);
            CastleSiegeUpgradeDefinitionEntityType.CreateForeignKey5(castleSiegeUpgradeDefinition, castleSiegeConfiguration);
            CastleSiegeZoneDefinitionEntityType.CreateForeignKey1(castleSiegeZoneDefinition, castleSiegeConfiguration);
            CastleSiegeZoneDefinitionEntityType.CreateForeignKey2(castleSiegeZoneDefinition, castleSiegeConfiguration);
            // Character's fourth key points at item storage, the same type as Account's first key
            // above. Accounts and characters each reach storage through a key of their own.
            CharacterEntityType.CreateForeignKey1(character, account);
            CharacterEntityType.CreateForeignKey2(character, characterClass);
            CharacterEntityType.CreateForeignKey3(character, gameMapDefinition);
            CharacterEntityType.CreateForeignKey4(character, itemStorage);
            CharacterClassEntityType.CreateForeignKey1(characterClass, skillComboDefinition);
            CharacterClassEntityType.CreateForeignKey2(characterClass, gameConfiguration);
            CharacterClassEntityType.CreateForeignKey3(characterClass, gameMapDefinition);
            // Character class has a key to itself, so one class row can refer to another row of
            // the same type.
            CharacterClassEntityType.CreateForeignKey4(characterClass, characterClass);
            CharacterDropItemGroupEntityType.CreateForeignKey1(characterDropItemGroup, character);
            CharacterDropItemGroupEntityType.CreateForeignKey2(characterDropItemGroup, dropItemGroup);
            // Character quest state carries two keys to quest definition, its first and third,
            // plus one to character.
            CharacterQuestStateEntityType.CreateForeignKey1(characterQuestState, questDefinition);
            CharacterQuestStateEntityType.CreateForeignKey2(characterQuestState, character);
            CharacterQuestStateEntityType.CreateForeignKey3(characterQuestState, questDefinition);
            ChatServerEndpointEntityType.CreateForeignKey1(chatServerEndpoint, chatServerDefinition);
            ChatServerEndpointEntityType.CreateForeignKey2(chatServerEndpoint, gameClientDefinition);
            CombinationBonusRequirementEntityType.CreateForeignKey1(combinationBonusRequirement, itemOptionCombinationBonus);
            CombinationBonusRequirementEntityType.CreateForeignKey2(combinationBonusRequirement, itemOptionType);
            ConnectServerDefinitionEntityType.CreateForeignKey1(connectServerDefinition, gameClientDefinition);
            ConstValueAttributeEntityType.CreateForeignKey1(constValueAttribute, characterClass);
            ConstValueAttributeEntityType.CreateForeignKey2(constValueAttribute, attributeDefinition);
            ConstValueAttributeEntityType.CreateForeignKey3(constValueAttribute, gameConfiguration);
            DropItemGroupEntityType.CreateForeignKey1(dropItemGroup, gameConfiguration);
            DropItemGroupEntityType.CreateForeignKey2(dropItemGroup, monsterDefinition);
            DropItemGroupItemDefinitionEntityType.CreateForeignKey1(dropItemGroupItemDefinition, dropItemGroup);
            DropItemGroupItemDefinitionEntityType.CreateForeignKey2(dropItemGroupItemDefinition, itemDefinition);
            DuelAreaEntityType.CreateForeignKey1(duelArea, duelConfiguration);
            // Duel area points at exit gate through three separate keys and at duel configuration
            // through one. Duel configuration in turn has its own key to exit gate.
            DuelAreaEntityType.CreateForeignKey2(duelArea, exitGate);
            DuelAreaEntityType.CreateForeignKey3(duelArea, exitGate);
            DuelAreaEntityType.CreateForeignKey4(duelArea, exitGate);
            DuelConfigurationEntityType.CreateForeignKey1(duelConfiguration, exitGate);
            EnterGateEntityType.CreateForeignKey1(enterGate, gameMapDefinition);
            EnterGateEntityType.CreateForeignKey2(enterGate, exitGate);
            ExitGateEntityType.CreateForeignKey1(exitGate, gameMapDefinition);
            // These keys close a cycle that only the create-everything-first order can build. Game
            // configuration points at duel configuration, duel configuration at exit gate, exit
            // gate at game map definition, and game map definition back at game configuration.
            GameConfigurationEntityType.CreateForeignKey1(gameConfiguration, cashShopConfiguration);
            GameConfigurationEntityType.CreateForeignKey2(gameConfiguration, castleSiegeConfiguration);
            GameConfigurationEntityType.CreateForeignKey3(gameConfiguration, duelConfiguration);
            GameMapDefinitionEntityType.CreateForeignKey1(gameMapDefinition, battleZoneDefinition);
            GameMapDefinitionEntityType.CreateForeignKey2(gameMapDefinition, gameConfiguration);
            // Game map definition has a key to itself, as well as keys to battle zone definition
            // and game configuration.
            GameMapDefinitionEntityType.CreateForeignKey3(gameMapDefinition, gameMapDefinition);
            GameMapDefinitionDropItemGroupEntityType.CreateForeignKey1(gameMapDefinitionDropItemGroup, dropItemGroup);
            GameMapDefinitionDropItemGroupEntityType.CreateForeignKey2(gameMapDefinitionDropItemGroup, gameMapDefinition);
            GameMapTerrainVariantEntityType.CreateForeignKey1(gameMapTerrainVariant, gameMapDefinition);
            // This type has exactly two keys, one to game map definition and one to game server
            // configuration, which is the shape of a link between those two types.
            GameServerConfigurationGameMapDefinitionEntityType.CreateForeignKey1(gameServerConfigurationGameMapDefinition, gameMapDefinition);
            GameServerConfigurationGameMapDefinitionEntityType.CreateForeignKey2(gameServerConfigurationGameMapDefinition, gameServerConfiguration);
            GameServerDefinitionEntityType.CreateForeignKey1(gameServerDefinition, gameConfiguration);
            GameServerDefinitionEntityType.CreateForeignKey2(gameServerDefinition, gameServerConfiguration);
            GameServerEndpointEntityType.CreateForeignKey1(gameServerEndpoint, gameClientDefinition);
            GameServerEndpointEntityType.CreateForeignKey2(gameServerEndpoint, gameServerDefinition);
            // Gens abuse holds two separate keys to character, so one row can refer to two
            // characters.
            GensAbuseEntityType.CreateForeignKey1(gensAbuse, character);
            GensAbuseEntityType.CreateForeignKey2(gensAbuse, character);
            GensMemberEntityType.CreateForeignKey1(gensMember, character);
            // Guild has two separate keys to its own type, so a guild row can refer to two guild
            // rows through different relationships.
            GuildEntityType.CreateForeignKey1(guild, guild);
            GuildEntityType.CreateForeignKey2(guild, guild);
            GuildChatBindingEntityType.CreateForeignKey1(guildChatBinding, guild);
            GuildMemberEntityType.CreateForeignKey1(guildMember, guild);
            GuildMemberEntityType.CreateForeignKey2(guildMember, character);
            IncreasableItemOptionEntityType.CreateForeignKey1(increasableItemOption, itemOptionDefinition);
            IncreasableItemOptionEntityType.CreateForeignKey2(increasableItemOption, itemOptionType);
            IncreasableItemOptionEntityType.CreateForeignKey3(increasableItemOption, powerUpDefinition);
            // Item refers to item definition through two different keys, its first and third, and
            // to item storage through its second.
            ItemEntityType.CreateForeignKey1(item, itemDefinition);
            ItemEntityType.CreateForeignKey2(item, itemStorage);
            ItemEntityType.CreateForeignKey3(item, itemDefinition);
            ItemAppearanceEntityType.CreateForeignKey1(itemAppearance, appearanceData);
            ItemAppearanceEntityType.CreateForeignKey2(itemAppearance, itemDefinition);
            ItemAppearanceItemOptionTypeEntityType.CreateForeignKey1(itemAppearanceItemOptionType, itemAppearance);
            ItemAppearanceItemOptionTypeEntityType.CreateForeignKey2(itemAppearanceItemOptionType, itemOptionType);
            ItemBasePowerUpDefinitionEntityType.CreateForeignKey1(itemBasePowerUpDefinition, itemLevelBonusTable);
            ItemBasePowerUpDefinitionEntityType.CreateForeignKey2(itemBasePowerUpDefinition, itemDefinition);
            ItemBasePowerUpDefinitionEntityType.CreateForeignKey3(itemBasePowerUpDefinition, attributeDefinition);
            ItemCraftingEntityType.CreateForeignKey1(itemCrafting, monsterDefinition);
            ItemCraftingEntityType.CreateForeignKey2(itemCrafting, simpleCraftingSettings);
            ItemCraftingRequiredItemEntityType.CreateForeignKey1(itemCraftingRequiredItem, simpleCraftingSettings);
            // The crafting required item has link types on both sides: one ties it to item
            // definitions and another to item option types, each with one key to the required item
            // and one to the other type.
            ItemCraftingRequiredItemItemDefinitionEntityType.CreateForeignKey1(itemCraftingRequiredItemItemDefinition, itemCraftingRequiredItem);
            ItemCraftingRequiredItemItemDefinitionEntityType.CreateForeignKey2(itemCraftingRequiredItemItemDefinition, itemDefinition);
            ItemCraftingRequiredItemItemOptionTypeEntityType.CreateForeignKey1(itemCraftingRequiredItemItemOptionType, itemCraftingRequiredItem);
            ItemCraftingRequiredItemItemOptionTypeEntityType.CreateForeignKey2(itemCraftingRequiredItemItemOptionType, itemOptionType);
            ItemCraftingResultItemEntityType.CreateForeignKey1(itemCraftingResultItem, itemDefinition);
            ItemCraftingResultItemEntityType.CreateForeignKey2(itemCraftingResultItem, simpleCraftingSettings);
            // Item definition points at six types: magic effect definition, game configuration,
            // item slot type, item price definition, skill and item stat profile.
            ItemDefinitionEntityType.CreateForeignKey1(itemDefinition, magicEffectDefinition);
            ItemDefinitionEntityType.CreateForeignKey2(itemDefinition, gameConfiguration);
            ItemDefinitionEntityType.CreateForeignKey3(itemDefinition, itemSlotType);
            ItemDefinitionEntityType.CreateForeignKey4(itemDefinition, itemPriceDefinition);
            ItemDefinitionEntityType.CreateForeignKey5(itemDefinition, skill);
            ItemDefinitionEntityType.CreateForeignKey6(itemDefinition, itemStatProfile);
            ItemDefinitionCharacterClassEntityType.CreateForeignKey1(itemDefinitionCharacterClass, characterClass);
            ItemDefinitionCharacterClassEntityType.CreateForeignKey2(itemDefinitionCharacterClass, itemDefinition);
            ItemDefinitionItemOptionDefinitionEntityType.CreateForeignKey1(itemDefinitionItemOptionDefinition, itemDefinition);
            ItemDefinitionItemOptionDefinitionEntityType.CreateForeignKey2(itemDefinitionItemOptionDefinition, itemOptionDefinition);
            ItemDefinitionItemSetGroupEntityType.CreateForeignKey1(itemDefinitionItemSetGroup, itemDefinition);
            ItemDefinitionItemSetGroupEntityType.CreateForeignKey2(itemDefinitionItemSetGroup, itemSetGroup);
            ItemDropItemGroupEntityType.CreateForeignKey1(itemDropItemGroup, itemDefinition);
            ItemDropItemGroupEntityType.CreateForeignKey2(itemDropItemGroup, monsterDefinition);
            ItemDropItemGroupItemDefinitionEntityType.CreateForeignKey1(itemDropItemGroupItemDefinition, itemDefinition);
            ItemDropItemGroupItemDefinitionEntityType.CreateForeignKey2(itemDropItemGroupItemDefinition, itemDropItemGroup);
            // This link type joins item to item of item set with one key to each.
            ItemItemOfItemSetEntityType.CreateForeignKey1(itemItemOfItemSet, item);
            ItemItemOfItemSetEntityType.CreateForeignKey2(itemItemOfItemSet, itemOfItemSet);
            ItemLevelBonusTableEntityType.CreateForeignKey1(itemLevelBonusTable, gameConfiguration);
            ItemLevelPriceEntityType.CreateForeignKey1(itemLevelPrice, itemPriceDefinition);
            ItemOfItemSetEntityType.CreateForeignKey1(itemOfItemSet, increasableItemOption);
            ItemOfItemSetEntityType.CreateForeignKey2(itemOfItemSet, itemDefinition);
            ItemOfItemSetEntityType.CreateForeignKey3(itemOfItemSet, itemSetGroup);
            ItemOptionEntityType.CreateForeignKey1(itemOption, itemOptionType);
            ItemOptionEntityType.CreateForeignKey2(itemOption, powerUpDefinition);
            ItemOptionCombinationBonusEntityType.CreateForeignKey1(itemOptionCombinationBonus, powerUpDefinition);
            ItemOptionCombinationBonusEntityType.CreateForeignKey2(itemOptionCombinationBonus, gameConfiguration);
            ItemOptionDefinitionEntityType.CreateForeignKey1(itemOptionDefinition, gameConfiguration);
            ItemOptionLinkEntityType.CreateForeignKey1(itemOptionLink, item);
            ItemOptionLinkEntityType.CreateForeignKey2(itemOptionLink, increasableItemOption);
            ItemOptionOfLevelEntityType.CreateForeignKey1(itemOptionOfLevel, increasableItemOption);
            ItemOptionOfLevelEntityType.CreateForeignKey2(itemOptionOfLevel, powerUpDefinition);
            ItemOptionTypeEntityType.CreateForeignKey1(itemOptionType, gameConfiguration);
            ItemPriceDefinitionEntityType.CreateForeignKey1(itemPriceDefinition, gameConfiguration);
            ItemRequirementFormulaEntityType.CreateForeignKey1(itemRequirementFormula, attributeDefinition);
            ItemRequirementFormulaEntityType.CreateForeignKey2(itemRequirementFormula, itemStatProfile);
            ItemSetGroupEntityType.CreateForeignKey1(itemSetGroup, gameConfiguration);
            ItemSetGroupEntityType.CreateForeignKey2(itemSetGroup, itemOptionDefinition);
            ItemSlotTypeEntityType.CreateForeignKey1(itemSlotType, gameConfiguration);
            ItemStatProfileEntityType.CreateForeignKey1(itemStatProfile, gameConfiguration);
            ItemStatTermsEntityType.CreateForeignKey1(itemStatTerms, attributeDefinition);
            ItemStatTermsEntityType.CreateForeignKey2(itemStatTerms, itemStatProfile);
            ItemStatTermsEntityType.CreateForeignKey3(itemStatTerms, itemLevelBonusTable);
            JewelBankBalanceEntityType.CreateForeignKey1(jewelBankBalance, account);
            JewelMixEntityType.CreateForeignKey1(jewelMix, gameConfiguration);
            JewelMixEntityType.CreateForeignKey2(jewelMix, itemDefinition);
            JewelMixEntityType.CreateForeignKey3(jewelMix, itemDefinition);
            // Letter body refers to its letter header and to appearance data, and the header in
            // turn refers to character, a two-step path from a letter's body to its character.
            LetterBodyEntityType.CreateForeignKey1(letterBody, letterHeader);
            LetterBodyEntityType.CreateForeignKey2(letterBody, appearanceData);
            LetterHeaderEntityType.CreateForeignKey1(letterHeader, character);
            LevelBonusEntityType.CreateForeignKey1(levelBonus, itemLevelBonusTable);
            // Magic effect definition has four separate keys to power up definition value and a
            // fifth to game configuration. Power up definition below points back at magic effect
            // definition through two keys of its own.
            MagicEffectDefinitionEntityType.CreateForeignKey1(magicEffectDefinition, powerUpDefinitionValue);
            MagicEffectDefinitionEntityType.CreateForeignKey2(magicEffectDefinition, powerUpDefinitionValue);
            MagicEffectDefinitionEntityType.CreateForeignKey3(magicEffectDefinition, powerUpDefinitionValue);
            MagicEffectDefinitionEntityType.CreateForeignKey4(magicEffectDefinition, powerUpDefinitionValue);
            MagicEffectDefinitionEntityType.CreateForeignKey5(magicEffectDefinition, gameConfiguration);
            // Master skill definition points at skill, and skill's fifth key below points back at
            // master skill definition. This two-way link relies on both types existing before
            // either key is built.
            MasterSkillDefinitionEntityType.CreateForeignKey1(masterSkillDefinition, skill);
            MasterSkillDefinitionEntityType.CreateForeignKey2(masterSkillDefinition, masterSkillRoot);
            MasterSkillDefinitionEntityType.CreateForeignKey3(masterSkillDefinition, attributeDefinition);
            MasterSkillDefinitionSkillEntityType.CreateForeignKey1(masterSkillDefinitionSkill, masterSkillDefinition);
            MasterSkillDefinitionSkillEntityType.CreateForeignKey2(masterSkillDefinitionSkill, skill);
            MasterSkillRootEntityType.CreateForeignKey1(masterSkillRoot, gameConfiguration);
            MiniGameChangeEventEntityType.CreateForeignKey1(miniGameChangeEvent, miniGameDefinition);
            MiniGameChangeEventEntityType.CreateForeignKey2(miniGameChangeEvent, monsterSpawnArea);
            MiniGameChangeEventEntityType.CreateForeignKey3(miniGameChangeEvent, monsterDefinition);
            // Mini game definition has two separate keys to item definition, its second and
            // fourth, plus one each to exit gate and game configuration.
            MiniGameDefinitionEntityType.CreateForeignKey1(miniGameDefinition, exitGate);
            MiniGameDefinitionEntityType.CreateForeignKey2(miniGameDefinition, itemDefinition);
            MiniGameDefinitionEntityType.CreateForeignKey3(miniGameDefinition, gameConfiguration);
            MiniGameDefinitionEntityType.CreateForeignKey4(miniGameDefinition, itemDefinition);
            MiniGameRankingEntryEntityType.CreateForeignKey1(miniGameRankingEntry, character);
            MiniGameRankingEntryEntityType.CreateForeignKey2(miniGameRankingEntry, miniGameDefinition);
            MiniGameRewardEntityType.CreateForeignKey1(miniGameReward, dropItemGroup);
            MiniGameRewardEntityType.CreateForeignKey2(miniGameReward, miniGameDefinition);
            MiniGameRewardEntityType.CreateForeignKey3(miniGameReward, monsterDefinition);
            MiniGameSpawnWaveEntityType.CreateForeignKey1(miniGameSpawnWave, miniGameDefinition);
            MiniGameTerrainChangeEntityType.CreateForeignKey1(miniGameTerrainChange, miniGameChangeEvent);
            MonsterAttributeEntityType.CreateForeignKey1(monsterAttribute, attributeDefinition);
            MonsterAttributeEntityType.CreateForeignKey2(monsterAttribute, monsterDefinition);
            MonsterDefinitionEntityType.CreateForeignKey1(monsterDefinition, skill);
            MonsterDefinitionEntityType.CreateForeignKey2(monsterDefinition, gameConfiguration);
            MonsterDefinitionEntityType.CreateForeignKey3(monsterDefinition, itemStorage);
            MonsterDefinitionDropItemGroupEntityType.CreateForeignKey1(monsterDefinitionDropItemGroup, dropItemGroup);
            MonsterDefinitionDropItemGroupEntityType.CreateForeignKey2(monsterDefinitionDropItemGroup, monsterDefinition);
            MonsterSpawnAreaEntityType.CreateForeignKey1(monsterSpawnArea, gameMapDefinition);
            MonsterSpawnAreaEntityType.CreateForeignKey2(monsterSpawnArea, monsterDefinition);
            PlugInConfigurationEntityType.CreateForeignKey1(plugInConfiguration, gameConfiguration);
            // Power up definition refers to power up definition value, game map definition, magic
            // effect definition twice, master skill definition and attribute definition, six keys
            // in all.
            PowerUpDefinitionEntityType.CreateForeignKey1(powerUpDefinition, powerUpDefinitionValue);
            PowerUpDefinitionEntityType.CreateForeignKey2(powerUpDefinition, gameMapDefinition);
            PowerUpDefinitionEntityType.CreateForeignKey3(powerUpDefinition, magicEffectDefinition);
            PowerUpDefinitionEntityType.CreateForeignKey4(powerUpDefinition, magicEffectDefinition);
            PowerUpDefinitionEntityType.CreateForeignKey5(powerUpDefinition, masterSkillDefinition);
            PowerUpDefinitionEntityType.CreateForeignKey6(powerUpDefinition, attributeDefinition);
            // Quest definition has two separate keys to monster definition, its first and third,
            // and one to character class.
            QuestDefinitionEntityType.CreateForeignKey1(questDefinition, monsterDefinition);
            QuestDefinitionEntityType.CreateForeignKey2(questDefinition, characterClass);
            QuestDefinitionEntityType.CreateForeignKey3(questDefinition, monsterDefinition);
            QuestItemRequirementEntityType.CreateForeignKey1(questItemRequirement, dropItemGroup);
            QuestItemRequirementEntityType.CreateForeignKey2(questItemRequirement, itemDefinition);
            QuestItemRequirementEntityType.CreateForeignKey3(questItemRequirement, questDefinition);
            QuestMonsterKillRequirementEntityType.CreateForeignKey1(questMonsterKillRequirement, monsterDefinition);
            QuestMonsterKillRequirementEntityType.CreateForeignKey2(questMonsterKillRequirement, questDefinition);
            // This state type ties a character quest state to a monster kill requirement, with one
            // key to each.
            QuestMonsterKillRequirementStateEntityType.CreateForeignKey1(questMonsterKillRequirementState, characterQuestState);
            QuestMonsterKillRequirementStateEntityType.CreateForeignKey2(questMonsterKillRequirementState, questMonsterKillRequirement);
            QuestRewardEntityType.CreateForeignKey1(questReward, attributeDefinition);
            QuestRewardEntityType.CreateForeignKey2(questReward, item);
            QuestRewardEntityType.CreateForeignKey3(questReward, questDefinition);
            QuestRewardEntityType.CreateForeignKey4(questReward, skill);
            // Skill has five keys, to area skill settings, attribute definition, game
            // configuration, magic effect definition and master skill definition.
            SkillEntityType.CreateForeignKey1(skill, areaSkillSettings);
            SkillEntityType.CreateForeignKey2(skill, attributeDefinition);
            SkillEntityType.CreateForeignKey3(skill, gameConfiguration);
            SkillEntityType.CreateForeignKey4(skill, magicEffectDefinition);
            SkillEntityType.CreateForeignKey5(skill, masterSkillDefinition);
            SkillCharacterClassEntityType.CreateForeignKey1(skillCharacterClass, characterClass);
            SkillCharacterClassEntityType.CreateForeignKey2(skillCharacterClass, skill);
            SkillComboStepEntityType.CreateForeignKey1(skillComboStep, skillComboDefinition);
            SkillComboStepEntityType.CreateForeignKey2(skillComboStep, skill);
            SkillEntryEntityType.CreateForeignKey1(skillEntry, character);
            SkillEntryEntityType.CreateForeignKey2(skillEntry, skill);
            // Stat attribute holds one key to account and one to character, plus one to attribute
            // definition.
            StatAttributeEntityType.CreateForeignKey1(statAttribute, account);
            StatAttributeEntityType.CreateForeignKey2(statAttribute, character);
            StatAttributeEntityType.CreateForeignKey3(statAttribute, attributeDefinition);
            StatAttributeDefinitionEntityType.CreateForeignKey1(statAttributeDefinition, attributeDefinition);
            StatAttributeDefinitionEntityType.CreateForeignKey2(statAttributeDefinition, characterClass);
            WarpInfoEntityType.CreateForeignKey1(warpInfo, gameConfiguration);
            WarpInfoEntityType.CreateForeignKey2(warpInfo, exitGate);

            // Annotations are added in a separate phase with one call per entity type, in the same
            // order as creation. All 131 types are covered, including those with no keys. These
            // calls run after every key exists, so each type's relationships are already in place
            // when its annotations are attached.
            AccountEntityType.CreateAnnotations(account);
            AccountAttributeGrantEntityType.CreateAnnotations(accountAttributeGrant);
            AccountCharacterClassEntityType.CreateAnnotations(accountCharacterClass);
            AccountExternalLinkEntityType.CreateAnnotations(accountExternalLink);
            AppearanceDataEntityType.CreateAnnotations(appearanceData);
            AreaSkillSettingsEntityType.CreateAnnotations(areaSkillSettings);
            AssetOperationEntityType.CreateAnnotations(assetOperation);
            AttributeDefinitionEntityType.CreateAnnotations(attributeDefinition);
            AttributeRelationshipEntityType.CreateAnnotations(attributeRelationship);
            AttributeRequirementEntityType.CreateAnnotations(attributeRequirement);
            BattleZoneDefinitionEntityType.CreateAnnotations(battleZoneDefinition);
            BuffEntityType.CreateAnnotations(buff);
            CashShopCoinGrantEntityType.CreateAnnotations(cashShopCoinGrant);
            CashShopConfigurationEntityType.CreateAnnotations(cashShopConfiguration);
            CashShopPackageEntityType.CreateAnnotations(cashShopPackage);
            CashShopProductEntityType.CreateAnnotations(cashShopProduct);
            CashShopStorageItemEntityType.CreateAnnotations(cashShopStorageItem);
            CastleSiegeConfigurationEntityType.CreateAnnotations(castleSiegeConfiguration);
            CastleSiegeDataEntityType.CreateAnnotations(castleSiegeData);
            CastleSiegeGuildEntityType.CreateAnnotations(castleSiegeGuild);
            CastleSiegeGuildRegistrationEntityType.CreateAnnotations(castleSiegeGuildRegistration);
            CastleSiegeNpcDefinitionEntityType.CreateAnnotations(castleSiegeNpcDefinition);
            CastleSiegeNpcStateEntityType.CreateAnnotations(castleSiegeNpcState);
            CastleSiegePendingRewardEntityType.CreateAnnotations(castleSiegePendingReward);
            CastleSiegeStateScheduleEntryEntityType.CreateAnnotations(castleSiegeStateScheduleEntry);
            CastleSiegeUpgradeDefinitionEntityType.CreateAnnotations(castleSiegeUpgradeDefinition);
            CastleSiegeZoneDefinitionEntityType.CreateAnnotations(castleSiegeZoneDefinition);
            CharacterEntityType.CreateAnnotations(character);
            CharacterClassEntityType.CreateAnnotations(characterClass);
            CharacterDropItemGroupEntityType.CreateAnnotations(characterDropItemGroup);
            CharacterQuestStateEntityType.CreateAnnotations(characterQuestState);
            ChatServerDefinitionEntityType.CreateAnnotations(chatServerDefinition);
            ChatServerEndpointEntityType.CreateAnnotations(chatServerEndpoint);
            CombinationBonusRequirementEntityType.CreateAnnotations(combinationBonusRequirement);
            ConfigurationUpdateEntityType.CreateAnnotations(configurationUpdate);
            ConfigurationUpdateStateEntityType.CreateAnnotations(configurationUpdateState);
            ConnectServerDefinitionEntityType.CreateAnnotations(connectServerDefinition);
            ConstValueAttributeEntityType.CreateAnnotations(constValueAttribute);
            CrywolfDataEntityType.CreateAnnotations(crywolfData);
            DropItemGroupEntityType.CreateAnnotations(dropItemGroup);
            DropItemGroupItemDefinitionEntityType.CreateAnnotations(dropItemGroupItemDefinition);
            DuelAreaEntityType.CreateAnnotations(duelArea);
            DuelConfigurationEntityType.CreateAnnotations(duelConfiguration);
            EnterGateEntityType.CreateAnnotations(enterGate);
            ExitGateEntityType.CreateAnnotations(exitGate);
            FriendEntityType.CreateAnnotations(friend);
            GameClientDefinitionEntityType.CreateAnnotations(gameClientDefinition);
            GameConfigurationEntityType.CreateAnnotations(gameConfiguration);
            GameMapDefinitionEntityType.CreateAnnotations(gameMapDefinition);
            GameMapDefinitionDropItemGroupEntityType.CreateAnnotations(gameMapDefinitionDropItemGroup);
            GameMapTerrainVariantEntityType.CreateAnnotations(gameMapTerrainVariant);
            GameServerConfigurationEntityType.CreateAnnotations(gameServerConfiguration);
            GameServerConfigurationGameMapDefinitionEntityType.CreateAnnotations(gameServerConfigurationGameMapDefinition);
            GameServerDefinitionEntityType.CreateAnnotations(gameServerDefinition);
            GameServerEndpointEntityType.CreateAnnotations(gameServerEndpoint);
            GensAbuseEntityType.CreateAnnotations(gensAbuse);
            GensMemberEntityType.CreateAnnotations(gensMember);
            GuildEntityType.CreateAnnotations(guild);
            GuildChatBindingEntityType.CreateAnnotations(guildChatBinding);
            GuildMemberEntityType.CreateAnnotations(guildMember);
            IncreasableItemOptionEntityType.CreateAnnotations(increasableItemOption);
            ItemEntityType.CreateAnnotations(item);
            ItemAppearanceEntityType.CreateAnnotations(itemAppearance);
            ItemAppearanceItemOptionTypeEntityType.CreateAnnotations(itemAppearanceItemOptionType);
            ItemBasePowerUpDefinitionEntityType.CreateAnnotations(itemBasePowerUpDefinition);
            ItemCraftingEntityType.CreateAnnotations(itemCrafting);
            ItemCraftingRequiredItemEntityType.CreateAnnotations(itemCraftingRequiredItem);
            ItemCraftingRequiredItemItemDefinitionEntityType.CreateAnnotations(itemCraftingRequiredItemItemDefinition);
            ItemCraftingRequiredItemItemOptionTypeEntityType.CreateAnnotations(itemCraftingRequiredItemItemOptionType);
            ItemCraftingResultItemEntityType.CreateAnnotations(itemCraftingResultItem);
            ItemDefinitionEntityType.CreateAnnotations(itemDefinition);
            ItemDefinitionCharacterClassEntityType.CreateAnnotations(itemDefinitionCharacterClass);
            ItemDefinitionItemOptionDefinitionEntityType.CreateAnnotations(itemDefinitionItemOptionDefinition);
            ItemDefinitionItemSetGroupEntityType.CreateAnnotations(itemDefinitionItemSetGroup);
            ItemDropItemGroupEntityType.CreateAnnotations(itemDropItemGroup);
            ItemDropItemGroupItemDefinitionEntityType.CreateAnnotations(itemDropItemGroupItemDefinition);
            ItemItemOfItemSetEntityType.CreateAnnotations(itemItemOfItemSet);
            ItemLevelBonusTableEntityType.CreateAnnotations(itemLevelBonusTable);
            ItemLevelPriceEntityType.CreateAnnotations(itemLevelPrice);
            ItemOfItemSetEntityType.CreateAnnotations(itemOfItemSet);
            ItemOptionEntityType.CreateAnnotations(itemOption);
            ItemOptionCombinationBonusEntityType.CreateAnnotations(itemOptionCombinationBonus);
            ItemOptionDefinitionEntityType.CreateAnnotations(itemOptionDefinition);
            ItemOptionLinkEntityType.CreateAnnotations(itemOptionLink);
            ItemOptionOfLevelEntityType.CreateAnnotations(itemOptionOfLevel);
            ItemOptionTypeEntityType.CreateAnnotations(itemOptionType);
            ItemPriceDefinitionEntityType.CreateAnnotations(itemPriceDefinition);
            ItemRequirementFormulaEntityType.CreateAnnotations(itemRequirementFormula);
            ItemSetGroupEntityType.CreateAnnotations(itemSetGroup);
            ItemSlotTypeEntityType.CreateAnnotations(itemSlotType);
            ItemStatProfileEntityType.CreateAnnotations(itemStatProfile);
            ItemStatTermsEntityType.CreateAnnotations(itemStatTerms);
            ItemStorageEntityType.CreateAnnotations(itemStorage);
            JewelBankBalanceEntityType.CreateAnnotations(jewelBankBalance);
            JewelMixEntityType.CreateAnnotations(jewelMix);
            LetterBodyEntityType.CreateAnnotations(letterBody);
            LetterHeaderEntityType.CreateAnnotations(letterHeader);
            LevelBonusEntityType.CreateAnnotations(levelBonus);
            MagicEffectDefinitionEntityType.CreateAnnotations(magicEffectDefinition);
            MasterSkillDefinitionEntityType.CreateAnnotations(masterSkillDefinition);
            MasterSkillDefinitionSkillEntityType.CreateAnnotations(masterSkillDefinitionSkill);
            MasterSkillRootEntityType.CreateAnnotations(masterSkillRoot);
            MiniGameChangeEventEntityType.CreateAnnotations(miniGameChangeEvent);
            MiniGameDefinitionEntityType.CreateAnnotations(miniGameDefinition);
            MiniGameRankingEntryEntityType.CreateAnnotations(miniGameRankingEntry);
            MiniGameRewardEntityType.CreateAnnotations(miniGameReward);
            MiniGameSpawnWaveEntityType.CreateAnnotations(miniGameSpawnWave);
            MiniGameTerrainChangeEntityType.CreateAnnotations(miniGameTerrainChange);
            MonsterAttributeEntityType.CreateAnnotations(monsterAttribute);
            MonsterDefinitionEntityType.CreateAnnotations(monsterDefinition);
            MonsterDefinitionDropItemGroupEntityType.CreateAnnotations(monsterDefinitionDropItemGroup);
            MonsterSpawnAreaEntityType.CreateAnnotations(monsterSpawnArea);
            PlugInConfigurationEntityType.CreateAnnotations(plugInConfiguration);
            PowerUpDefinitionEntityType.CreateAnnotations(powerUpDefinition);
            PowerUpDefinitionValueEntityType.CreateAnnotations(powerUpDefinitionValue);
            QuestDefinitionEntityType.CreateAnnotations(questDefinition);
            QuestItemRequirementEntityType.CreateAnnotations(questItemRequirement);
            QuestMonsterKillRequirementEntityType.CreateAnnotations(questMonsterKillRequirement);
            QuestMonsterKillRequirementStateEntityType.CreateAnnotations(questMonsterKillRequirementState);
            QuestRewardEntityType.CreateAnnotations(questReward);
            RectangleEntityType.CreateAnnotations(rectangle);
            SimpleCraftingSettingsEntityType.CreateAnnotations(simpleCraftingSettings);
            SkillEntityType.CreateAnnotations(skill);
            SkillCharacterClassEntityType.CreateAnnotations(skillCharacterClass);
            SkillComboDefinitionEntityType.CreateAnnotations(skillComboDefinition);
            SkillComboStepEntityType.CreateAnnotations(skillComboStep);
            SkillEntryEntityType.CreateAnnotations(skillEntry);
            StatAttributeEntityType.CreateAnnotations(statAttribute);
            StatAttributeDefinitionEntityType.CreateAnnotations(statAttributeDefinition);
            SystemConfigurationEntityType.CreateAnnotations(systemConfiguration);
            WarpInfoEntityType.CreateAnnotations(warpInfo);

            // Model-wide setting for the Npgsql provider. IdentityByDefaultColumn maps generated
            // integer keys to PostgreSQL identity columns declared GENERATED BY DEFAULT AS
            // IDENTITY, which still accept explicitly supplied values.
            AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);
            // Stores the EF Core product version string as a model annotation.
            AddAnnotation("ProductVersion", "10.0.2");
            // Tells the relational layer the longest identifier the database accepts. PostgreSQL
            // limits identifiers to 63 bytes, so table, column, key and index names are expected
            // to fit within that length.
            AddAnnotation("Relational:MaxIdentifierLength", 63);
        }
    }
}
