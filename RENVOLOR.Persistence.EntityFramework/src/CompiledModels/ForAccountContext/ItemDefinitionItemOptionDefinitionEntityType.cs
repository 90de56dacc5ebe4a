/*
 * Describes, for the EF Core runtime model, a link entity that pairs an ItemDefinition id with an
 * ItemOptionDefinition id and stores the pair in the config.ItemDefinitionItemOptionDefinition
 * table. Create registers the type, its two Guid properties and a composite primary key made of
 * both. CreateAnnotations then adds the relational mapping to the entity type that Create
 * returned. Neither method keeps state of its own; everything is written into the model or entity
 * type passed in.
 */
using System;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class ItemDefinitionItemOptionDefinitionEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts match what Create adds next: two properties, no named indexes and one
            // key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemDefinitionItemOptionDefinition",
                typeof(ItemDefinitionItemOptionDefinition),
                baseEntityType,
                propertyCount: 2,
                namedIndexCount: 0,
                keyCount: 1);

            // EF reaches the value through the auto-property's backing field. Throw means that
            // changing this key part after the row is saved raises an exception. The sentinel
            // Guid.Empty marks the value as not yet set.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(ItemDefinitionItemOptionDefinition).GetProperty("ItemDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionItemOptionDefinition).GetField("<ItemDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With no Npgsql value generation, the database never fills this id, so the caller
            // must set it before saving.
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var itemOptionDefinitionId = runtimeEntityType.AddProperty(
                "ItemOptionDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(ItemDefinitionItemOptionDefinition).GetProperty("ItemOptionDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionItemOptionDefinition).GetField("<ItemOptionDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemOptionDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Array order fixes key order (ItemDefinitionId, then ItemOptionDefinitionId), so each
            // pair can occur only once.
            var key = runtimeEntityType.AddKey(
                new[] { itemDefinitionId, itemOptionDefinitionId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null entries for function, SQL query and view leave this type mapped only to the
            // table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemDefinitionItemOptionDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
