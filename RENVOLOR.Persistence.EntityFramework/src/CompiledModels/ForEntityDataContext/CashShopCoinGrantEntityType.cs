/*
 * Builds the Entity Framework Core runtime metadata for the CashShopCoinGrant entity, which maps
 * to the table "CashShopCoinGrant" in the PostgreSQL schema "data". Create registers nine
 * properties, the primary key on Id, a unique index on Reference and a composite index on
 * AccountId and AppliedAt. CreateForeignKey1 finds AccountId and the principal's Id key by name,
 * so it needs Create to have run on the declaring type and a key on Id to exist on the principal.
 * CreateAnnotations only attaches the relational table mapping to a type that already exists.
 */
using System;
using System.Numerics;
using System.Reflection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using NpgsqlTypes;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Static holder for the three metadata steps; it keeps no state of its own, and all results
    /// live in the RuntimeModel passed to Create.
    /// </summary>
    [EntityFrameworkInternal]
    public class CashShopCoinGrantEntityType
    {
        /// <summary>
        /// The counts passed to AddEntityType match what is added afterwards: nine properties, one
        /// key, two unnamed indexes, and the single foreign key that CreateForeignKey1 adds. If a
        /// property, index or relationship changes, these counts change with it. Snapshot tracking
        /// means EF detects changes by comparing against stored original values, so the entity does
        /// not need change notifications.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CashShopCoinGrant",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.CashShopCoinGrant),
                baseEntityType,
                propertyBag: false,
                changeTrackingStrategy: ChangeTrackingStrategy.Snapshot,
                indexerPropertyInfo: null,
                propertyCount: 9,
                foreignKeyCount: 1,
                unnamedIndexCount: 2,
                namedIndexCount: 0,
                keyCount: 1,
                servicePropertyCount: 0);

            // Id is filled on insert by the GuidV7 generator whenever it still equals the sentinel
            // given here. PreferField makes EF read and write the backing field rather than the
            // property. With AfterSaveBehavior.Throw, changing Id on an entity that is already
            // saved fails when SaveChanges runs.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(CashShopCoinGrant).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CashShopCoinGrant).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // The Npgsql strategy None means the column is not an identity or serial column; the
            // value comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // AccountId is never generated, so the caller must set it. It is the dependent side of
            // the relationship that CreateForeignKey1 adds.
            var accountId = runtimeEntityType.AddProperty(
                "AccountId",
                typeof(Guid),
                propertyInfo: typeof(CashShopCoinGrant).GetProperty("AccountId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CashShopCoinGrant).GetField("<AccountId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            accountId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Amount is saved exactly as assigned. Nothing here limits its range, so zero or
            // negative values are not rejected at this level.
            var amount = runtimeEntityType.AddProperty(
                "Amount",
                typeof(int),
                propertyInfo: typeof(CashShopCoinGrant).GetProperty("Amount", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CashShopCoinGrant).GetField("<Amount>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            amount.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // AppliedAt is the only nullable value-type column. It is also the second column of
            // the composite index below, so queries on one account's rows can filter on it as
            // well.
            var appliedAt = runtimeEntityType.AddProperty(
                "AppliedAt",
                typeof(DateTime?),
                propertyInfo: typeof(CashShopCoinGrant).GetProperty("AppliedAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CashShopCoinGrant).GetField("<AppliedAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: null);
            appliedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CoinType is stored through the enum's value conversion. It has no sentinel argument
            // because its sentinel is set in provider form on the next lines.
            var coinType = runtimeEntityType.AddProperty(
                "CoinType",
                typeof(CashShopCoinType),
                propertyInfo: typeof(CashShopCoinGrant).GetProperty("CoinType", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CashShopCoinGrant).GetField("<CoinType>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            // The sentinel is given as the stored value 0 rather than as a CashShopCoinType
            // member, and is converted back through the property's converter.
            coinType.SetSentinelFromProviderValue(0);
            coinType.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CreatedAt is not generated by EF or the database. An entity saved without setting it
            // stores DateTime.MinValue with Unspecified kind, which is the sentinel value.
            var createdAt = runtimeEntityType.AddProperty(
                "CreatedAt",
                typeof(DateTime),
                propertyInfo: typeof(CashShopCoinGrant).GetProperty("CreatedAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CashShopCoinGrant).GetField("<CreatedAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));
            createdAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GrantedBy, Reason and Reference are nullable strings with no maximum length set
            // here.
            var grantedBy = runtimeEntityType.AddProperty(
                "GrantedBy",
                typeof(string),
                propertyInfo: typeof(CashShopCoinGrant).GetProperty("GrantedBy", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CashShopCoinGrant).GetField("<GrantedBy>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            grantedBy.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var reason = runtimeEntityType.AddProperty(
                "Reason",
                typeof(string),
                propertyInfo: typeof(CashShopCoinGrant).GetProperty("Reason", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CashShopCoinGrant).GetField("<Reason>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            reason.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Reference may be null, but it carries the unique index below.
            var reference = runtimeEntityType.AddProperty(
                "Reference",
                typeof(string),
                propertyInfo: typeof(CashShopCoinGrant).GetProperty("Reference", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CashShopCoinGrant).GetField("<Reference>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            reference.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone. It is also the key that the principal side of
            // CreateForeignKey1 must expose for its own type.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);
            runtimeEntityType.AddIndex(
                new[] { reference },
                name: null,
                unique: true);
            // Column order matters for this B-tree index. It serves lookups by AccountId, alone or
            // together with AppliedAt, but not lookups by AppliedAt alone.
            runtimeEntityType.AddIndex(
                new[] { accountId, appliedAt },
                name: null,
                unique: false);

            return runtimeEntityType;
        }

        /// <summary>
        /// Links AccountId to the principal's Id key. Required means each grant must point to an
        /// existing principal row. Non-unique allows many grants per principal. Cascade deletes a
        /// principal's grants when the principal is deleted. The null-forgiving lookups assume that
        /// Create has already added AccountId and that the principal defines a key on Id.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true,
                requiredDependent: false,
                unique: false,
                ownership: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Null function, SQL query and view annotations keep the entity mapped only to the table.
        /// Schema "data" and table "CashShopCoinGrant" form the qualified name used in SQL.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CashShopCoinGrant");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
