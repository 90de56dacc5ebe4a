/*
 * Registers, in the EF Core runtime model, the join entity between an item drop group and an item
 * definition, kept in config.ItemDropItemGroupItemDefinition. Create adds two Guid key columns and
 * a composite primary key whose first column is ItemDropItemGroupId, which is the reverse of the
 * other link types here that lead with ItemDefinitionId. CreateAnnotations then tags the entity
 * type from Create with its table and schema. Both ids must come from the application, because
 * neither column is generated by the database.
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
    public class ItemDropItemGroupItemDefinitionEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The entity is looked up by this full type name. The declared counts (two properties,
            // no named indexes, one key) are what the following calls add.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition",
                typeof(ItemDropItemGroupItemDefinition),
                baseEntityType,
                propertyCount: 2,
                namedIndexCount: 0,
                keyCount: 1);

            // Bound to the public auto-property and its backing field. Once the row is saved,
            // writing a new value throws. Guid.Empty is treated as unassigned.
            var itemDropItemGroupId = runtimeEntityType.AddProperty(
                "ItemDropItemGroupId",
                typeof(Guid),
                propertyInfo: typeof(ItemDropItemGroupItemDefinition).GetProperty("ItemDropItemGroupId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDropItemGroupItemDefinition).GetField("<ItemDropItemGroupId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // No PostgreSQL value generation, so an id left at Guid.Empty is stored as is rather
            // than replaced.
            itemDropItemGroupId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(ItemDropItemGroupItemDefinition).GetProperty("ItemDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDropItemGroupItemDefinition).GetField("<ItemDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Key order is ItemDropItemGroupId, then ItemDefinitionId. This order decides the
            // key's column sequence, and the pair cannot repeat.
            var key = runtimeEntityType.AddKey(
                new[] { itemDropItemGroupId, itemDefinitionId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, query and view settings keep the mapping on the plain table set
            // below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemDropItemGroupItemDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
