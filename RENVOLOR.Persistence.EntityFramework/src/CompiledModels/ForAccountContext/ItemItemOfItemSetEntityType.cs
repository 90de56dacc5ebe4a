/*
 * Describes to EF Core's runtime model how the ItemItemOfItemSet join entity maps to PostgreSQL.
 * Create registers its two Guid properties and makes them a composite primary key.
 * CreateForeignKey1 ties ItemId to an Item's Id and adds navigations on both ends, and
 * CreateAnnotations names the table. CreateForeignKey1 finds ItemId by name, so Create must
 * already have run on the declaring type, and the Item type must already carry its Id property and
 * key.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class ItemItemOfItemSetEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the type's internal collections and match what is added here: two
            // properties, one Item navigation, one foreign key and the composite key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 1,
                foreignKeyCount: 1,
                keyCount: 1);

            // PreferField makes EF read and write the auto-property's backing field rather than
            // going through the property. Throw on after-save means changing ItemId on an already
            // saved row raises an exception instead of updating a key column.
            var itemId = runtimeEntityType.AddProperty(
                "ItemId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet).GetProperty("ItemId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet).GetField("<ItemId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // No Npgsql value generation strategy is set, so neither key column gets an identity
            // or sequence, and the ids must be set in code before saving.
            itemId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var itemOfItemSetId = runtimeEntityType.AddProperty(
                "ItemOfItemSetId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet).GetProperty("ItemOfItemSetId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet).GetField("<ItemOfItemSetId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemOfItemSetId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is the pair (ItemId, ItemOfItemSetId), so one Item can appear in
            // many item-set entries, but each pair may appear only once.
            var key = runtimeEntityType.AddKey(
                new[] { itemId, itemOfItemSetId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Required with cascade delete: every row must point at an existing Item by its Id,
            // and deleting that Item deletes its join rows. Only ItemId is tied to a principal in
            // this method.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            // Dependent-side navigation, so a join row exposes its Item.
            var item = declaringEntityType.AddNavigation("Item",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet).GetProperty("Item", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet).GetField("<Item>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // Principal-side collection on Item over the same foreign key, letting an Item list
            // its join rows; both navigations share runtimeForeignKey, so EF treats them as the
            // two ends of one relationship.
            var joinedItemSetGroups = principalEntityType.AddNavigation("JoinedItemSetGroups",
                runtimeForeignKey,
                onDependent: false,
                typeof(System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetProperty("JoinedItemSetGroups", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetField("<JoinedItemSetGroups>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query, view and view schema leave the type mapped only to the
            // table ItemItemOfItemSet in schema data.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemItemOfItemSet");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
