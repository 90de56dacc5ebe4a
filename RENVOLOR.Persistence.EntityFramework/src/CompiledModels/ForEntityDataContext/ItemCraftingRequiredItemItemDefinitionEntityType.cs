/*
 * Registers with an Entity Framework Core RuntimeModel the join row linking an
 * ItemCraftingRequiredItem to an ItemDefinition, stored in table
 * ItemCraftingRequiredItemItemDefinition of the PostgreSQL schema config. Create must run before
 * the foreign-key methods, because they look up by name the two Guid properties it adds. Each
 * foreign-key method also needs its principal type already registered with a key on Id, and
 * returns the foreign key it adds.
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
    public class ItemCraftingRequiredItemItemDefinitionEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // The counts match what this type receives here and in the two foreign-key methods:
            // two properties, two navigations, two foreign keys, one unnamed index and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Bound to the public property and to its auto-property backing field; DeclaredOnly
            // means the property must be declared by this class itself, not inherited. Throw makes
            // changing the value after the row is saved an error, since the value is part of the
            // primary key.
            var itemCraftingRequiredItemId = runtimeEntityType.AddProperty(
                "ItemCraftingRequiredItemId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition).GetProperty("ItemCraftingRequiredItemId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition).GetField("<ItemCraftingRequiredItemId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Nothing is generated for this column; its value comes from the caller or from the
            // related item's Id through the foreign key of CreateForeignKey1.
            itemCraftingRequiredItemId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition).GetProperty("ItemDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition).GetField("<ItemDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // The same holds for the second key column, whose value follows the ItemDefinition's
            // Id via CreateForeignKey2.
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Composite key on both ids, so each pair of required item and item definition can
            // exist at most once.
            var key = runtimeEntityType.AddKey(
                new[] { itemCraftingRequiredItemId, itemDefinitionId });
            runtimeEntityType.SetPrimaryKey(key);

            // The primary key leads with ItemCraftingRequiredItemId, so it cannot serve searches
            // on ItemDefinitionId alone; this index covers that column.
            var index = runtimeEntityType.AddIndex(
                new[] { itemDefinitionId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Expects principalEntityType to be the ItemCraftingRequiredItem type, whose
        /// JoinedPossibleItems property is bound below, with its key on Id. Cascade delete means
        /// deleting a required item removes its join rows, and required: true makes the
        /// relationship mandatory for each join row.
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
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition).GetProperty("ItemCraftingRequiredItem", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition).GetField("<ItemCraftingRequiredItem>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // The inverse collection on the principal, filled with the join rows whose
            // ItemCraftingRequiredItemId matches that item's Id.
            var joinedPossibleItems = principalEntityType.AddNavigation("JoinedPossibleItems",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItem).GetProperty("JoinedPossibleItems", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItem).GetField("<JoinedPossibleItems>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same pattern for ItemDefinitionId against the ItemDefinition type's Id key, with cascade
        /// delete, but only the join row's reference navigation is added: no collection is
        /// registered on ItemDefinition, so this link is followed from the join row only.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            var itemDefinition = declaringEntityType.AddNavigation("ItemDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition).GetProperty("ItemDefinition", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition).GetField("<ItemDefinition>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the type to a table rather than a view, function or SQL query, which is why those
        /// entries are null.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemCraftingRequiredItemItemDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
