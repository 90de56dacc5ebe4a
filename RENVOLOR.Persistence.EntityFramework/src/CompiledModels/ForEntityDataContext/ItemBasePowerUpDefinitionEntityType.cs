/*
 * Builds the compiled Entity Framework Core metadata that maps the ItemBasePowerUpDefinition
 * entity to a PostgreSQL table through Npgsql. Create registers the entity type with its six
 * columns, a single-column primary key and one index per foreign-key column. The three
 * CreateForeignKey methods then link those columns to the Id key of their principal entity types
 * and attach navigations. CreateAnnotations sets the table and schema. Create has to run before
 * the foreign-key methods, because they look up, by name, the columns that Create added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Infrastructure.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion.Internal;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Static factory used while the runtime model is assembled; it keeps no state of its own and
    /// only adds metadata to the RuntimeModel and entity types passed in.
    /// </summary>
    [EntityFrameworkInternal]
    public class ItemBasePowerUpDefinitionEntityType
    {
        /// <summary>
        /// The capacities given to AddEntityType match what is added below and in the foreign-key
        /// methods. There are six AddProperty calls and one key. There are three unnamed indexes
        /// and three foreign keys. There are two navigations declared on this type, because
        /// CreateForeignKey2 puts its navigation on the principal instead.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemBasePowerUpDefinition",
                typeof(ItemBasePowerUpDefinition),
                baseEntityType,
                propertyCount: 6,
                navigationCount: 2,
                foreignKeyCount: 3,
                unnamedIndexCount: 3,
                keyCount: 1);

            // Guid primary key filled in on add by GuidV7ValueGeneratorFactory. PreferField makes
            // EF read and write the compiler-generated backing field rather than the property.
            // With afterSaveBehavior Throw, changing Id on an entity that is already saved makes
            // SaveChanges throw.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                typeof(ItemBasePowerUpDefinition).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(ItemBasePowerUpDefinition).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // Value generation strategy None means the column is not an identity or serial column,
            // so keys come from the client-side generator above rather than the database.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // AggregateType and BaseValue reflect on the DataModel configuration type, not the
            // persistence model type used for the other columns. DeclaredOnly binding means the
            // property and its private field must be declared on that type itself.
            var aggregateType = runtimeEntityType.AddProperty(
                "AggregateType",
                typeof(RENVOLOR.AttributeSystem.AggregateType),
                typeof(RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition).GetProperty("AggregateType", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition).GetField("_aggregateType", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false);
            // The sentinel is given as the provider value 0 and is converted into the enum type,
            // rather than being written as an enum member.
            aggregateType.SetSentinelFromProviderValue(0);
            aggregateType.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var baseValue = runtimeEntityType.AddProperty(
                "BaseValue",
                typeof(float),
                typeof(RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition).GetProperty("BaseValue", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition).GetField("_baseValue", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: 0f);
            baseValue.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Optional foreign-key column whose relationship is set up in CreateForeignKey1; it is
            // stored in a compiler-generated backing field.
            var bonusPerLevelTableId = runtimeEntityType.AddProperty(
                "BonusPerLevelTableId",
                typeof(Guid?),
                typeof(ItemBasePowerUpDefinition).GetProperty("BonusPerLevelTableId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(ItemBasePowerUpDefinition).GetField("<BonusPerLevelTableId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            bonusPerLevelTableId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // No CLR property or field is passed, so this is a shadow property whose value lives
            // only in EF's change tracker. It is the dependent column for CreateForeignKey2.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var targetAttributeId = runtimeEntityType.AddProperty(
                "TargetAttributeId",
                typeof(Guid?),
                typeof(ItemBasePowerUpDefinition).GetProperty("TargetAttributeId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(ItemBasePowerUpDefinition).GetField("<TargetAttributeId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            targetAttributeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key consists only of Id; SetPrimaryKey makes this key the one used for
            // identity resolution and updates.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // One index per nullable foreign-key column, matching the unnamedIndexCount of 3
            // declared in Create.
            var index = runtimeEntityType.AddIndex(
                new[] { bonusPerLevelTableId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { itemDefinitionId });

            var index1 = runtimeEntityType.AddIndex(
                new[] { targetAttributeId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links BonusPerLevelTableId to the principal's Id key. With ClientSetNull, deleting a
        /// principal sets the column to null only on tracked dependents, in memory. A navigation is
        /// added on this entity only, and no inverse collection is declared.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("BonusPerLevelTableId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            var rawBonusPerLevelTable = declaringEntityType.AddNavigation("RawBonusPerLevelTable",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemLevelBonusTable),
                typeof(ItemBasePowerUpDefinition).GetProperty("RawBonusPerLevelTable", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links the shadow ItemDefinitionId column to the principal's Id. With Cascade, deleting
        /// that principal also deletes its rows of this entity. The navigation is a collection on
        /// ItemDefinition, which is the only way to reach this relationship from code.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // onDependent false puts the navigation on the principal side. Its backing field is
            // used for loading and fix-up because of PreferField.
            var rawBasePowerUpAttributes = principalEntityType.AddNavigation("RawBasePowerUpAttributes",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<ItemBasePowerUpDefinition>),
                typeof(ItemDefinition).GetProperty("RawBasePowerUpAttributes", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(ItemDefinition).GetField("<RawBasePowerUpAttributes>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links TargetAttributeId to an AttributeDefinition's Id. Like the bonus table link it is
        /// optional and uses ClientSetNull, with a navigation on this entity only.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("TargetAttributeId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            var rawTargetAttribute = declaringEntityType.AddNavigation("RawTargetAttribute",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition),
                typeof(ItemBasePowerUpDefinition).GetProperty("RawTargetAttribute", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to the table ItemBasePowerUpDefinition in the config schema. The null
        /// function, SQL query and view entries mean it is mapped to that table alone.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemBasePowerUpDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
