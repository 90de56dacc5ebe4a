/*
 * Describes to Entity Framework Core how the AccountExternalLink entity maps to a PostgreSQL table
 * through Npgsql. Create registers the entity with its ten properties, primary key and three
 * indexes, and returns it. CreateForeignKey1 then ties AccountId to the Id key of a principal
 * entity, and CreateAnnotations sets the schema and table name. The foreign-key step finds
 * properties and the principal key by name, so it depends on Create having already run for this
 * entity and on the principal's Id key existing. Every property is read and written through its
 * auto-property backing field (PreferField) rather than its accessors.
 */
using System;
using System.Reflection;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence.EntityFramework.CompiledModels;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion.Internal;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.Internal;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    /// <summary>
    /// Marked with EntityFrameworkInternal and exposes only static factory methods, so it is only
    /// called while the runtime model is being assembled.
    /// </summary>
    [EntityFrameworkInternal]
    public class AccountExternalLinkEntityType
    {
        /// <summary>
        /// The counts passed to AddEntityType are 10 properties, 1 foreign key, 3 unnamed indexes
        /// and 1 key, matching what this method and CreateForeignKey1 add. A null baseEntityType
        /// registers the entity with no inheritance parent.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.AccountExternalLink",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.AccountExternalLink),
                baseEntityType,
                propertyCount: 10,
                foreignKeyCount: 1,
                unnamedIndexCount: 3,
                keyCount: 1);

            // The key is generated on add by the Guid v7 factory on the client, so new rows get
            // time-ordered ids before any insert. PropertySaveBehavior.Throw makes EF throw if the
            // id of an already saved entity is changed.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(AccountExternalLink).GetProperty("Id", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AccountExternalLink).GetField("<Id>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With no Npgsql identity or serial strategy, the database does not produce the id,
            // and the client-side generator above is its only source.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // AccountId is a non-nullable Guid that is never generated, so callers must set it;
            // CreateForeignKey1 makes it the required link to the owning account.
            var accountId = runtimeEntityType.AddProperty(
                "AccountId",
                typeof(Guid),
                propertyInfo: typeof(AccountExternalLink).GetProperty("AccountId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AccountExternalLink).GetField("<AccountId>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            accountId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterName is nullable and shares a unique index with Provider. Because
            // PostgreSQL treats NULLs as distinct in unique indexes by default, many rows for one
            // provider may have no character name.
            var characterName = runtimeEntityType.AddProperty(
                "CharacterName",
                typeof(string),
                propertyInfo: typeof(AccountExternalLink).GetProperty("CharacterName", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AccountExternalLink).GetField("<CharacterName>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: null);
            characterName.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CodeExpiresAt is a nullable DateTime, so a row may have no expiry at all.
            var codeExpiresAt = runtimeEntityType.AddProperty(
                "CodeExpiresAt",
                typeof(DateTime?),
                propertyInfo: typeof(AccountExternalLink).GetProperty("CodeExpiresAt", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AccountExternalLink).GetField("<CodeExpiresAt>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: null);
            codeExpiresAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CodeHash is nullable and indexed on its own, non-unique, so lookups by hash are
            // indexed and equal hashes are allowed.
            var codeHash = runtimeEntityType.AddProperty(
                "CodeHash",
                typeof(string),
                propertyInfo: typeof(AccountExternalLink).GetProperty("CodeHash", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AccountExternalLink).GetField("<CodeHash>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: null);
            codeHash.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ExternalUserId is nullable and shares a unique index with Provider. Under
            // PostgreSQL's default NULL handling, rows without an external id do not conflict with
            // each other.
            var externalUserId = runtimeEntityType.AddProperty(
                "ExternalUserId",
                typeof(string),
                propertyInfo: typeof(AccountExternalLink).GetProperty("ExternalUserId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AccountExternalLink).GetField("<ExternalUserId>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: null);
            externalUserId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ExternalUserName is nullable and is in no key or index, so it is stored but not
            // constrained.
            var externalUserName = runtimeEntityType.AddProperty(
                "ExternalUserName",
                typeof(string),
                propertyInfo: typeof(AccountExternalLink).GetProperty("ExternalUserName", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AccountExternalLink).GetField("<ExternalUserName>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: null);
            externalUserName.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // LinkedAt is nullable, so a row can exist without a link time.
            var linkedAt = runtimeEntityType.AddProperty(
                "LinkedAt",
                typeof(DateTime?),
                propertyInfo: typeof(AccountExternalLink).GetProperty("LinkedAt", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AccountExternalLink).GetField("<LinkedAt>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: null);
            linkedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Notifications is mapped as the AccountNotificationTypes enum. Unlike the other
            // properties, it gets no sentinel argument here.
            var notifications = runtimeEntityType.AddProperty(
                "Notifications",
                typeof(AccountNotificationTypes),
                propertyInfo: typeof(AccountExternalLink).GetProperty("Notifications", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AccountExternalLink).GetField("<Notifications>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField);
            // Its sentinel is given as the provider-side value 0 and converted back to the enum,
            // rather than being set as an enum value directly.
            notifications.SetSentinelFromProviderValue(0);
            notifications.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Provider omits nullable: true, so it is required. It is also the only column that
            // appears in both unique indexes below.
            var provider = runtimeEntityType.AddProperty(
                "Provider",
                typeof(string),
                propertyInfo: typeof(AccountExternalLink).GetProperty("Provider", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AccountExternalLink).GetField("<Provider>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: null);
            provider.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone. It is created first and then marked as primary, since
            // SetPrimaryKey takes the key object that AddKey returns.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            var index = runtimeEntityType.AddIndex(
                new[] { codeHash });

            // Only one row may exist per combination of CharacterName and Provider, so a character
            // can be linked at most once for each provider.
            var index0 = runtimeEntityType.AddIndex(
                new[] { characterName, provider },
                unique: true);

            // Only one row may exist per combination of Provider and ExternalUserId, so an
            // external user can be linked to at most one row per provider.
            var index1 = runtimeEntityType.AddIndex(
                new[] { provider, externalUserId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Looks up AccountId on this entity and the key on the principal's Id property, then adds
        /// a required foreign key. With Cascade, deleting the principal row also deletes its links.
        /// It must run after Create for both entity types, because both lookups go by name.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// The null annotations for function, SQL query, view and view schema leave the entity
        /// mapped only to a table. The schema and table name come from the two string annotations.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The table lives in the "data" schema, not the default public schema, so any raw SQL
            // must qualify it as data."AccountExternalLink".
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "AccountExternalLink");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
