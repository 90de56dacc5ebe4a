/*
 * Describes the ItemItemOfItemSet join row to Entity Framework Core at runtime. Create registers
 * its two Guid columns and makes them together the primary key. CreateForeignKey1 links ItemId to
 * the principal entity's Id key and wires a navigation on each end. CreateAnnotations maps the
 * type to a table in the "data" schema. Create must run for both this type and the principal
 * before CreateForeignKey1, because that method looks up the ItemId property here and a key on Id
 * there by name.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    /// <summary>
    /// Static-only holder: it keeps no state and only fills in the RuntimeModel and
    /// RuntimeEntityType objects it is handed.
    /// </summary>
    [EntityFrameworkInternal]
    public class ItemItemOfItemSetEntityType
    {
        /// <summary>
        /// The counts passed to AddEntityType match the members added here and in
        /// CreateForeignKey1, so adding a property, navigation, key or foreign key means changing
        /// the matching count too.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 1,
                foreignKeyCount: 1,
                keyCount: 1);

            // ItemId is bound to its public property and the auto-property backing field;
            // PropertySaveBehavior.Throw makes EF throw if the value changes after the row is
            // saved, as a key column cannot be edited in place.
            var itemId = runtimeEntityType.AddProperty(
                "ItemId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet).GetProperty("ItemId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet).GetField("<ItemId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps PostgreSQL from giving the column an identity or serial default,
            // so the caller must supply both Guid values.
            itemId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var itemOfItemSetId = runtimeEntityType.AddProperty(
                "ItemOfItemSetId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet).GetProperty("ItemOfItemSetId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet).GetField("<ItemOfItemSetId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemOfItemSetId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key is composite, allowing one row per (ItemId, ItemOfItemSetId) pair; saving
            // the same pair twice fails on the key.
            var key = runtimeEntityType.AddKey(
                new[] { itemId, itemOfItemSetId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Required cascade relationship: ItemId must refer to an existing principal, and
            // deleting that principal deletes its join rows. FindKey returns the key on "Id",
            // which the principal's Create must already have set up.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            // Dependent-side navigation: ItemItemOfItemSet.Item reaches the referenced Item
            // through ItemId.
            declaringEntityType.AddNavigation("Item",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet).GetProperty("Item", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet).GetField("<Item>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // Principal-side collection: Item.JoinedItemSetGroups holds every join row whose
            // ItemId equals that Item's Id.
            principalEntityType.AddNavigation("JoinedItemSetGroups",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetProperty("JoinedItemSetGroups", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetField("<JoinedItemSetGroups>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query and view entries leave only the table mapping,
            // data.ItemItemOfItemSet, in force.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemItemOfItemSet");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
