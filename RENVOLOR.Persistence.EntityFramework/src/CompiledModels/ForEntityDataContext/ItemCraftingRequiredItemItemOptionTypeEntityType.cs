/*
 * Adds to an Entity Framework Core RuntimeModel the join row that ties an ItemCraftingRequiredItem
 * to an ItemOptionType, kept in table ItemCraftingRequiredItemItemOptionType of the PostgreSQL
 * schema config. The two foreign-key methods find the Guid properties by name, so Create has to
 * run on the declaring type first. Each of them also needs its principal type registered with a
 * key on Id, and hands back the foreign key it creates.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.Internal;

#pragma warning disable 219, 612

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class ItemCraftingRequiredItemItemOptionTypeEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // These counts cover everything this type gets here and from CreateForeignKey1 and
            // CreateForeignKey2: two properties, two navigations, two foreign keys, one unnamed
            // index and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Mapped to the public property and to its auto-property backing field; with
            // DeclaredOnly the property has to be declared on this class, not inherited. Throw
            // turns any change to the value of a saved row into an error, as the value is part of
            // the primary key.
            var itemCraftingRequiredItemId = runtimeEntityType.AddProperty(
                "ItemCraftingRequiredItemId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType).GetProperty("ItemCraftingRequiredItemId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType).GetField("<ItemCraftingRequiredItemId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // No value generation on this column; the id is set by the caller or taken from the
            // related item's Id through the foreign key in CreateForeignKey1.
            itemCraftingRequiredItemId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var itemOptionTypeId = runtimeEntityType.AddProperty(
                "ItemOptionTypeId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType).GetProperty("ItemOptionTypeId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType).GetField("<ItemOptionTypeId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Likewise for the option type id, which follows the ItemOptionType's Id via
            // CreateForeignKey2.
            itemOptionTypeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Composite key over both ids: a required item can be paired with a given option type
            // at most once.
            var key = runtimeEntityType.AddKey(
                new[] { itemCraftingRequiredItemId, itemOptionTypeId });
            runtimeEntityType.SetPrimaryKey(key);

            // Because the primary key starts with ItemCraftingRequiredItemId, searches on
            // ItemOptionTypeId alone need this separate index.
            var index = runtimeEntityType.AddIndex(
                new[] { itemOptionTypeId });

            return runtimeEntityType;
        }

        /// <summary>
        /// principalEntityType has to be the ItemCraftingRequiredItem type, since its
        /// JoinedRequiredItemOptions property is bound below, and must have its key on Id. Cascade
        /// delete means removing a required item also removes its option-type rows; required: true
        /// makes the link mandatory for each join row.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemCraftingRequiredItemId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            var itemCraftingRequiredItem = declaringEntityType.AddNavigation("ItemCraftingRequiredItem",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItem),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType).GetProperty("ItemCraftingRequiredItem", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType).GetField("<ItemCraftingRequiredItem>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // Inverse collection on the principal, holding the join rows whose
            // ItemCraftingRequiredItemId equals that item's Id.
            var joinedRequiredItemOptions = principalEntityType.AddNavigation("JoinedRequiredItemOptions",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItem).GetProperty("JoinedRequiredItemOptions", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItem).GetField("<JoinedRequiredItemOptions>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links ItemOptionTypeId to the ItemOptionType's Id key with cascade delete, so deleting
        /// an option type drops its join rows. Only the join row gets a navigation here;
        /// ItemOptionType receives no collection, so the link is followed from the join row side
        /// only.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemOptionTypeId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            var itemOptionType = declaringEntityType.AddNavigation("ItemOptionType",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType).GetProperty("ItemOptionType", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType).GetField("<ItemOptionType>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// A table mapping, not a view, function or SQL query, so those entries stay null.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemCraftingRequiredItemItemOptionType");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
