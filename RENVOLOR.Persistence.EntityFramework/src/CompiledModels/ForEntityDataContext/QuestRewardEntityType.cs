/*
 * Describes to Entity Framework Core how a quest reward is stored in PostgreSQL, as a runtime
 * model it can use without building one by convention. Create registers the entity type with its
 * seven properties, the single-column primary key and four indexes. The four CreateForeignKey
 * methods then link each optional reward id to its principal entity type and attach the
 * navigations, and CreateAnnotations maps the type to its table. Create has to run first, because
 * the foreign-key methods look up the properties it added by name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618

#nullable enable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Holds only static factory methods and keeps no state, so the same methods can fill any
    /// RuntimeModel passed in.
    /// </summary>
    [EntityFrameworkInternal]
    public class QuestRewardEntityType
    {
        /// <summary>
        /// Fills in the entity type and returns it; the counts passed to AddEntityType match what
        /// the code below adds: seven properties, one key and four indexes here, and four foreign
        /// keys from the later methods.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.QuestReward",
                typeof(QuestReward),
                baseEntityType,
                propertyCount: 7,
                navigationCount: 3,
                foreignKeyCount: 4,
                unnamedIndexCount: 4,
                keyCount: 1);

            // The key is filled on add by the version 7 Guid generator on the client. After a save
            // it may not change: afterSaveBehavior Throw makes Entity Framework raise an error if
            // a saved Id is modified and saved again.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(QuestReward).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(QuestReward).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.FieldDuringConstruction,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // With no Npgsql value-generation strategy, the database adds no identity or default
            // for the column, so the value comes only from the client generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Optional link to an attribute definition; a null value means the reward carries no
            // attribute.
            var attributeRewardId = runtimeEntityType.AddProperty(
                "AttributeRewardId",
                typeof(Guid?),
                propertyInfo: typeof(QuestReward).GetProperty("AttributeRewardId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(QuestReward).GetField("<AttributeRewardId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.FieldDuringConstruction,
                nullable: true);
            attributeRewardId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var itemRewardId = runtimeEntityType.AddProperty(
                "ItemRewardId",
                typeof(Guid?),
                propertyInfo: typeof(QuestReward).GetProperty("ItemRewardId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(QuestReward).GetField("<ItemRewardId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.FieldDuringConstruction,
                nullable: true);
            itemRewardId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Passes no property or field info, so this is a shadow property: QuestReward has no
            // member for it, and Entity Framework keeps its value in the change tracker only.
            var questDefinitionId = runtimeEntityType.AddProperty(
                "QuestDefinitionId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.FieldDuringConstruction,
                nullable: true);
            questDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var rewardType = runtimeEntityType.AddProperty(
                "RewardType",
                typeof(RENVOLOR.DataModel.Configuration.Quests.QuestRewardType),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.Quests.QuestReward).GetProperty("RewardType", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.Quests.QuestReward).GetField("<RewardType>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.FieldDuringConstruction);
            rewardType.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // Sets the sentinel to the enum value whose stored number is 0, so a reward holding
            // that value counts as not set when the row is inserted.
            rewardType.SetSentinelFromProviderValue(0);

            var skillRewardId = runtimeEntityType.AddProperty(
                "SkillRewardId",
                typeof(Guid?),
                propertyInfo: typeof(QuestReward).GetProperty("SkillRewardId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(QuestReward).GetField("<SkillRewardId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.FieldDuringConstruction,
                nullable: true);
            skillRewardId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // With sentinel 0, a Value of 0 counts as not set, in the same way as RewardType
            // above.
            var value = runtimeEntityType.AddProperty(
                "Value",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.Quests.QuestReward).GetProperty("Value", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.Quests.QuestReward).GetField("<Value>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.FieldDuringConstruction,
                sentinel: 0);
            value.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone; the foreign-key methods look up the Id key on their
            // principal types in the same way.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each foreign-key column gets an index so joins and lookups from the principal side
            // do not scan the whole table.
            var index = runtimeEntityType.AddIndex(
                new[] { attributeRewardId });

            // The unique index lets each item be the reward of at most one quest reward row, which
            // makes this link one-to-one; the unique foreign key in CreateForeignKey2 matches it.
            var index0 = runtimeEntityType.AddIndex(
                new[] { itemRewardId },
                unique: true);

            var index1 = runtimeEntityType.AddIndex(
                new[] { questDefinitionId });

            var index2 = runtimeEntityType.AddIndex(
                new[] { skillRewardId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links AttributeRewardId to the Id key of the principal type. With ClientSetNull,
        /// deleting an attribute definition sets the column to null only on rewards the context is
        /// tracking. The database does not cascade, so untracked rows that still point at it make
        /// the delete fail.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AttributeRewardId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            // Puts the navigation on the reward side only; no property on the attribute definition
            // lists the rewards that use it.
            declaringEntityType.AddNavigation("RawAttributeReward",
                runtimeForeignKey,
                onDependent: true,
                typeof(AttributeDefinition),
                propertyInfo: typeof(QuestReward).GetProperty("RawAttributeReward", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// One-to-one link to an item. Cascade means deleting the item also deletes the reward that
        /// owns it, whether or not that reward is tracked.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemRewardId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true);

            declaringEntityType.AddNavigation("RawItemReward",
                runtimeForeignKey,
                onDependent: true,
                typeof(Item),
                propertyInfo: typeof(QuestReward).GetProperty("RawItemReward", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links rewards to their quest definition through the shadow QuestDefinitionId. Cascade
        /// deletes all of a quest's rewards along with the quest.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("QuestDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // The navigation lives on the principal as the collection RawRewards, reached through
            // its backing field. QuestReward has no navigation back to its quest, so code that
            // needs the quest from a reward has to go through this collection or the shadow key.
            principalEntityType.AddNavigation("RawRewards",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<QuestReward>),
                propertyInfo: typeof(QuestDefinition).GetProperty("RawRewards", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(QuestDefinition).GetField("<RawRewards>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same shape as the attribute link: an optional skill, cleared to null on tracked rewards
        /// when the skill is deleted.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey4(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SkillRewardId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            declaringEntityType.AddNavigation("RawSkillReward",
                runtimeForeignKey,
                onDependent: true,
                typeof(Skill),
                propertyInfo: typeof(QuestReward).GetProperty("RawSkillReward", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the type to the QuestReward table in the config schema. The null function, query
        /// and view entries mean the type is read from and written to that table only.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "QuestReward");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
