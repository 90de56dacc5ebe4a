/*
 * Builds the Entity Framework Core runtime metadata for the AccountExternalLink entity on
 * PostgreSQL through Npgsql. It registers its ten properties, a primary key on Id and three
 * indexes, adds a required cascading foreign key from AccountId, and maps the type to table
 * AccountExternalLink in schema "data". Create must run before CreateForeignKey1, because that
 * method looks up the AccountId property by name on the entity type Create returns. The class
 * keeps no state of its own, and every method writes only into the model objects passed to it.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public class AccountExternalLinkEntityType
    {
        /// <summary>
        /// The properties that later take part in the key or an index are kept in locals. The rest
        /// chain their annotation straight onto AddProperty, since nothing else refers to them.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the entity type's storage. They match the ten AddProperty calls, the
            // three unnamed AddIndex calls, the one key and the one foreign key added later by
            // CreateForeignKey1, so change them together with those calls.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.AccountExternalLink",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.AccountExternalLink),
                baseEntityType,
                propertyCount: 10,
                foreignKeyCount: 1,
                unnamedIndexCount: 3,
                keyCount: 1);

            // Id is filled on add: while it still equals the sentinel, EF treats it as unset and
            // takes a value from the generator built by GuidV7ValueGeneratorFactory. With
            // afterSaveBehavior Throw, SaveChanges throws if Id is changed once the row is saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None means no identity or serial column behaviour on the database side, so
            // the key value comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // AccountId is never generated and stays writable before and after save. It is the
            // foreign key column used by CreateForeignKey1 and one half of the unique index with
            // Provider.
            var accountId = runtimeEntityType.AddProperty(
                "AccountId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("AccountId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<AccountId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            accountId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            runtimeEntityType.AddProperty(
                "CharacterName",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("CharacterName", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<CharacterName>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                sentinel: null).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Stored as a nullable DateTime, so a row may have no expiry at all.
            runtimeEntityType.AddProperty(
                "CodeExpiresAt",
                typeof(Nullable<DateTime>),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("CodeExpiresAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<CodeExpiresAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                sentinel: null).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CodeHash is kept in a local because it is the single column of the non-unique index
            // below. Being nullable, many rows may hold null here.
            var codeHash = runtimeEntityType.AddProperty(
                "CodeHash",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("CodeHash", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<CodeHash>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                sentinel: null);
            codeHash.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ExternalUserId is nullable and sits in the unique index with Provider. PostgreSQL
            // treats NULLs as distinct in unique indexes by default, so several rows with the same
            // Provider and a null ExternalUserId do not conflict.
            var externalUserId = runtimeEntityType.AddProperty(
                "ExternalUserId",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("ExternalUserId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<ExternalUserId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                sentinel: null);
            externalUserId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            runtimeEntityType.AddProperty(
                "ExternalUserName",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("ExternalUserName", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<ExternalUserName>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                sentinel: null).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            runtimeEntityType.AddProperty(
                "LinkedAt",
                typeof(Nullable<DateTime>),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("LinkedAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<LinkedAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                sentinel: null).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // No nullable argument is given, so this enum column is required.
            var notifications = runtimeEntityType.AddProperty(
                "Notifications",
                typeof(RENVOLOR.DataModel.Entities.AccountNotificationTypes),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("Notifications", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<Notifications>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            // The sentinel is set from the stored provider value 0, converted back through the
            // property's value converter. That is the value EF reads as "not set" for this
            // property.
            notifications.SetSentinelFromProviderValue(0);
            notifications.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Provider has no nullable argument, so it is required. It appears in both unique
            // indexes.
            var provider = runtimeEntityType.AddProperty(
                "Provider",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("Provider", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<Provider>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: null);
            provider.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is the single Id column, and CreateForeignKey1 on other types can
            // point at it.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // This index is non-unique, so several links may share one CodeHash value.
            runtimeEntityType.AddIndex(
                new[] { codeHash },
                name: null,
                unique: false);

            // This unique index allows one link per account per provider. For example, a second
            // row for the same AccountId and the same Provider value violates it at insert time.
            runtimeEntityType.AddIndex(
                new[] { accountId, provider },
                name: null,
                unique: true);

            // This unique index means a given ExternalUserId under one Provider can belong to at
            // most one link row, and so to at most one account.
            runtimeEntityType.AddIndex(
                new[] { provider, externalUserId },
                name: null,
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// FindProperty("AccountId") relies on Create having added that property, and FindKey
        /// relies on the principal type already having a key on its Id property. Required true with
        /// Cascade means every link must point at an existing principal row, and deleting that row
        /// deletes its links.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Only the table name and schema carry values. The function, SQL query and view
        /// annotations are set to null, so the type maps to the table data.AccountExternalLink
        /// alone.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "AccountExternalLink");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
