/*
 * Describes how the CastleSiegeNpcState entity maps to the database, building its runtime metadata
 * through static methods that the model setup calls in order. Create registers the entity with
 * eight properties, a primary key on Id and two indexes. CreateForeignKey1 then links it to
 * CastleSiegeData and gives that principal a RawNpcStates collection, so both entity types must
 * already exist. CreateAnnotations maps the entity to the CastleSiegeNpcState table in the data
 * schema.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForCastleSiegeDataTypedContext
{
    /// <summary>
    /// Holds only static builders and no state; each method writes into the RuntimeModel or
    /// RuntimeEntityType passed to it.
    /// </summary>
    [EntityFrameworkInternal]
    public class CastleSiegeNpcStateEntityType
    {
        /// <summary>
        /// Returns the entity type with properties, key and indexes attached; the foreign key is
        /// added later by CreateForeignKey1, which looks up CastleSiegeDataId by name, so this must
        /// run first.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts match what this file adds: eight AddProperty calls, one key, two unnamed
            // indexes and the one foreign key from CreateForeignKey1. The navigation count is zero
            // because RawNpcStates is declared on the principal, not here.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState),
                baseEntityType,
                propertyCount: 8,
                navigationCount: 0,
                foreignKeyCount: 1,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Reflection targets the RENVOLOR.DataModel.Entities type with DeclaredOnly, so Id and
            // its backing field must be declared on that exact type. When Id equals the sentinel
            // at insert, a version 7 Guid is generated on the client. Changing Id after it has
            // been saved throws.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new System.Guid("00000000-0000-0000-0000-000000000000"));
            // A strategy of None means PostgreSQL adds no identity or serial default for this
            // column, so the client-side generator above is the only source of Id values.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // With no property or field, this is a shadow property whose value the context tracks
            // rather than the class. Being a nullable Guid, a row may exist without a parent
            // CastleSiegeData.
            var castleSiegeDataId = runtimeEntityType.AddProperty(
                "CastleSiegeDataId",
                typeof(Guid?),
                propertyInfo: null,
                fieldInfo: null,
                nullable: true);
            castleSiegeDataId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // For the plain numeric columns, the sentinel is the CLR default, so nothing is
            // generated for them and zero is stored as given.
            var currentHp = runtimeEntityType.AddProperty(
                "CurrentHp",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("CurrentHp", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<CurrentHp>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            currentHp.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var defenseLevel = runtimeEntityType.AddProperty(
                "DefenseLevel",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("DefenseLevel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<DefenseLevel>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            defenseLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var instanceId = runtimeEntityType.AddProperty(
                "InstanceId",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("InstanceId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<InstanceId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            instanceId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var lifeLevel = runtimeEntityType.AddProperty(
                "LifeLevel",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("LifeLevel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<LifeLevel>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            lifeLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // MonsterNumber is a short, unlike the byte level columns, and together with
            // InstanceId it forms the unique index below.
            var monsterNumber = runtimeEntityType.AddProperty(
                "MonsterNumber",
                typeof(short),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("MonsterNumber", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<MonsterNumber>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (short)0);
            monsterNumber.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var regenLevel = runtimeEntityType.AddProperty(
                "RegenLevel",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("RegenLevel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<RegenLevel>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            regenLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Id alone is the primary key, which is why the key property is set to throw if it is
            // modified after saving.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Non-unique index on the shadow foreign key, so loading all NPC states of one
            // CastleSiegeData row can use the index.
            var index = runtimeEntityType.AddIndex(
                new[] { castleSiegeDataId });

            // Unique across the whole table, not per CastleSiegeData. For example, rows
            // (MonsterNumber 5, InstanceId 1) and (5, 2) may coexist, but a second (5, 1) fails
            // even under a different parent.
            var index0 = runtimeEntityType.AddIndex(
                new[] { monsterNumber, instanceId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Requires Create to have run for this type and the principal to already have a key on its
        /// Id property, since both are found by name here.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Cascade delete removes a parent's NPC states together with the CastleSiegeData row
            // they reference.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeDataId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // The collection lives on the principal (onDependent is false), and its reflection
            // targets are taken from the Persistence Model CastleSiegeData type. The dependent
            // gets no navigation back, so the link is read only through RawNpcStates or the shadow
            // key.
            var rawNpcStates = principalEntityType.AddNavigation("RawNpcStates",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState>),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData).GetProperty("RawNpcStates", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData).GetField("<RawNpcStates>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Only the table name and schema are set; the null function, SQL query and view
        /// annotations mean the entity maps to its table and nothing else.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Together with the table name below, rows go to data.CastleSiegeNpcState in
            // PostgreSQL.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeNpcState");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
