/*
 * Builds the Entity Framework Core runtime metadata for the CastleSiegeZoneDefinition entity,
 * stored as a PostgreSQL table in the "config" schema. Create registers the entity with its seven
 * properties, its Guid primary key and one index per configuration-id column. CreateForeignKey1
 * and CreateForeignKey2 then tie those two columns to CastleSiegeConfiguration and add the
 * matching collection navigations on that principal. CreateAnnotations supplies the table mapping.
 * Create must run before the foreign-key methods, because they find the columns by name with
 * FindProperty and need the principal's "Id" key to exist already.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternalAttribute]
    public class CastleSiegeZoneDefinitionEntityType
    {
        /// <summary>
        /// Returns the entity type with its properties, key and indexes. The declared counts (7
        /// properties, 2 foreign keys, 2 indexes, 1 key) must match what Create and the two
        /// foreign-key methods add.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition",
                typeof(CastleSiegeZoneDefinition),
                baseEntityType,
                propertyCount: 7,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is generated on add: when a new entity still holds the empty-Guid sentinel, the
            // GuidV7 factory assigns a value on the client. PropertySaveBehavior.Throw makes any
            // change to Id after the row is saved raise an exception instead of being written.
            var iD = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(CastleSiegeZoneDefinition).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeZoneDefinition).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None means PostgreSQL does not produce this key through identity or serial
            // columns, so the value always comes from the client-side generator.
            iD.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // No propertyInfo or fieldInfo is given, so this is a shadow property that lives only
            // in the change tracker. Because it is nullable, a zone row may have no configuration
            // through this column.
            var castleSiegeConfigurationId = runtimeEntityType.AddProperty(
                "CastleSiegeConfigurationId",
                typeof(Guid?),
                nullable: true,
                sentinel: null);
            castleSiegeConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A second shadow foreign-key column that follows the same rules. It holds the other
            // relationship to CastleSiegeConfiguration, so one zone table can serve both zone
            // collections.
            var castleSiegeConfigurationId1 = runtimeEntityType.AddProperty(
                "CastleSiegeConfigurationId1",
                typeof(Guid?),
                nullable: true,
                sentinel: null);
            castleSiegeConfigurationId1.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // DeclaredOnly matches only members declared on the named type itself, so the
            // coordinate properties are looked up on the DataModel.Configuration class and not on
            // the persistence model type.
            var x1 = runtimeEntityType.AddProperty(
                "X1",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition).GetProperty("X1", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition).GetField("<X1>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            x1.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var x2 = runtimeEntityType.AddProperty(
                "X2",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition).GetProperty("X2", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition).GetField("<X2>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            x2.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var y1 = runtimeEntityType.AddProperty(
                "Y1",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition).GetProperty("Y1", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition).GetField("<Y1>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            y1.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var y2 = runtimeEntityType.AddProperty(
                "Y2",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition).GetProperty("Y2", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition).GetField("<Y2>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            y2.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key contains only Id. The two configuration-id columns never form part of it.
            var key = runtimeEntityType.AddKey(
                new[] { iD });
            runtimeEntityType.SetPrimaryKey(key);

            // Each foreign-key column gets its own unnamed index, so lookups of the zones that
            // belong to one configuration do not scan the whole table.
            var index = runtimeEntityType.AddIndex(
                new[] { castleSiegeConfigurationId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { castleSiegeConfigurationId1 });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links CastleSiegeConfigurationId to the principal's Id. With Cascade, deleting a
        /// configuration also deletes every zone that references it through this column.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeConfigurationId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // onDependent false puts the navigation on the principal only. The zone entity gets no
            // navigation back to its configuration.
            var rawAttackMachineZones = principalEntityType.AddNavigation("RawAttackMachineZones",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<CastleSiegeZoneDefinition>),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawAttackMachineZones", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<RawAttackMachineZones>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Mirrors CreateForeignKey1 for CastleSiegeConfigurationId1. It also cascades on delete
        /// and fills RawDefenseMachineZones.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeConfigurationId1") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);
            // The constraint name is set explicitly. It is shortened and ends in "~1" so it stays
            // distinct from the first foreign key's name, which gets no explicit annotation here.
            runtimeForeignKey.AddAnnotation("Relational:Name", "FK_CastleSiegeZoneDefinition_CastleSiegeConfiguration_CastleS~1");

            var rawDefenseMachineZones = principalEntityType.AddNavigation("RawDefenseMachineZones",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<CastleSiegeZoneDefinition>),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawDefenseMachineZones", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<RawDefenseMachineZones>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// The null function, SQL query, view and view-schema annotations leave a plain table
        /// mapping: config.CastleSiegeZoneDefinition.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeZoneDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
