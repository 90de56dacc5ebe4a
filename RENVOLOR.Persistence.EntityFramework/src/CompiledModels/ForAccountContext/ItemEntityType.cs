/*
 * Builds the Entity Framework Core runtime metadata for the persistence Item entity: its fifteen
 * mapped properties, primary key, two indexes, a foreign key to ItemStorage, and its table
 * mapping. Create registers the entity type on a shared RuntimeModel and must run first, because
 * CreateForeignKey1 looks up the ItemStorageId property by name on the entity Create returns, and
 * also needs the Id key on the principal ItemStorage type. CreateForeignKey1 then attaches the
 * RawItems collection navigation to ItemStorage. CreateAnnotations maps the entity to the Item
 * table in the data schema. Property metadata is read by reflection from either the persistence
 * Item or the data-model Item, and field access is preferred over the property accessors.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable enable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    /// <summary>
    /// Marks the type as Entity Framework internal API rather than a public contract.
    /// </summary>
    [EntityFrameworkInternal]
    public class ItemEntityType
    {
        /// <summary>
        /// Registers Item on the given model and returns it with its properties, key and indexes in
        /// place, but with no foreign key or relational annotations; the other two methods add
        /// those. baseEntityType is passed through unchanged, so the default null leaves Item as a
        /// root type with no base entity.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // The counts size the entity's member collections in advance. propertyCount matches
            // the fifteen AddProperty calls below, keyCount matches the single AddKey, and
            // unnamedIndexCount matches the two AddIndex calls.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.Item",
                typeof(Item),
                baseEntityType,
                propertyCount: 15,
                navigationCount: 2,
                foreignKeyCount: 1,
                unnamedIndexCount: 2,
                keyCount: 1);

            // PreferField makes EF read and write the auto-property backing field directly instead
            // of calling the property accessors. On insert, if Id still equals the sentinel, the
            // generator from GuidV7ValueGeneratorFactory.Create supplies a value; an Id set by the
            // caller is saved as given. After the row is saved, changing Id throws, so the key
            // stays fixed for the life of the entity.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(Item).GetProperty("Id", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(Item).GetField("<Id>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // None tells Npgsql not to apply a database-side identity or serial strategy to this
            // column, so the key comes only from the client-side generator configured above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Nullable, so an item with no definition id is stored as NULL; like Id, it is read
            // from the persistence Item class.
            runtimeEntityType.AddProperty(
                "DefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(Item).GetProperty("DefinitionId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(Item).GetField("<DefinitionId>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // This property is looked up on RENVOLOR.DataModel.Entities.Item, while Id and the
            // foreign-key ids are looked up on the persistence Item. DeclaredOnly finds a member
            // only on the class that declares it. If a property moves between the two classes, the
            // lookup returns null, and the null-forgiving operator hides this until the model is
            // used.
            runtimeEntityType.AddProperty(
                "Durability",
                typeof(double),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetProperty("Durability", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetField("<Durability>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0.0).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // For each non-nullable value property the sentinel equals the type's CLR default,
            // here false, and marks the value EF treats as not set.
            runtimeEntityType.AddProperty(
                "HasSkill",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetProperty("HasSkill", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetField("<HasSkill>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Typed as byte, so a slot number can only range from 0 to 255 on the CLR side.
            runtimeEntityType.AddProperty(
                "ItemSlot",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetProperty("ItemSlot", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetField("<ItemSlot>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: (byte)0).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Kept in a local because it is the column of the first index; CreateForeignKey1 finds
            // it again by name and uses it as the foreign key. Being nullable, it lets an item
            // exist without belonging to any storage.
            var itemStorageId = runtimeEntityType.AddProperty(
                "ItemStorageId",
                typeof(Guid?),
                propertyInfo: typeof(Item).GetProperty("ItemStorageId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(Item).GetField("<ItemStorageId>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            itemStorageId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            runtimeEntityType.AddProperty(
                "Level",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetProperty("Level", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetField("<Level>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: (byte)0).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            runtimeEntityType.AddProperty(
                "PentagramElement",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetProperty("PentagramElement", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetField("<PentagramElement>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: (byte)0).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Nullable string with no length given here, so the column accepts NULL.
            runtimeEntityType.AddProperty(
                "PentagramErrtels",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetProperty("PentagramErrtels", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetField("<PentagramErrtels>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            runtimeEntityType.AddProperty(
                "PetExperience",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetProperty("PetExperience", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetField("<PetExperience>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Kept in a local for the second index. It is a nullable Guid with no value generator,
            // so it stays NULL unless code assigns it.
            var serial = runtimeEntityType.AddProperty(
                "Serial",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetProperty("Serial", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetField("<Serial>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            serial.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            runtimeEntityType.AddProperty(
                "SocketCount",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetProperty("SocketCount", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetField("<SocketCount>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // StorePrice, its coin type and its item definition id are each nullable, so any one
            // of them can be absent independently of the others.
            runtimeEntityType.AddProperty(
                "StorePrice",
                typeof(int?),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetProperty("StorePrice", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetField("<StorePrice>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            runtimeEntityType.AddProperty(
                "StorePriceCoinType",
                typeof(CashShopCoinType?),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetProperty("StorePriceCoinType", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Item).GetField("<StorePriceCoinType>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Unlike the two price properties before it, this one is read from the persistence
            // Item, the same class that holds Id, DefinitionId and ItemStorageId.
            runtimeEntityType.AddProperty(
                "StorePriceItemDefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(Item).GetProperty("StorePriceItemDefinitionId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(Item).GetField("<StorePriceItemDefinitionId>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Single-column key on Id, made primary so EF identifies and tracks Item instances by
            // Id.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Non-unique index on ItemStorageId, which backs lookups of all items in one storage
            // through the foreign key.
            var index = runtimeEntityType.AddIndex(
                new[] { itemStorageId });

            // Non-unique index on Serial, so several items may share a serial value or have none.
            var index0 = runtimeEntityType.AddIndex(
                new[] { serial });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links Item.ItemStorageId to the Id key of the principal entity and gives that principal
        /// the RawItems collection. Both lookups expect their targets to exist: Create must already
        /// have run for Item, and the principal must already carry a key on Id.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // With ClientSetNull, deleting a tracked ItemStorage makes EF set ItemStorageId to
            // null on the items it has loaded. Rows that were not loaded still reference the
            // storage, and the database constraint takes no action on delete, so the database
            // rejects the delete.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemStorageId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            // The navigation is declared on the principal (onDependent false), so ItemStorage gets
            // a RawItems collection of Item while Item gets no reference back to it here. The
            // collection is not loaded together with its owner, but it may be loaded lazily once
            // lazy loading is configured.
            var rawItems = principalEntityType.AddNavigation("RawItems",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<Item>),
                propertyInfo: typeof(ItemStorage).GetProperty("RawItems", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(ItemStorage).GetField("<RawItems>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);
            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps Item to the Item table in the data schema. The null annotations record that it has
        /// no function, SQL query or view mapping, so queries and saves go only through that table.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "Item");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
