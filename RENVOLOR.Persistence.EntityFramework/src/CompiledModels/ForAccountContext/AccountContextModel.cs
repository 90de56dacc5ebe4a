/*
 * Builds a fixed, precompiled Entity Framework Core model for AccountContext on PostgreSQL through
 * Npgsql, so the model need not be found by convention at startup. The static constructor creates
 * one instance, fills it through Initialize, finalizes it and stores the result, which callers
 * then read through Instance. Initialize works in three passes over 51 entity types: it creates
 * each type, then wires the foreign keys between them, then attaches per-type annotations, and
 * finally sets model-wide annotations. The passes must keep this order because each relationship
 * call takes entity types that the first pass has to have produced already.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    using System;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Metadata.Internal;
    using RENVOLOR.Persistence.EntityFramework;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

    /// <summary>
    /// Marks which context type this compiled model belongs to.
    /// </summary>
    [DbContext(typeof(AccountContext))]
    public class AccountContextModel : RuntimeModel
    {
        /// <summary>
        /// Set by a static field initializer, which C# runs before the static constructor body. It
        /// is true only when the named AppContext switch exists and is set to true; a missing
        /// switch gives false.
        /// </summary>
        private static readonly bool _useOldBehavior31751 =
            global::System.AppContext.TryGetSwitch("Microsoft.EntityFrameworkCore.Issue31751", out var enabled31751) && enabled31751;

        /// <summary>
        /// Runs once per app domain, before the first use of Instance. If Initialize or
        /// FinalizeModel throws here, the type fails to initialize and later accesses throw
        /// TypeInitializationException.
        /// </summary>
        static AccountContextModel()
        {
            // Built through the private constructor; the object is not ready to serve as a model
            // until both Initialize and FinalizeModel have run on it.
            var model = new AccountContextModel();
            if (_useOldBehavior31751)
            {
                // With the switch on, Initialize runs directly on whichever thread triggered the
                // static constructor, using that thread's own stack.
                model.Initialize();
            }
            else
            {
                // Otherwise Initialize runs on a new thread given an explicit stack of 10 × 1024 ×
                // 1024 = 10,485,760 bytes, so the stack it gets does not depend on the thread that
                // first touched this type.
                var thread = new global::System.Threading.Thread(start: () => model.Initialize(), maxStackSize: 10 * 1024 * 1024);
                thread.Start();
                // Join blocks until Initialize has returned, so FinalizeModel below never runs
                // against a model that is still being filled.
                thread.Join();
            }

            // FinalizeModel returns IModel, so the result is cast back to this class to fit the
            // typed field. Only this finalized result is published through Instance.
            _instance = (AccountContextModel)model.FinalizeModel();
        }

        /// <summary>
        /// Private, so the static constructor is the only code that creates an instance. The
        /// entityTypeCount of 51 matches the 51 Create calls in Initialize, and the
        /// typeConfigurationCount of 0 matches the fact that Initialize adds no type
        /// configurations. The constant modelId gives the model the same identity in every process.
        /// </summary>
        private AccountContextModel()
            : base(skipDetectChanges: false, modelId: new Guid("7d8eb5e4-bd75-41bb-ad13-26ff3794fca9"), entityTypeCount: 51, typeConfigurationCount: 0)
        {
        }

        /// <summary>
        /// Assigned once, at the end of the static constructor; no other code in this class writes
        /// it.
        /// </summary>
        private static AccountContextModel _instance;
        /// <summary>
        /// Not null once the type has initialized, because the static constructor completes before
        /// this getter can return.
        /// </summary>
        public static IModel Instance => _instance;

        /// <summary>
        /// Called only from the static constructor, on an instance that has not yet been finalized.
        /// </summary>
        private void Initialize()
        {
            // First pass: one entity type per line, 51 in all. Each Create registers its type on
            // this model and returns it for the later passes. None of these calls receives another
            // entity type, so their order among themselves carries no dependency.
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
            var itemStorage = ItemStorageEntityType.Create(this);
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

            // Second pass: 33 calls. Each passes the type whose class declares the call first and
            // the related type second. Types that take part in no relationship here, such as
            // friend or plugInConfiguration, get no call. Moving this block above the Create block
            // would not compile, since the variables would not exist yet.
            AccountEntityType.CreateForeignKey1(account, itemStorage);
            AccountAttributeGrantEntityType.CreateForeignKey1(accountAttributeGrant, account);
            AccountCharacterClassEntityType.CreateForeignKey1(accountCharacterClass, account);
            AccountExternalLinkEntityType.CreateForeignKey1(accountExternalLink, account);
            AssetOperationEntityType.CreateForeignKey1(assetOperation, account);
            AttributeRelationshipEntityType.CreateForeignKey1(attributeRelationship, powerUpDefinitionValue);
            CashShopCoinGrantEntityType.CreateForeignKey1(cashShopCoinGrant, account);
            CashShopStorageItemEntityType.CreateForeignKey1(cashShopStorageItem, account);
            CastleSiegeGuildEntityType.CreateForeignKey1(castleSiegeGuild, castleSiegeData);
            CastleSiegeNpcStateEntityType.CreateForeignKey1(castleSiegeNpcState, castleSiegeData);
            // Relationships form chains across passes. castleSiegePendingReward points at
            // character, which in turn points at account below.
            CastleSiegePendingRewardEntityType.CreateForeignKey1(castleSiegePendingReward, character);
            CharacterEntityType.CreateForeignKey1(character, account);
            // Some types get two relationships, numbered 1 and 2 on the same class. Here character
            // links both to account and to itemStorage.
            CharacterEntityType.CreateForeignKey2(character, itemStorage);
            CharacterDropItemGroupEntityType.CreateForeignKey1(characterDropItemGroup, character);
            CharacterQuestStateEntityType.CreateForeignKey1(characterQuestState, character);
            GensAbuseEntityType.CreateForeignKey1(gensAbuse, character);
            // Both gensAbuse calls take character as the related type, so gensAbuse holds two
            // separate relationships to the same type, told apart only by their numbers.
            GensAbuseEntityType.CreateForeignKey2(gensAbuse, character);
            GensMemberEntityType.CreateForeignKey1(gensMember, character);
            ItemEntityType.CreateForeignKey1(item, itemStorage);
            ItemAppearanceEntityType.CreateForeignKey1(itemAppearance, appearanceData);
            ItemAppearanceItemOptionTypeEntityType.CreateForeignKey1(itemAppearanceItemOptionType, itemAppearance);
            ItemItemOfItemSetEntityType.CreateForeignKey1(itemItemOfItemSet, item);
            ItemOptionLinkEntityType.CreateForeignKey1(itemOptionLink, item);
            JewelBankBalanceEntityType.CreateForeignKey1(jewelBankBalance, account);
            LetterBodyEntityType.CreateForeignKey1(letterBody, letterHeader);
            // letterBody gets two relationships to different types: letterHeader above and
            // appearanceData here.
            LetterBodyEntityType.CreateForeignKey2(letterBody, appearanceData);
            LetterHeaderEntityType.CreateForeignKey1(letterHeader, character);
            MiniGameRankingEntryEntityType.CreateForeignKey1(miniGameRankingEntry, character);
            PowerUpDefinitionEntityType.CreateForeignKey1(powerUpDefinition, powerUpDefinitionValue);
            // questMonsterKillRequirementState relates to characterQuestState rather than to
            // character directly. characterQuestState was itself linked to character a few lines
            // up.
            QuestMonsterKillRequirementStateEntityType.CreateForeignKey1(questMonsterKillRequirementState, characterQuestState);
            SkillEntryEntityType.CreateForeignKey1(skillEntry, character);
            StatAttributeEntityType.CreateForeignKey1(statAttribute, account);
            // statAttribute relates both to account and to character, one relationship per call.
            StatAttributeEntityType.CreateForeignKey2(statAttribute, character);

            // Third pass: each of the 51 types gets its annotations, and only after every Create
            // and foreign-key call above has run.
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
            ItemStorageEntityType.CreateAnnotations(itemStorage);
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

            // Model-wide default. Key values come from PostgreSQL identity columns declared
            // GENERATED BY DEFAULT, so an explicit value can still be inserted when one is
            // supplied.
            AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);
            AddAnnotation("ProductVersion", "10.0.2");
            // 63 is PostgreSQL's default limit on identifier length. EF Core uses this annotation
            // when it builds table, column and constraint names, so longer generated names are
            // shortened to fit.
            AddAnnotation("Relational:MaxIdentifierLength", 63);
        }
    }
}
