/*
 * Builds the EF Core runtime metadata that maps upgrade-definition rows to the
 * CastleSiegeUpgradeDefinition table in the config schema for the Npgsql provider. Create
 * registers the entity with ten properties, a Guid primary key and five single-column indexes. The
 * five CreateForeignKey methods then each tie one nullable shadow column to the Id key of
 * CastleSiegeConfiguration and add the matching collection navigation on that principal.
 * CreateAnnotations sets the table mapping. Create must run before any foreign-key method, since
 * those look up the shadow properties by name, and the principal's Id key must already exist.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Common;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Numerics;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Net.NetworkInformation;
    using RENVOLOR.Persistence.EntityFramework.Model;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Metadata.Internal;
    using Microsoft.EntityFrameworkCore.Storage;
    using Microsoft.EntityFrameworkCore.Storage.Json;
    using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
    using Microsoft.EntityFrameworkCore.ChangeTracking;
    using Microsoft.EntityFrameworkCore.ValueGeneration;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
    using NpgsqlTypes;
    
    /// <summary>
    /// Holds only static builders that work on a RuntimeModel passed in, so it keeps no state of
    /// its own. The same upgrade type serves five separate upgrade lists of one configuration, each
    /// through its own foreign-key column.
    /// </summary>
    [EntityFrameworkInternal]
    public class CastleSiegeUpgradeDefinitionEntityType
    {
        /// <summary>
        /// Returns the entity type with properties, key and indexes in place but no foreign keys or
        /// table annotations. Those come from the other methods, which take this result as their
        /// declaring type.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The capacities match what the method adds. Id, the five CastleSiegeConfigurationId
            // columns and Level, RequiredJewelOfGuardianCount, RequiredZen and Value give 10
            // properties, plus one key and five unnamed indexes. The five foreign keys are added
            // later by CreateForeignKey1 to CreateForeignKey5. If a property, index or
            // relationship is added or removed, these counts must change with it.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition",
                typeof(CastleSiegeUpgradeDefinition),
                baseEntityType,
                indexerPropertyInfo: null,
                propertyCount: 10,
                complexPropertyCount: 0,
                foreignKeyCount: 5,
                unnamedIndexCount: 5,
                namedIndexCount: 0,
                keyCount: 1);

            // Id is filled on add by the generator the factory creates, not by the database.
            // Because afterSaveBehavior is Throw, changing Id on an entity that is already saved
            // makes EF throw instead of writing the new key.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(CastleSiegeUpgradeDefinition).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CastleSiegeUpgradeDefinition).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With strategy None, Npgsql sets up no identity or serial column, so the client-side
            // generator above is the only source of key values.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // These five columns have no CLR property or field, so they exist only in EF's
            // metadata and change tracker. Each is nullable because each upgrade row belongs to at
            // most one of the five lists. A row linked through one column leaves the other four
            // null. Save lets the column be rewritten after the first save, so a row can be moved
            // to another configuration.
            var castleSiegeConfigurationId = runtimeEntityType.AddProperty(
                "CastleSiegeConfigurationId",
                typeof(Guid?),
                nullable: true,
                afterSaveBehavior: PropertySaveBehavior.Save);
            // Each foreign-key column is marked None as well, so its value comes only from
            // relationship fixup and never from the database.
            castleSiegeConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var castleSiegeConfigurationId1 = runtimeEntityType.AddProperty(
                "CastleSiegeConfigurationId1",
                typeof(Guid?),
                nullable: true,
                afterSaveBehavior: PropertySaveBehavior.Save);
            castleSiegeConfigurationId1.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var castleSiegeConfigurationId2 = runtimeEntityType.AddProperty(
                "CastleSiegeConfigurationId2",
                typeof(Guid?),
                nullable: true,
                afterSaveBehavior: PropertySaveBehavior.Save);
            castleSiegeConfigurationId2.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var castleSiegeConfigurationId3 = runtimeEntityType.AddProperty(
                "CastleSiegeConfigurationId3",
                typeof(Guid?),
                nullable: true,
                afterSaveBehavior: PropertySaveBehavior.Save);
            castleSiegeConfigurationId3.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var castleSiegeConfigurationId4 = runtimeEntityType.AddProperty(
                "CastleSiegeConfigurationId4",
                typeof(Guid?),
                nullable: true,
                afterSaveBehavior: PropertySaveBehavior.Save);
            castleSiegeConfigurationId4.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Level and the three int properties below are looked up on the configuration
            // data-model type. With DeclaredOnly, that type must declare each one itself. Their
            // sentinels equal the CLR defaults, so no value is generated for them.
            var level = runtimeEntityType.AddProperty(
                "Level",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition).GetProperty("Level", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition).GetField("<Level>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            level.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A non-nullable int, so a row that sets no count is stored with the sentinel value 0.
            var requiredJewelOfGuardianCount = runtimeEntityType.AddProperty(
                "RequiredJewelOfGuardianCount",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition).GetProperty("RequiredJewelOfGuardianCount", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition).GetField("<RequiredJewelOfGuardianCount>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            requiredJewelOfGuardianCount.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var requiredZen = runtimeEntityType.AddProperty(
                "RequiredZen",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition).GetProperty("RequiredZen", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition).GetField("<RequiredZen>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            requiredZen.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var value = runtimeEntityType.AddProperty(
                "Value",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition).GetProperty("Value", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeUpgradeDefinition).GetField("<Value>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            value.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is the single Id column. Every CreateForeignKey method below finds
            // the principal key on CastleSiegeConfiguration the same way, through its own Id
            // property.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // One index per foreign-key column, in the same order as the columns. A lookup of one
            // configuration's gate-defense or statue upgrades can then use the index on that
            // list's column alone.
            var index = runtimeEntityType.AddIndex(
                new[] { castleSiegeConfigurationId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { castleSiegeConfigurationId1 });

            var index1 = runtimeEntityType.AddIndex(
                new[] { castleSiegeConfigurationId2 });

            var index2 = runtimeEntityType.AddIndex(
                new[] { castleSiegeConfigurationId3 });

            var index3 = runtimeEntityType.AddIndex(
                new[] { castleSiegeConfigurationId4 });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links CastleSiegeConfigurationId to the configuration that lists the row in
        /// RawGateDefenseUpgrades. FindProperty and FindKey use null-forgiving operators, so this
        /// relies on Create having added the column and on the principal already having its Id key.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // With required false, a row with a null column is valid and has no owner in this
            // list. Cascade means deleting the configuration also deletes the rows linked through
            // this column.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeConfigurationId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: false);

            // The navigation is set on the principal only (onDependent false). Rows can be reached
            // from the configuration's collection, but the upgrade type has no reference back to
            // its configuration.
            var rawGateDefenseUpgrades = principalEntityType.AddNavigation("RawGateDefenseUpgrades",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<CastleSiegeUpgradeDefinition>),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawGateDefenseUpgrades", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<RawGateDefenseUpgrades>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same pattern as CreateForeignKey1, using CastleSiegeConfigurationId1 and the
        /// RawGateLifeUpgrades collection.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeConfigurationId1")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: false);

            var rawGateLifeUpgrades = principalEntityType.AddNavigation("RawGateLifeUpgrades",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<CastleSiegeUpgradeDefinition>),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawGateLifeUpgrades", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<RawGateLifeUpgrades>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            // Unlike the first key, keys two to five get an explicit constraint name. The four
            // names differ only in their numbered suffix, which keeps them distinct in the
            // database.
            runtimeForeignKey.AddAnnotation("Relational:Name", "FK_CastleSiegeUpgradeDefinition_CastleSiegeConfiguration_Cast~1");

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same pattern, using CastleSiegeConfigurationId2 and the RawStatueDefenseUpgrades
        /// collection.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeConfigurationId2")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: false);

            var rawStatueDefenseUpgrades = principalEntityType.AddNavigation("RawStatueDefenseUpgrades",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<CastleSiegeUpgradeDefinition>),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawStatueDefenseUpgrades", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<RawStatueDefenseUpgrades>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            runtimeForeignKey.AddAnnotation("Relational:Name", "FK_CastleSiegeUpgradeDefinition_CastleSiegeConfiguration_Cast~2");

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same pattern, using CastleSiegeConfigurationId3 and the RawStatueLifeUpgrades
        /// collection.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey4(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeConfigurationId3")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: false);

            var rawStatueLifeUpgrades = principalEntityType.AddNavigation("RawStatueLifeUpgrades",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<CastleSiegeUpgradeDefinition>),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawStatueLifeUpgrades", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<RawStatueLifeUpgrades>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            runtimeForeignKey.AddAnnotation("Relational:Name", "FK_CastleSiegeUpgradeDefinition_CastleSiegeConfiguration_Cast~3");

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same pattern, using CastleSiegeConfigurationId4 and the RawStatueRegenUpgrades
        /// collection, the last of the five lists.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey5(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeConfigurationId4")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: false);

            var rawStatueRegenUpgrades = principalEntityType.AddNavigation("RawStatueRegenUpgrades",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<CastleSiegeUpgradeDefinition>),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawStatueRegenUpgrades", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<RawStatueRegenUpgrades>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            // This suffix must stay unique among the constraint names set in CreateForeignKey2 to
            // CreateForeignKey4.
            runtimeForeignKey.AddAnnotation("Relational:Name", "FK_CastleSiegeUpgradeDefinition_CastleSiegeConfiguration_Cast~4");

            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the relational mapping separately from Create, so it can be applied once the entity
        /// type exists.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Leaving function, SQL query and view annotations null maps the entity to a plain
            // table and to no function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The table lives in the config schema rather than the default one, so SQL for this
            // entity is qualified with that schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeUpgradeDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
