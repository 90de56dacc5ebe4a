/*
 * Describes three join entities to Entity Framework Core's runtime model for the PostgreSQL
 * provider, each holding two non-nullable Guid columns that together form its composite primary
 * key. For each entity, Create registers the type, its two properties and its key on the given
 * RuntimeModel and returns the new RuntimeEntityType. CreateAnnotations then takes that returned
 * object and maps it to a table in the "config" schema. Because annotations are attached to the
 * object Create produced, Create has to run first for each entity.
 */
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using System;
using System.Numerics;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    /// <summary>
    /// Links an item definition to an item option definition. A pair of ids can be stored only
    /// once, because the two ids together form the primary key.
    /// </summary>
    [EntityFrameworkInternal]
    public class ItemDefinitionItemOptionDefinitionEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The declared propertyCount of 2 and keyCount of 1 match the AddProperty and AddKey
            // calls below, so adding a property or key here means raising these counts too.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemDefinitionItemOptionDefinition",
                typeof(ItemDefinitionItemOptionDefinition),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyCount: 2,
                keyCount: 1);

            // Binds through the public property and its auto-property backing field. PreferField
            // makes EF read and write that field directly instead of calling the property
            // accessors. With PropertySaveBehavior.Throw, changing this key value on an entity
            // that has already been saved raises an exception rather than being written.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(ItemDefinitionItemOptionDefinition).GetProperty("ItemDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionItemOptionDefinition).GetField("<ItemDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With strategy None, Npgsql neither generates this Guid nor creates an identity
            // column for it, so the application must set both ids before inserting.
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // Configured the same way as ItemDefinitionId: non-nullable, field access preferred,
            // and it cannot be changed after saving.
            var itemOptionDefinitionId = runtimeEntityType.AddProperty(
                "ItemOptionDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(ItemDefinitionItemOptionDefinition).GetProperty("ItemOptionDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionItemOptionDefinition).GetField("<ItemOptionDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemOptionDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key's column order follows this array, with ItemDefinitionId first and
            // ItemOptionDefinitionId second. Reordering the array changes the key definition.
            var key = runtimeEntityType.AddKey(
                new[] { itemDefinitionId, itemOptionDefinitionId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        /// <summary>
        /// Expects the RuntimeEntityType that Create returned for this entity.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // A null function name, SQL query and view name leave the entity mapped only to the
            // table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The schema and the table name below combine to place rows in
            // config.ItemDefinitionItemOptionDefinition.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemDefinitionItemOptionDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }

    /// <summary>
    /// Links an item definition to an item set group, with the same composite-key rule: each pair
    /// of ids can be stored only once.
    /// </summary>
    [EntityFrameworkInternal]
    public class ItemDefinitionItemSetGroupEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // Two properties and one key, matching the calls below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemDefinitionItemSetGroup",
                typeof(ItemDefinitionItemSetGroup),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyCount: 2,
                keyCount: 1);

            // Uses the same field-first access and throw-on-change rule as the other key columns
            // in this file.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(ItemDefinitionItemSetGroup).GetProperty("ItemDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionItemSetGroup).GetField("<ItemDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // No database-side value generation, so the caller supplies this id.
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The second half of the composite key. It is bound through its backing field just
            // like ItemDefinitionId.
            var itemSetGroupId = runtimeEntityType.AddProperty(
                "ItemSetGroupId",
                typeof(Guid),
                propertyInfo: typeof(ItemDefinitionItemSetGroup).GetProperty("ItemSetGroupId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionItemSetGroup).GetField("<ItemSetGroupId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // No value generation is configured, so the caller must set this id as well.
            itemSetGroupId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Key order is ItemDefinitionId then ItemSetGroupId.
            var key = runtimeEntityType.AddKey(
                new[] { itemDefinitionId, itemSetGroupId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        /// <summary>
        /// Operates on the entity type returned by this class's Create.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Lives in the same "config" schema as the other two join tables.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // Resolves to config.ItemDefinitionItemSetGroup.
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemDefinitionItemSetGroup");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }

    /// <summary>
    /// Links an item drop item group to an item definition. Unlike the other two entities, the
    /// group id comes first here.
    /// </summary>
    [EntityFrameworkInternal]
    public class ItemDropItemGroupItemDefinitionEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts of two properties and one key again mirror the AddProperty and AddKey
            // calls that follow.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition",
                typeof(ItemDropItemGroupItemDefinition),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyCount: 2,
                keyCount: 1);

            // The leading key column. It is bound through its backing field and cannot be changed
            // after saving.
            var itemDropItemGroupId = runtimeEntityType.AddProperty(
                "ItemDropItemGroupId",
                typeof(Guid),
                propertyInfo: typeof(ItemDropItemGroupItemDefinition).GetProperty("ItemDropItemGroupId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDropItemGroupItemDefinition).GetField("<ItemDropItemGroupId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // No database-side generation, so the caller provides this id.
            itemDropItemGroupId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The same ItemDefinitionId column shape as in the other two entities, but here it is
            // the second key column.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(ItemDropItemGroupItemDefinition).GetProperty("ItemDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDropItemGroupItemDefinition).GetField("<ItemDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // No database-side generation, so this id must also be supplied before insert.
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Key order is ItemDropItemGroupId then ItemDefinitionId, the reverse of
            // ItemDefinitionItemOptionDefinition, where ItemDefinitionId leads.
            var key = runtimeEntityType.AddKey(
                new[] { itemDropItemGroupId, itemDefinitionId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        /// <summary>
        /// Attaches the table mapping to the entity type returned by Create above.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function name, query and view settings mean the entity is read from and
            // written to the table only.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // Together with the schema above, this places rows in
            // config.ItemDropItemGroupItemDefinition.
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemDropItemGroupItemDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
#pragma warning restore 219, 612, 618
