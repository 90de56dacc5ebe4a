/*
 * Builds the EF Core runtime metadata for the persistence MiniGameReward entity, so the context
 * can use a prebuilt model for it. Create registers the entity type with its eight properties, a
 * primary key on Id and one index on each of the three nullable foreign-key columns.
 * CreateForeignKey1, CreateForeignKey2 and CreateForeignKey3 then link ItemRewardId,
 * MiniGameDefinitionId and RequiredKillId to the Id key of their principal types and attach the
 * navigations. They find properties by name, so they must run after Create and after the principal
 * types have their Id keys. CreateAnnotations maps the type to a database table.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class MiniGameRewardEntityType
    {
        /// <summary>
        /// Registers the entity type on the shared model and fills in its scalar shape;
        /// relationships are added later by the foreign key methods, which receive the returned
        /// object. A null baseEntityType means the entity has no base type in the model.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts are kept in step with the members added on this type. Eight properties
            // are Id, ItemRewardId, MiniGameDefinitionId, Rank, RequiredKillId, RequiredSuccess,
            // RewardAmount and RewardType. The two navigations are RawItemReward and
            // RawRequiredKill, because RawRewards is added to the principal type. Three foreign
            // keys and three indexes are added. Adding or removing a member here means updating
            // the matching count.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward),
                baseEntityType,
                derivedTypesCount: 0,
                propertyCount: 8,
                navigationCount: 2,
                skipNavigationCount: 0,
                keyCount: 1,
                foreignKeyCount: 3,
                unnamedIndexCount: 3);

            // PreferField makes EF read and write the auto-property backing field directly, which
            // only works while Id stays an auto-property with that backing field name. OnAdd
            // together with the factory means EF fills in Id on insert when it still equals the
            // sentinel. The Throw after-save behavior means changing Id on an entity that is
            // already saved raises an exception during SaveChanges.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None tells the Npgsql provider not to set up identity or serial generation
            // for the column. The key value comes from GuidV7ValueGeneratorFactory instead.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable and never generated, so a reward with no item reward keeps null here.
            // Nothing fills it in automatically; the value is set by the application or by
            // relationship fix-up through RawItemReward.
            var itemRewardId = runtimeEntityType.AddProperty(
                "ItemRewardId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward).GetProperty("ItemRewardId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward).GetField("<ItemRewardId>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            itemRewardId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Both propertyInfo and fieldInfo are null, so this is a shadow property with no
            // member on the CLR class. Its value lives only in the change tracker. It is set
            // through the RawRewards collection of the owning definition, and it can be read
            // through EF APIs such as Entry(...).Property("MiniGameDefinitionId").
            var miniGameDefinitionId = runtimeEntityType.AddProperty(
                "MiniGameDefinitionId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: null,
                fieldInfo: null,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            miniGameDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Rank, RequiredSuccess, RewardAmount and RewardType are looked up on
            // RENVOLOR.DataModel.Configuration.MiniGameReward. Id and the foreign keys are looked
            // up on the persistence class. Because the lookups use DeclaredOnly, moving a member
            // to the other class makes GetProperty and GetField return null, so this type must be
            // changed along with it.
            var rank = runtimeEntityType.AddProperty(
                "Rank",
                typeof(global::System.Nullable<int>),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameReward).GetProperty("Rank", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameReward).GetField("<Rank>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            rank.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Like ItemRewardId, this foreign key is found on the persistence class. Null means
            // the reward has no required kill.
            var requiredKillId = runtimeEntityType.AddProperty(
                "RequiredKillId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward).GetProperty("RequiredKillId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward).GetField("<RequiredKillId>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            requiredKillId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The property is typed as the MiniGameSuccessFlags enum and is not nullable, so every
            // row stores a value.
            var requiredSuccess = runtimeEntityType.AddProperty(
                "RequiredSuccess",
                typeof(global::RENVOLOR.DataModel.Configuration.MiniGameSuccessFlags),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameReward).GetProperty("RequiredSuccess", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameReward).GetField("<RequiredSuccess>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            // The sentinel is given as the stored value 0 and is converted back through the
            // property's mapping, instead of being named as an enum member. EF compares against it
            // to decide whether the property was set.
            requiredSuccess.SetSentinelFromProviderValue(0);
            requiredSuccess.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A plain non-nullable int with sentinel 0. No value generation is configured, so 0 is
            // written as given.
            var rewardAmount = runtimeEntityType.AddProperty(
                "RewardAmount",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameReward).GetProperty("RewardAmount", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameReward).GetField("<RewardAmount>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: 0);
            rewardAmount.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The enum is non-nullable like RequiredSuccess. A maintainer changing its storage
            // type must keep the provider-value sentinel below valid for that type.
            var rewardType = runtimeEntityType.AddProperty(
                "RewardType",
                typeof(global::RENVOLOR.DataModel.Configuration.MiniGameRewardType),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameReward).GetProperty("RewardType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameReward).GetField("<RewardType>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            // This follows the same provider-value sentinel rule as RequiredSuccess: stored 0 is
            // the unset marker.
            rewardType.SetSentinelFromProviderValue(0);
            rewardType.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The key is on Id alone. The foreign key methods look it up with FindKey on the
            // principal side for their own principals, which must have the same single-column Id
            // key shape.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // There is one unnamed index per foreign-key column: ItemRewardId here,
            // MiniGameDefinitionId and RequiredKillId next. Each speeds up joins and lookups from
            // the principal side.
            var index = runtimeEntityType.AddIndex(
                new[] { itemRewardId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { miniGameDefinitionId });

            var index1 = runtimeEntityType.AddIndex(
                new[] { requiredKillId });

            // At this point the entity has properties, key and indexes but no relationships or
            // table mapping. The caller still has to run the foreign key methods and
            // CreateAnnotations.
            return runtimeEntityType;
        }

        /// <summary>
        /// Links ItemRewardId to the Id key of the principal type that the caller passes in; the
        /// navigation below expects that principal to be DropItemGroup. If the principal lacks an
        /// Id property or key, the lookups inside return null before AddForeignKey runs.
        /// ClientSetNull clears ItemRewardId only on tracked rewards when their item group is
        /// deleted. It does not ask the database to null the column, so untracked rows are left to
        /// the database's own constraint.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemRewardId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.ClientSetNull,
                required: false);

            // The navigation lives on the dependent reward. fieldInfo is null, so EF goes through
            // the RawItemReward property even though the access mode prefers fields.
            var rawItemReward = declaringEntityType.AddNavigation("RawItemReward",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward).GetProperty("RawItemReward", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: null,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links the shadow MiniGameDefinitionId to the Id key of MiniGameDefinition. Cascade means
        /// deleting a definition also deletes its rewards. For example, a definition with three
        /// rewards being removed leads to three reward rows being removed with it. required is
        /// false, so a reward with a null MiniGameDefinitionId is allowed and is not tied to any
        /// definition.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MiniGameDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                required: false);

            // The only navigation for this relationship is the RawRewards collection on the
            // principal, so a reward has no property pointing back to its definition. Adding a
            // reward to that collection is what sets the shadow foreign key.
            var rawRewards = principalEntityType.AddNavigation("RawRewards",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition).GetProperty("RawRewards", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition).GetField("<RawRewards>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links RequiredKillId to the Id key of the principal passed in, which the navigation
        /// types as MonsterDefinition. As with the item reward, ClientSetNull nulls the foreign key
        /// on tracked rewards when the monster is deleted.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey3(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("RequiredKillId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.ClientSetNull,
                required: false);

            // The navigation is on the dependent reward, with no backing field given. EF uses the
            // RawRequiredKill property to read and assign the referenced monster.
            var rawRequiredKill = declaringEntityType.AddNavigation("RawRequiredKill",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward).GetProperty("RawRequiredKill", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: null,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to the MiniGameReward table in the config schema. The null function, SQL
        /// query and view entries mean it is not mapped to a function, a raw query or a view, so
        /// queries and saves go to that table.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "MiniGameReward");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
