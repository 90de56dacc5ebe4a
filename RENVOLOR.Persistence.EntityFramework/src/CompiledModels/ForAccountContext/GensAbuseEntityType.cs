/*
 * Builds the Entity Framework Core runtime metadata for the GensAbuse entity, which is one row per
 * killer and victim pair with a kill count and the time of the last kill, stored in table
 * "GensAbuse" of schema "data". Create must run first, because it adds the five properties, the
 * Guid primary key and the two indexes on which the other methods depend. CreateForeignKey1 and
 * CreateForeignKey2 then look up KillerId and VictimId by name and link each to the principal
 * type's Id key. CreateAnnotations adds the relational table mapping.
 */
using System;
using RENVOLOR.DataModel.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable enable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class GensAbuseEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // The declared counts match what this class adds: five properties, one key and two
            // indexes here, and two foreign keys in CreateForeignKey1 and CreateForeignKey2.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GensAbuse",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GensAbuse),
                baseEntityType,
                propertyCount: 5,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // PreferField makes EF read and write the auto-property backing field instead of the
            // setter. OnAdd with the factory's generator fills Id on the client when an added
            // entity still holds the sentinel Guid.Empty. Throw makes any change to Id after it
            // has been saved fail.
            var Id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(GensAbuse).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensAbuse).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));

            // None means Npgsql adds no database-side generation, such as identity or serial, so
            // the value sent is the one produced on the client.
            Id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // KillCount is never generated, so the value set on the entity is always written,
            // including its default of 0.
            var KillCount = runtimeEntityType.AddProperty(
                "KillCount",
                typeof(int),
                propertyInfo: typeof(GensAbuse).GetProperty("KillCount", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensAbuse).GetField("<KillCount>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);

            KillCount.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var KillerId = runtimeEntityType.AddProperty(
                "KillerId",
                typeof(Guid),
                propertyInfo: typeof(GensAbuse).GetProperty("KillerId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensAbuse).GetField("<KillerId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));

            KillerId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The sentinel is DateTime.MinValue with Unspecified kind, the property's default.
            var LastKillAt = runtimeEntityType.AddProperty(
                "LastKillAt",
                typeof(DateTime),
                propertyInfo: typeof(GensAbuse).GetProperty("LastKillAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensAbuse).GetField("<LastKillAt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                sentinel: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            LastKillAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var VictimId = runtimeEntityType.AddProperty(
                "VictimId",
                typeof(Guid),
                propertyInfo: typeof(GensAbuse).GetProperty("VictimId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensAbuse).GetField("<VictimId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));

            VictimId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var key = runtimeEntityType.AddKey(
                new[] { Id });
            runtimeEntityType.SetPrimaryKey(key);

            // This index covers lookups by VictimId alone, which the composite index below cannot
            // serve well because its leading column is KillerId.
            var index = runtimeEntityType.AddIndex(
                new[] { VictimId });

            // The unique pair allows at most one row per killer and victim. Saving a second row
            // with the same KillerId and VictimId fails in the database.
            var index0 = runtimeEntityType.AddIndex(
                new[] { KillerId, VictimId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Relies on Create having added KillerId here and on the principal type already having a
        /// key on its Id property. Cascade deletes these rows when the referenced principal row is
        /// deleted, and required means every row must reference one.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("KillerId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Mirrors CreateForeignKey1 for VictimId, with the same cascade delete and required rules.
        /// Deleting the principal row on either side removes the pair's row.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("VictimId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Null function, SQL query and view annotations leave the entity mapped only to the table
        /// named below.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "GensAbuse");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
