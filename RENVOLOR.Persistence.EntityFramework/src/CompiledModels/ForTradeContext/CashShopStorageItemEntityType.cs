/*
 * Builds the runtime Entity Framework Core metadata for the CashShopStorageItem entity: eight
 * columns, a primary key, an index on the account column, a foreign key to an account-owning
 * principal, and its table mapping. Create must run first: it registers the entity type on the
 * RuntimeModel and returns it. CreateForeignKey1 looks up the AccountId property that Create
 * added, and CreateAnnotations decorates the type that Create returned. Each property maps to the
 * auto-property backing field of the entity class and is read and written through that field
 * rather than its setter.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Persistence.EntityFramework.Model;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public class CashShopStorageItemEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The capacity hints must match what is added later: eight AddProperty calls, one key
            // and one unnamed index in this method, and the single foreign key added by
            // CreateForeignKey1.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CashShopStorageItem",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopStorageItem),
                baseEntityType,
                propertyCount: 8,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is generated on add. When an entity is tracked with Id equal to the sentinel, the
            // empty Guid, the factory's Create supplies a value. Any other Id is kept as given.
            // Because afterSaveBehavior is Throw, changing Id once the entity has been saved
            // raises an exception instead of issuing an update.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With strategy None, PostgreSQL adds no identity or serial behaviour to the column.
            // The Id value therefore comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // AccountId is a non-nullable Guid and is not generated. It is the dependent column of
            // the foreign key built in CreateForeignKey1, so the application must set it before
            // saving.
            var accountId = runtimeEntityType.AddProperty(
                "AccountId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("AccountId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<AccountId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            accountId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The sentinel is DateTime's default value, January 1 of year 1 with Unspecified kind.
            // No value generation is configured here, so this property is never filled in
            // automatically.
            var addedAt = runtimeEntityType.AddProperty(
                "AddedAt",
                typeof(DateTime),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("AddedAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<AddedAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));
            addedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GiftMessage and GiftSenderName are the only properties marked nullable. A non-gift
            // row can therefore store null in both.
            var giftMessage = runtimeEntityType.AddProperty(
                "GiftMessage",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("GiftMessage", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<GiftMessage>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            giftMessage.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var giftSenderName = runtimeEntityType.AddProperty(
                "GiftSenderName",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("GiftSenderName", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<GiftSenderName>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            giftSenderName.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // IsGift is a plain bool whose sentinel is false, its default value.
            var isGift = runtimeEntityType.AddProperty(
                "IsGift",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("IsGift", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<IsGift>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false);
            isGift.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // PriceSequence and the following ProductSequence are int columns with sentinel 0.
            // Neither is generated, so whatever value the entity carries is written as is.
            var priceSequence = runtimeEntityType.AddProperty(
                "PriceSequence",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("PriceSequence", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<PriceSequence>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            priceSequence.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var productSequence = runtimeEntityType.AddProperty(
                "ProductSequence",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("ProductSequence", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<ProductSequence>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            productSequence.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is the single Id column. SetPrimaryKey must follow AddKey, because
            // it promotes a key that already exists on the type.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The index is non-unique, so one account can own many storage items, and a null name
            // leaves it unnamed. It serves lookups by AccountId and is the one index counted in
            // the unnamedIndexCount hint.
            var index = runtimeEntityType.AddIndex(
                new[] { accountId },
                name: null,
                unique: false);

            return runtimeEntityType;
        }

        /// <summary>
        /// Both entity types must already exist before this is called. The declaring type needs its
        /// AccountId property, and the principal needs a key on its Id property. The ! operators
        /// only silence nullability warnings, so a missing property or key is not caught here.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // The relationship is required and deletes cascade. Deleting the principal row
            // therefore also deletes every storage item whose AccountId points at it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Null values for function, SQL query and view record that the entity maps to a plain
        /// table and to nothing else.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Rows live in the "data" schema, in a table named after the entity.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CashShopStorageItem");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
