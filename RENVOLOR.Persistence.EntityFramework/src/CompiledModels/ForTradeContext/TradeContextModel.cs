/*
 * Builds the read-only Entity Framework Core runtime model that TradeContext uses with PostgreSQL,
 * once per process. The static constructor creates an empty instance and fills it through
 * Initialize. It then freezes the instance with FinalizeModel and stores the result for Instance.
 * Initialize works in three passes over the per-entity helper classes: it creates fifty entity
 * types, wires thirty foreign keys between them, and adds annotations to each type, ending with
 * model-wide PostgreSQL settings. The passes must keep this order because each foreign key call
 * joins two entity types that must already exist.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    using System;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
    using RENVOLOR.Persistence.EntityFramework;

    /// <summary>
    /// Marks this model as belonging to TradeContext, which EF Core uses to match a compiled model
    /// to its context type.
    /// </summary>
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(RENVOLOR.Persistence.EntityFramework.TradeContext))]
    public class TradeContextModel : Microsoft.EntityFrameworkCore.Metadata.RuntimeModel
    {
        /// <summary>
        /// True only when the AppContext switch exists and is set to true; an absent switch yields
        /// false, which selects the worker-thread path below. As a static field initializer, this
        /// runs before the static constructor body, so the field is already set when it is tested
        /// there.
        /// </summary>
        private static readonly bool _useOldBehavior31751 =
            System.AppContext.TryGetSwitch("Microsoft.EntityFrameworkCore.Issue31751", out var enabled31751) && enabled31751;

        static TradeContextModel()
        {
            // No other code can reach this instance while it is half built, because the
            // constructor is private and _instance is only assigned after finalization.
            var model = new TradeContextModel();

            if (_useOldBehavior31751)
            {
                // With the switch on, the build runs on the current thread and its stack; an
                // exception thrown here reaches callers as a TypeInitializationException.
                model.Initialize();
            }
            else
            {
                // Runs Initialize on a dedicated thread with a stack of 10 * 1024 * 1024 =
                // 10,485,760 bytes, whatever the stack size of the thread that first touched the
                // type.
                var thread = new System.Threading.Thread(start: model.Initialize, maxStackSize: 10 * 1024 * 1024);
                thread.Start();
                // Join blocks until the build ends, so FinalizeModel below never sees a partly
                // initialized model. An exception thrown on the worker thread is not rethrown by
                // Join.
                thread.Join();
            }

            // Instance exposes what FinalizeModel returns, not the local variable. The cast throws
            // InvalidCastException if FinalizeModel returns a type other than TradeContextModel.
            _instance = (TradeContextModel)model.FinalizeModel();
        }

        /// <summary>
        /// The static constructor is the only creator. entityTypeCount is 50, the same as the
        /// number of Create calls in Initialize, so adding or removing an entity type means
        /// changing both.
        /// </summary>
        private TradeContextModel()
            : base(skipDetectChanges: false, modelId: new Guid("f9bda505-f6a9-40af-a115-3ec17e685720"), entityTypeCount: 50)
        {
        }

        /// <summary>
        /// Assigned exactly once, at the end of the static constructor.
        /// </summary>
        private static TradeContextModel _instance;
        /// <summary>
        /// The first access runs the static constructor, which the runtime executes once even under
        /// concurrent access, so every caller receives the same finished model.
        /// </summary>
        public static Microsoft.EntityFrameworkCore.Metadata.IModel Instance
        {
            get => _instance;
        }

        /// <summary>
        /// Called only from the static constructor, on either the worker thread or the current
        /// thread. Each helper's Create receives this model and returns the entity type it builds,
        /// and the local variables keep those types for the later passes.
        /// </summary>
        private void Initialize()
        {
            var account = AccountEntityType.Create(this);
            var accountAttributeGrant = AccountAttributeGrantEntityType.Create(this);
            var accountCharacterClass = AccountCharacterClassEntityType.Create(this);
            var accountExternalLink = AccountExternalLinkEntityType.Create(this);
            var appearanceData = AppearanceDataEntityType.Create(this);
            var assetOperation = AssetOperationEntityType.Create(this);
            var attributeRelationship = AttributeRelationshipEntityType.Create(this);
            var cashShopCoinGrant = CashShopCoinGrantEntityType.Create(this);
            var cashShopStorageItem = CashShopStorageItemEntityType.Create(this);
            var castleSiegeData = CastleSiegeDataEntityType.Create(this);
            var castleSiegeGuild = CastleSiegeGuildEntityType.Create(this);
            var castleSiegeGuildRegistration = CastleSiegeGuildRegistrationEntityType.Create(this);
            var castleSiegeNpcState = CastleSiegeNpcStateEntityType.Create(this);
            var castleSiegePendingReward = CastleSiegePendingRewardEntityType.Create(this);
            var character = CharacterEntityType.Create(this);
            var characterDropItemGroup = CharacterDropItemGroupEntityType.Create(this);
            var characterQuestState = CharacterQuestStateEntityType.Create(this);
            var constValueAttribute = ConstValueAttributeEntityType.Create(this);
            var crywolfData = CrywolfDataEntityType.Create(this);
            var dropItemGroupItemDefinition = DropItemGroupItemDefinitionEntityType.Create(this);
            var friend = FriendEntityType.Create(this);
            var gameMapDefinitionDropItemGroup = GameMapDefinitionDropItemGroupEntityType.Create(this);
            var gameServerConfigurationGameMapDefinition = GameServerConfigurationGameMapDefinitionEntityType.Create(this);
            var gensAbuse = GensAbuseEntityType.Create(this);
            var gensMember = GensMemberEntityType.Create(this);
            var guildChatBinding = GuildChatBindingEntityType.Create(this);
            var item = ItemEntityType.Create(this);
            var itemAppearance = ItemAppearanceEntityType.Create(this);
            var itemAppearanceItemOptionType = ItemAppearanceItemOptionTypeEntityType.Create(this);
            var itemCraftingRequiredItemItemDefinition = ItemCraftingRequiredItemItemDefinitionEntityType.Create(this);
            var itemCraftingRequiredItemItemOptionType = ItemCraftingRequiredItemItemOptionTypeEntityType.Create(this);
            var itemDefinitionCharacterClass = ItemDefinitionCharacterClassEntityType.Create(this);
            var itemDefinitionItemOptionDefinition = ItemDefinitionItemOptionDefinitionEntityType.Create(this);
            var itemDefinitionItemSetGroup = ItemDefinitionItemSetGroupEntityType.Create(this);
            var itemDropItemGroupItemDefinition = ItemDropItemGroupItemDefinitionEntityType.Create(this);
            var itemItemOfItemSet = ItemItemOfItemSetEntityType.Create(this);
            var itemOptionLink = ItemOptionLinkEntityType.Create(this);
            var jewelBankBalance = JewelBankBalanceEntityType.Create(this);
            var letterBody = LetterBodyEntityType.Create(this);
            var letterHeader = LetterHeaderEntityType.Create(this);
            var masterSkillDefinitionSkill = MasterSkillDefinitionSkillEntityType.Create(this);
            var miniGameRankingEntry = MiniGameRankingEntryEntityType.Create(this);
            var monsterDefinitionDropItemGroup = MonsterDefinitionDropItemGroupEntityType.Create(this);
            var plugInConfiguration = PlugInConfigurationEntityType.Create(this);
            var powerUpDefinition = PowerUpDefinitionEntityType.Create(this);
            var powerUpDefinitionValue = PowerUpDefinitionValueEntityType.Create(this);
            var questMonsterKillRequirementState = QuestMonsterKillRequirementStateEntityType.Create(this);
            var skillCharacterClass = SkillCharacterClassEntityType.Create(this);
            var skillEntry = SkillEntryEntityType.Create(this);
            var statAttribute = StatAttributeEntityType.Create(this);

            // Second pass: each call takes the type whose helper class is called first and the
            // type it references second. For example, character references account, and
            // characterQuestState references character. This is why every type had to be created
            // beforehand. Types with no call here, such as friend or guildChatBinding, get no
            // relationship from this method.
            AccountAttributeGrantEntityType.CreateForeignKey1(accountAttributeGrant, account);
            AccountCharacterClassEntityType.CreateForeignKey1(accountCharacterClass, account);
            AccountExternalLinkEntityType.CreateForeignKey1(accountExternalLink, account);
            AssetOperationEntityType.CreateForeignKey1(assetOperation, account);
            AttributeRelationshipEntityType.CreateForeignKey1(attributeRelationship, powerUpDefinitionValue);
            CashShopCoinGrantEntityType.CreateForeignKey1(cashShopCoinGrant, account);
            CashShopStorageItemEntityType.CreateForeignKey1(cashShopStorageItem, account);
            CastleSiegeGuildEntityType.CreateForeignKey1(castleSiegeGuild, castleSiegeData);
            CastleSiegeNpcStateEntityType.CreateForeignKey1(castleSiegeNpcState, castleSiegeData);
            CastleSiegePendingRewardEntityType.CreateForeignKey1(castleSiegePendingReward, character);
            CharacterEntityType.CreateForeignKey1(character, account);
            CharacterDropItemGroupEntityType.CreateForeignKey1(characterDropItemGroup, character);
            CharacterQuestStateEntityType.CreateForeignKey1(characterQuestState, character);
            GensAbuseEntityType.CreateForeignKey1(gensAbuse, character);
            // GensAbuse references character through two separate keys, so it needs two calls that
            // both point at the same entity type.
            GensAbuseEntityType.CreateForeignKey2(gensAbuse, character);
            GensMemberEntityType.CreateForeignKey1(gensMember, character);
            ItemAppearanceEntityType.CreateForeignKey1(itemAppearance, appearanceData);
            ItemAppearanceItemOptionTypeEntityType.CreateForeignKey1(itemAppearanceItemOptionType, itemAppearance);
            ItemItemOfItemSetEntityType.CreateForeignKey1(itemItemOfItemSet, item);
            ItemOptionLinkEntityType.CreateForeignKey1(itemOptionLink, item);
            JewelBankBalanceEntityType.CreateForeignKey1(jewelBankBalance, account);
            LetterBodyEntityType.CreateForeignKey1(letterBody, letterHeader);
            // LetterBody has two keys pointing at different types: letterHeader through the first
            // and appearanceData through the second.
            LetterBodyEntityType.CreateForeignKey2(letterBody, appearanceData);
            LetterHeaderEntityType.CreateForeignKey1(letterHeader, character);
            MiniGameRankingEntryEntityType.CreateForeignKey1(miniGameRankingEntry, character);
            PowerUpDefinitionEntityType.CreateForeignKey1(powerUpDefinition, powerUpDefinitionValue);
            // Starts a chain of references that runs from questMonsterKillRequirementState through
            // characterQuestState and character to account.
            QuestMonsterKillRequirementStateEntityType.CreateForeignKey1(questMonsterKillRequirementState, characterQuestState);
            SkillEntryEntityType.CreateForeignKey1(skillEntry, character);
            StatAttributeEntityType.CreateForeignKey1(statAttribute, account);
            // StatAttribute can reference both an account and a character, one key for each.
            StatAttributeEntityType.CreateForeignKey2(statAttribute, character);

            // Third pass: one CreateAnnotations call for each of the fifty entity types. These
            // calls run only after all types and keys exist.
            AccountEntityType.CreateAnnotations(account);
            AccountAttributeGrantEntityType.CreateAnnotations(accountAttributeGrant);
            AccountCharacterClassEntityType.CreateAnnotations(accountCharacterClass);
            AccountExternalLinkEntityType.CreateAnnotations(accountExternalLink);
            AppearanceDataEntityType.CreateAnnotations(appearanceData);
            AssetOperationEntityType.CreateAnnotations(assetOperation);
            AttributeRelationshipEntityType.CreateAnnotations(attributeRelationship);
            CashShopCoinGrantEntityType.CreateAnnotations(cashShopCoinGrant);
            CashShopStorageItemEntityType.CreateAnnotations(cashShopStorageItem);
            CastleSiegeDataEntityType.CreateAnnotations(castleSiegeData);
            CastleSiegeGuildEntityType.CreateAnnotations(castleSiegeGuild);
            CastleSiegeGuildRegistrationEntityType.CreateAnnotations(castleSiegeGuildRegistration);
            CastleSiegeNpcStateEntityType.CreateAnnotations(castleSiegeNpcState);
            CastleSiegePendingRewardEntityType.CreateAnnotations(castleSiegePendingReward);
            CharacterEntityType.CreateAnnotations(character);
            CharacterDropItemGroupEntityType.CreateAnnotations(characterDropItemGroup);
            CharacterQuestStateEntityType.CreateAnnotations(characterQuestState);
            ConstValueAttributeEntityType.CreateAnnotations(constValueAttribute);
            CrywolfDataEntityType.CreateAnnotations(crywolfData);
            DropItemGroupItemDefinitionEntityType.CreateAnnotations(dropItemGroupItemDefinition);
            FriendEntityType.CreateAnnotations(friend);
            GameMapDefinitionDropItemGroupEntityType.CreateAnnotations(gameMapDefinitionDropItemGroup);
            GameServerConfigurationGameMapDefinitionEntityType.CreateAnnotations(gameServerConfigurationGameMapDefinition);
            GensAbuseEntityType.CreateAnnotations(gensAbuse);
            GensMemberEntityType.CreateAnnotations(gensMember);
            GuildChatBindingEntityType.CreateAnnotations(guildChatBinding);
            ItemEntityType.CreateAnnotations(item);
            ItemAppearanceEntityType.CreateAnnotations(itemAppearance);
            ItemAppearanceItemOptionTypeEntityType.CreateAnnotations(itemAppearanceItemOptionType);
            ItemCraftingRequiredItemItemDefinitionEntityType.CreateAnnotations(itemCraftingRequiredItemItemDefinition);
            ItemCraftingRequiredItemItemOptionTypeEntityType.CreateAnnotations(itemCraftingRequiredItemItemOptionType);
            ItemDefinitionCharacterClassEntityType.CreateAnnotations(itemDefinitionCharacterClass);
            ItemDefinitionItemOptionDefinitionEntityType.CreateAnnotations(itemDefinitionItemOptionDefinition);
            ItemDefinitionItemSetGroupEntityType.CreateAnnotations(itemDefinitionItemSetGroup);
            ItemDropItemGroupItemDefinitionEntityType.CreateAnnotations(itemDropItemGroupItemDefinition);
            ItemItemOfItemSetEntityType.CreateAnnotations(itemItemOfItemSet);
            ItemOptionLinkEntityType.CreateAnnotations(itemOptionLink);
            JewelBankBalanceEntityType.CreateAnnotations(jewelBankBalance);
            LetterBodyEntityType.CreateAnnotations(letterBody);
            LetterHeaderEntityType.CreateAnnotations(letterHeader);
            MasterSkillDefinitionSkillEntityType.CreateAnnotations(masterSkillDefinitionSkill);
            MiniGameRankingEntryEntityType.CreateAnnotations(miniGameRankingEntry);
            MonsterDefinitionDropItemGroupEntityType.CreateAnnotations(monsterDefinitionDropItemGroup);
            PlugInConfigurationEntityType.CreateAnnotations(plugInConfiguration);
            PowerUpDefinitionEntityType.CreateAnnotations(powerUpDefinition);
            PowerUpDefinitionValueEntityType.CreateAnnotations(powerUpDefinitionValue);
            QuestMonsterKillRequirementStateEntityType.CreateAnnotations(questMonsterKillRequirementState);
            SkillCharacterClassEntityType.CreateAnnotations(skillCharacterClass);
            SkillEntryEntityType.CreateAnnotations(skillEntry);
            StatAttributeEntityType.CreateAnnotations(statAttribute);

            // Model-wide default: Npgsql generates key values with identity columns (GENERATED BY
            // DEFAULT AS IDENTITY) unless a property says otherwise.
            AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);
            AddAnnotation("ProductVersion", "10.0.2");
            // 63 matches PostgreSQL's default limit on identifier length, so longer generated
            // table, column or constraint names must be cut to fit.
            AddAnnotation("Relational:MaxIdentifierLength", 63);
        }
    }
}
