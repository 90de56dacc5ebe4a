/*
 * Builds the Entity Framework Core runtime metadata for the GensAbuse entity, stored in
 * PostgreSQL, so the context does not have to build that model by convention at startup. Create
 * registers the entity type on the RuntimeModel with five properties, a primary key on Id and two
 * indexes. CreateForeignKey1 and CreateForeignKey2 then tie KillerId and VictimId to the Id key of
 * a principal entity type. CreateAnnotations maps the type to the GensAbuse table in the data
 * schema. Create must run for this type and for the principal before either foreign key method,
 * because those methods find properties and keys by name and dereference the results with the
 * null-forgiving operator.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable enable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class GensAbuseEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // The counts passed here match what the code below and the foreign key methods add:
            // five AddProperty calls, one key, two AddIndex calls and two foreign keys.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GensAbuse",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GensAbuse),
                baseEntityType,
                propertyCount: 5,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // PreferField makes EF read and write the auto-property's backing field directly
            // rather than going through the property accessors. A new entity whose Id still equals
            // the sentinel gets a value from the generator produced by the factory's Create.
            // Because afterSaveBehavior is Throw, changing Id on an entity that is already saved
            // throws on save.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetProperty("Id", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetField("<Id>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // With strategy None, Npgsql sets up no identity or serial column, so the key value
            // comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The sentinel is the value EF treats as not set for this property. No value
            // generation is configured here, so a zero KillCount is saved as written.
            var killCount = runtimeEntityType.AddProperty(
                "KillCount",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetProperty("KillCount", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetField("<KillCount>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            killCount.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // KillerId is the dependent column of the foreign key built in CreateForeignKey1.
            var killerId = runtimeEntityType.AddProperty(
                "KillerId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetProperty("KillerId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetField("<KillerId>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            killerId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The sentinel is default(DateTime) with an Unspecified kind. EF stores and reads the
            // value through the backing field, the same as the other properties.
            var lastKillAt = runtimeEntityType.AddProperty(
                "LastKillAt",
                typeof(DateTime),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetProperty("LastKillAt", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetField("<LastKillAt>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));
            lastKillAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // VictimId is the dependent column of the foreign key built in CreateForeignKey2.
            var victimId = runtimeEntityType.AddProperty(
                "VictimId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetProperty("VictimId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetField("<VictimId>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            victimId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // This single-column key on Id is the key that gets set as the primary key.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The composite index below leads with KillerId, so queries that filter only on
            // VictimId get their own index here.
            var index = runtimeEntityType.AddIndex(
                new[] { victimId });

            // The unique composite index allows at most one row for each killer and victim pair.
            // Inserting a second row for the same pair fails in the database.
            var index0 = runtimeEntityType.AddIndex(
                new[] { killerId, victimId },
                unique: true);

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // The principal must already have a key on its Id property. If it does not, FindKey
            // returns null and the null-forgiving operator hides it until the call fails. A
            // required relationship with Cascade means that deleting the principal row also
            // deletes the rows that reference it as killer.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("KillerId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            return runtimeForeignKey;
        }

        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // This mirrors CreateForeignKey1 but uses VictimId. Both foreign keys can point to the
            // same principal type, so deleting one principal cascades through both columns.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("VictimId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null FunctionName, SqlQuery, ViewName and ViewSchema values mean the type is
            // mapped only to the table named below, not to a function, view or SQL query.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "GensAbuse");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
