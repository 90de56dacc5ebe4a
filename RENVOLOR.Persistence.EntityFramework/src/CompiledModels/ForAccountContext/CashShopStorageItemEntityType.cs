/*
 * Builds the Entity Framework Core runtime metadata that maps the cash shop storage item entity to
 * the PostgreSQL table "CashShopStorageItem" in schema "data". Create must run first, because it
 * registers the entity type with its eight properties, its primary key and its account index.
 * CreateForeignKey1 then finds the AccountId property by name and links it to the principal
 * entity's Id key, so both entity types must already exist. CreateAnnotations adds the table
 * mapping. The methods share no state except the RuntimeModel and RuntimeEntityType objects passed
 * between them.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class CashShopStorageItemEntityType
    {
        /// <summary>
        /// The counts passed to AddEntityType describe everything this class adds: eight
        /// properties, one foreign key (added later by CreateForeignKey1), one unnamed index and
        /// one key. Keep them in step when a member is added or removed.
        /// </summary>
        public static Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CashShopStorageItem",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopStorageItem),
                baseEntityType,
                propertyCount: 8,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Each property is read and written through its auto-property backing field
            // (PreferField). The field is found with DeclaredOnly on
            // DataModel.Entities.CashShopStorageItem, so that member must be declared on that
            // exact class. Id is filled on insert by the GuidV7 generator whenever it still equals
            // the empty-Guid sentinel. Because of PropertySaveBehavior.Throw, changing Id after
            // the entity has been saved raises an error.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new global::RENVOLOR.Persistence.EntityFramework.GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // The strategy is None, so the Guid comes from the client-side generator above and not
            // from a PostgreSQL identity or serial column.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // AccountId is never generated, so the caller must set it before saving. An entity
            // left at the empty-Guid sentinel counts as having no value. It is the foreign key
            // column wired up in CreateForeignKey1.
            var accountId = runtimeEntityType.AddProperty(
                "AccountId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("AccountId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<AccountId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            accountId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // AddedAt is also never generated, and no default is configured here, so the timestamp
            // has to be assigned in code. A value equal to DateTime.MinValue with Unspecified kind
            // matches the sentinel and reads as unset.
            var addedAt = runtimeEntityType.AddProperty(
                "AddedAt",
                typeof(global::System.DateTime),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("AddedAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<AddedAt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new global::System.DateTime(1, 1, 1, 0, 0, 0, 0, global::System.DateTimeKind.Unspecified));
            addedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // GiftMessage is the first of the two string columns marked nullable, so a non-gift
            // item can store null for it.
            var giftMessage = runtimeEntityType.AddProperty(
                "GiftMessage",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("GiftMessage", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<GiftMessage>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            giftMessage.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // GiftSenderName has the same nullable mapping as GiftMessage.
            var giftSenderName = runtimeEntityType.AddProperty(
                "GiftSenderName",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("GiftSenderName", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<GiftSenderName>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            giftSenderName.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // IsGift is a non-nullable bool whose sentinel is false. A newly created item that is
            // not a gift therefore holds the same value as an unset one.
            var isGift = runtimeEntityType.AddProperty(
                "IsGift",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("IsGift", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<IsGift>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: false);
            isGift.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // PriceSequence is a plain int column with no value generation. Its sentinel is 0, so
            // 0 cannot be told apart from "not set" when EF decides whether to send a value.
            var priceSequence = runtimeEntityType.AddProperty(
                "PriceSequence",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("PriceSequence", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<PriceSequence>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: 0);
            priceSequence.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // ProductSequence is mapped like PriceSequence: an int with sentinel 0 and no
            // generated value.
            var productSequence = runtimeEntityType.AddProperty(
                "ProductSequence",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetProperty("ProductSequence", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopStorageItem).GetField("<ProductSequence>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: 0);
            productSequence.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone. CreateForeignKey1 on other types can find it through
            // FindKey only because it covers exactly that one property.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The index on AccountId is not unique, so one account can own many storage rows. It
            // supports looking up items by account and backs the foreign key added later.
            var index = runtimeEntityType.AddIndex(
                new[] { accountId });

            return runtimeEntityType;
        }

        /// <summary>
        /// AddForeignKey uses FindProperty("AccountId") and a key on the principal's Id property.
        /// If either name lookup fails, FindKey or FindProperty returns null, so the principal must
        /// already have a key on exactly Id. With Cascade, deleting the principal row deletes all
        /// of its storage items. unique: false allows many items per principal, and required: true
        /// means every item must reference an existing principal.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: false,
                required: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the relational mapping. Schema "data" and table "CashShopStorageItem" give the full
        /// table name data."CashShopStorageItem". The function, SQL query and view annotations are
        /// set to null, so queries go straight to the table.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CashShopStorageItem");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
