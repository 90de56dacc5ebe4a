/*
 * Registers the AssetOperation entity in a precompiled Entity Framework Core model for PostgreSQL,
 * so the runtime model needs no convention scan at startup. Create runs first: it adds the nine
 * mapped properties, the primary key on Id and a composite index. CreateForeignKey1 and
 * CreateAnnotations both take the entity type that Create returns. The foreign key also needs the
 * principal type's key on Id to exist already. Together they map the entity to the table
 * AssetOperation in schema data, with AccountId required to reference a principal row.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Internal;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using System;
using System.Numerics;
using System.Reflection;
using System.Text.Json;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence.EntityFramework.Model;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public class AssetOperationEntityType
    {
        /// <summary>
        /// Builds the entity's properties, key and index on the supplied model and returns the
        /// entity type for the later foreign-key and annotation steps.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // These counts must cover the nine properties, the one index and the one key added
            // here plus the one foreign key added by CreateForeignKey1, so adding a member means
            // raising the matching count.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.AssetOperation",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.AssetOperation),
                baseEntityType,
                propertyCount: 9,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is generated on add: while it still equals the all-zero sentinel, the generator
            // from the factory supplies a value. Changing Id after the entity is saved throws.
            var id = runtimeEntityType.AddProperty("Id", typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps Npgsql from giving this column an identity or serial default,
            // because the value comes from the client-side generator.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // AccountId has no value generation, so the caller must set it; it is the dependent
            // side of the foreign key added in CreateForeignKey1.
            var accountId = runtimeEntityType.AddProperty("AccountId", typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("AccountId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetField("<AccountId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            accountId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CreatedAt is not generated here; an unset value stays at DateTime's default and is
            // written as such.
            var createdAt = runtimeEntityType.AddProperty("CreatedAt", typeof(DateTime),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("CreatedAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetField("<CreatedAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));
            createdAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Detail is the only free-length text column that accepts null.
            runtimeEntityType.AddProperty("Detail", typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("Detail", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetField("<Detail>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                sentinel: null).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Kind is non-nullable and limited to 64 characters, so longer values are rejected
            // when written to a length-limited column.
            runtimeEntityType.AddProperty("Kind", typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("Kind", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetField("<Kind>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                maxLength: 64,
                sentinel: null).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // PayloadHash is required and allows up to 128 characters.
            runtimeEntityType.AddProperty("PayloadHash", typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("PayloadHash", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetField("<PayloadHash>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                maxLength: 128,
                sentinel: null).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // PendingCount uses 0 as its sentinel and is the second column of the composite index
            // below.
            var pendingCount = runtimeEntityType.AddProperty("PendingCount", typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("PendingCount", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetField("<PendingCount>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            pendingCount.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // PendingKey is nullable and allows up to 64 characters.
            runtimeEntityType.AddProperty("PendingKey", typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("PendingKey", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetField("<PendingKey>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                maxLength: 64,
                sentinel: null).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Source is required and limited to 32 characters.
            runtimeEntityType.AddProperty("Source", typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("Source", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AssetOperation).GetField("<Source>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                maxLength: 32,
                sentinel: null).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key is found by name, so it depends on the Id property having been added above.
            var key = runtimeEntityType.AddKey(
                new[] { runtimeEntityType.FindProperty("Id") });
            runtimeEntityType.SetPrimaryKey(key);

            // The index puts AccountId first, so lookups by account alone can use it, as can
            // lookups by account and pending count together. No uniqueness is declared.
            var index = runtimeEntityType.AddIndex(
                new[] { accountId, pendingCount });

            return runtimeEntityType;
        }

        /// <summary>
        /// Must run after Create has been called for both this entity and the principal entity,
        /// because it looks up AccountId here and the key on Id there by name.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Cascade means deleting the principal row also deletes its operations. Required means
            // every operation must carry an AccountId that matches an existing principal.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to a table rather than a view, function or SQL query. The four null
        /// annotations state that no such alternative mapping exists.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The table lives in the data schema, so queries address it as data.AssetOperation.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "AssetOperation");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
