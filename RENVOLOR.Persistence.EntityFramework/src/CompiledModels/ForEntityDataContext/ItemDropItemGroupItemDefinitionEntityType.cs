/*
 * Describes to Entity Framework Core, at runtime, the link entity that joins an item drop item
 * group to item definitions: one row per pair of Guid ids, with an index on ItemDefinitionId and
 * two required foreign keys. Create registers the entity type with its two properties, composite
 * primary key and index. The two CreateForeignKey methods then attach each foreign key and its
 * navigations, and CreateAnnotations maps the type to a PostgreSQL schema and table. Create must
 * run before the foreign-key methods, because they look up ItemDefinitionId and
 * ItemDropItemGroupId by name on the type it built.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Migrations;
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class ItemDropItemGroupItemDefinitionEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts passed here match what this class adds to the type: two properties, two
            // navigations declared on this side, two foreign keys, one unnamed index and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Both properties map to the auto-property backing fields, so EF reads and writes the
            // field directly. PropertySaveBehavior.Throw makes any change to the value after the
            // row is saved raise an error, which keeps the key columns fixed.
            var ItemDropItemGroupId = runtimeEntityType.AddProperty(
                "ItemDropItemGroupId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition).GetProperty("ItemDropItemGroupId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition).GetField("<ItemDropItemGroupId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With no Npgsql value generation strategy, the database does not produce these ids,
            // so the application must set both before insert.
            ItemDropItemGroupId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var ItemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition).GetProperty("ItemDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition).GetField("<ItemDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            ItemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The composite key makes the (group, definition) pair unique, so the same item
            // definition can be linked to one group at most once; a duplicate pair is rejected as
            // a key conflict.
            var key = runtimeEntityType.AddKey(
                new[] { ItemDropItemGroupId, ItemDefinitionId });
            runtimeEntityType.SetPrimaryKey(key);

            // The primary key leads with ItemDropItemGroupId, so lookups by group can use it; this
            // separate index covers lookups and cascade deletes that start from ItemDefinitionId
            // alone.
            var index = runtimeEntityType.AddIndex(
                new[] { ItemDefinitionId });

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // ItemDefinitionId references the principal's key on Id. Because the relationship is
            // required and cascades, deleting an item definition also deletes every link row that
            // points to it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            // Only the dependent side gets a navigation here; no collection is registered on the
            // item definition for this relationship.
            var itemDefinition = declaringEntityType.AddNavigation("ItemDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition).GetProperty("ItemDefinition", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition).GetField("<ItemDefinition>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Same pattern as CreateForeignKey1, but keyed on ItemDropItemGroupId: deleting a
            // group cascades to all of its link rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemDropItemGroupId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            var itemDropItemGroup = declaringEntityType.AddNavigation("ItemDropItemGroup",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition).GetProperty("ItemDropItemGroup", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition).GetField("<ItemDropItemGroup>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // The inverse collection on the group shares this one foreign key with the
            // ItemDropItemGroup navigation, so both navigations describe the same relationship
            // from opposite ends.
            var joinedPossibleItems = principalEntityType.AddNavigation("JoinedPossibleItems",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup).GetProperty("JoinedPossibleItems", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup).GetField("<JoinedPossibleItems>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view annotations leave the type mapped only to the
            // table set below, not to a function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The table lives in the config schema, so SQL and migrations address it as
            // config.ItemDropItemGroupItemDefinition.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemDropItemGroupItemDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
