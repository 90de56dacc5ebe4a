/*
 * Describes three link entities for the Entity Framework Core runtime model, each pairing two Guid
 * ids that together form its primary key, stored in tables in the "config" schema on PostgreSQL.
 * For each entity, Create registers the type on the RuntimeModel, adds both id properties bound to
 * the public property and its auto-property backing field, and sets the composite primary key.
 * CreateAnnotations then adds relational mapping annotations to the entity type that Create
 * returned, so it must run after Create. The three classes share no state.
 */
using System;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    /// <summary>
    /// Marks the class as internal Entity Framework infrastructure rather than public application
    /// API.
    /// </summary>
    [EntityFrameworkInternal]
    public class ItemCraftingRequiredItemItemDefinitionEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The propertyCount and keyCount values presize the entity type and match the two
            // AddProperty calls and one AddKey call below, so they must change if either does.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition",
                typeof(ItemCraftingRequiredItemItemDefinition),
                baseEntityType,
                propertyCount: 2,
                keyCount: 1);

            // Binding both the property and its backing field lets EF read and write the value
            // without going through the property accessors; Throw makes any change to this id
            // after the entity is saved raise an exception, since it is part of the key.
            var itemCraftingRequiredItemId = runtimeEntityType.AddProperty(
                "ItemCraftingRequiredItemId",
                typeof(Guid),
                propertyInfo: typeof(ItemCraftingRequiredItemItemDefinition).GetProperty("ItemCraftingRequiredItemId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCraftingRequiredItemItemDefinition).GetField("<ItemCraftingRequiredItemId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With no value generation strategy, PostgreSQL supplies no value, so the caller must
            // set this id before inserting.
            itemCraftingRequiredItemId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Second half of the key, added with the same binding and after-save rule as the first
            // id.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(ItemCraftingRequiredItemItemDefinition).GetProperty("ItemDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCraftingRequiredItemItemDefinition).GetField("<ItemDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The array order sets the key order, here required item id then item definition id,
            // so two rows with the same pair of ids count as the same entity.
            var key = runtimeEntityType.AddKey(
                new[] { itemCraftingRequiredItemId, itemDefinitionId });
            // Making this key the primary key is what identifies each row by the two ids together.
            runtimeEntityType.SetPrimaryKey(key);
            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // A null function name, SQL query, view name and view schema mean the entity maps to
            // none of these, leaving the Schema and TableName annotations as its only mapping.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // The table name given here matches the entity's class name.
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemCraftingRequiredItemItemDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }

    [EntityFrameworkInternal]
    public class ItemCraftingRequiredItemItemOptionTypeEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // Same shape as the entity above: two Guid properties and one key, so the two counts
            // again match the calls below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType",
                typeof(ItemCraftingRequiredItemItemOptionType),
                baseEntityType,
                propertyCount: 2,
                keyCount: 1);

            var itemCraftingRequiredItemId = runtimeEntityType.AddProperty(
                "ItemCraftingRequiredItemId",
                typeof(Guid),
                propertyInfo: typeof(ItemCraftingRequiredItemItemOptionType).GetProperty("ItemCraftingRequiredItemId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCraftingRequiredItemItemOptionType).GetField("<ItemCraftingRequiredItemId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemCraftingRequiredItemId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Links to an item option type instead of an item definition, keeping the same
            // binding, after-save rule and lack of database value generation.
            var itemOptionTypeId = runtimeEntityType.AddProperty(
                "ItemOptionTypeId",
                typeof(Guid),
                propertyInfo: typeof(ItemCraftingRequiredItemItemOptionType).GetProperty("ItemOptionTypeId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCraftingRequiredItemItemOptionType).GetField("<ItemOptionTypeId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemOptionTypeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key order is required item id then item option type id, so each such pair can be
            // stored only once.
            var key = runtimeEntityType.AddKey(
                new[] { itemCraftingRequiredItemId, itemOptionTypeId });
            runtimeEntityType.SetPrimaryKey(key);
            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // This table also goes in the "config" schema, alongside the other two link tables in
            // this file.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemCraftingRequiredItemItemOptionType");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }

    [EntityFrameworkInternal]
    public class ItemDefinitionCharacterClassEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // Unlike the other two entities, this one is keyed by an item definition id paired
            // with a character class id.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemDefinitionCharacterClass",
                typeof(ItemDefinitionCharacterClass),
                baseEntityType,
                propertyCount: 2,
                keyCount: 1);

            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(ItemDefinitionCharacterClass).GetProperty("ItemDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionCharacterClass).GetField("<ItemDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Mapped like the item definition id: bound to the property and its backing field, and
            // locked once the entity is saved.
            var characterClassId = runtimeEntityType.AddProperty(
                "CharacterClassId",
                typeof(Guid),
                propertyInfo: typeof(ItemDefinitionCharacterClass).GetProperty("CharacterClassId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionCharacterClass).GetField("<CharacterClassId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // As with the item definition id, the caller must assign this value because the
            // database generates none.
            characterClassId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Here the item definition id comes first in the key, then the character class id.
            var key = runtimeEntityType.AddKey(
                new[] { itemDefinitionId, characterClassId });
            runtimeEntityType.SetPrimaryKey(key);
            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Only the schema and table name carry values; the other four annotations are null, so
            // the entity maps to a plain table.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemDefinitionCharacterClass");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
