/*
 * Builds the runtime Entity Framework Core metadata for the asset operation entity, mapped to a
 * PostgreSQL table through Npgsql, so the model does not have to be built by convention at
 * startup. The entity type is added to a RuntimeModel in three steps: Create registers the
 * properties, the primary key and an index; CreateForeignKey1 links AccountId to the principal
 * entity once both entity types exist; CreateAnnotations sets the table and schema. Each property
 * is bound to the entity's auto-property getter and its compiler-named backing field, found by
 * reflection.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    using System;
    using System.Reflection;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.ChangeTracking;
    using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

    [EntityFrameworkInternal]
    public class AssetOperationEntityType
    {
        /// <summary>
        /// Registers the entity with its nine properties, one key and one index, and returns it so
        /// the caller can add foreign keys and annotations to it.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The count arguments presize the entity's member collections and match what this
            // method and CreateForeignKey1 add: nine properties, one foreign key, one unnamed
            // index and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.AssetOperation",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AssetOperation),
                baseEntityType,
                propertyCount: 9,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is generated when the entity is added, using the generator that the factory's
            // Create produces. The sentinel is the value EF treats as "not set", so only an Id
            // still equal to it gets a generated value. PropertySaveBehavior.Throw makes any
            // change to Id after the first save throw instead of being written.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // The None strategy tells Npgsql not to make this an identity or serial column, so the
            // database generates no value. The same annotation on every property below keeps all
            // of them client-valued.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // Unlike Id, AccountId has no generator and is saved on update. It is the dependent
            // column of the foreign key set up in CreateForeignKey1.
            var accountId = runtimeEntityType.AddProperty(
                "AccountId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("AccountId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetField("<AccountId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            accountId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The sentinel is default(DateTime), so an unset CreatedAt is recognisable. It has no
            // generator, so the caller must supply a real timestamp.
            var createdAt = runtimeEntityType.AddProperty(
                "CreatedAt",
                typeof(global::System.DateTime),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("CreatedAt", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetField("<CreatedAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new global::System.DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Unspecified));
            createdAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // Detail is the only string besides PendingKey marked nullable. Kind, PayloadHash and
            // Source are not nullable.
            var detail = runtimeEntityType.AddProperty(
                "Detail",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("Detail", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetField("<Detail>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            detail.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The maxLength values (64, 128, 64, 32) bound the column sizes for Kind, PayloadHash,
            // PendingKey and Source and are checked against values before they are saved.
            var kind = runtimeEntityType.AddProperty(
                "Kind",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("Kind", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetField("<Kind>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                maxLength: 64);
            kind.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            var payloadHash = runtimeEntityType.AddProperty(
                "PayloadHash",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("PayloadHash", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetField("<PayloadHash>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                maxLength: 128);
            payloadHash.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // PendingCount's sentinel of 0 marks it as unset, in the same way as the other
            // value-type properties.
            var pendingCount = runtimeEntityType.AddProperty(
                "PendingCount",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("PendingCount", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetField("<PendingCount>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            pendingCount.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            var pendingKey = runtimeEntityType.AddProperty(
                "PendingKey",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("PendingKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetField("<PendingKey>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                maxLength: 64);
            pendingKey.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            var source = runtimeEntityType.AddProperty(
                "Source",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetProperty("Source", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AssetOperation).GetField("<Source>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                maxLength: 32);
            source.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key contains only Id, and becoming the primary key is what makes Id's Throw
            // after-save rule guard row identity.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // A non-unique composite index on (AccountId, PendingCount), so rows of one account
            // can be looked up and ordered by their pending count. Column order matters: a lookup
            // on PendingCount alone cannot use it as a prefix.
            var index = runtimeEntityType.AddIndex(
                new[] { accountId, pendingCount });

            return runtimeEntityType;
        }

        /// <summary>
        /// Must run after Create for both entity types. It looks up AccountId here and the
        /// principal's key on Id by name, and neither lookup finds anything until those members
        /// exist.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Required with cascade delete: every operation must reference an existing principal
            // row, and deleting that principal deletes its operations.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to the AssetOperation table in the data schema. The null function, SQL
        /// query and view annotations state that no such alternate mapping is used, so reads and
        /// writes go to the table only.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "AssetOperation");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
