/*
 * Maps a join entity that links an ItemDefinition id to an ItemSetGroup id into the EF Core
 * runtime model, stored as config.ItemDefinitionItemSetGroup. Create adds the entity type, two
 * Guid properties bound to the entity's auto-property backing fields, and a primary key over both
 * columns. CreateAnnotations must receive the RuntimeEntityType built by Create and attaches the
 * schema and table names to it. The pair is the whole row, so there is nothing to update once it
 * is stored.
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
    public class ItemDefinitionItemSetGroupEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // Two properties, zero named indexes and one key are declared here and then added
            // below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemDefinitionItemSetGroup",
                typeof(ItemDefinitionItemSetGroup),
                baseEntityType,
                propertyCount: 2,
                namedIndexCount: 0,
                keyCount: 1);

            // Because of PropertySaveBehavior.Throw, this id cannot be edited on a saved row.
            // Removing the row and adding a new one is the way to change a link.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(ItemDefinitionItemSetGroup).GetProperty("ItemDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionItemSetGroup).GetField("<ItemDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Setting the Npgsql strategy to None means the column gets no identity or default
            // value from PostgreSQL.
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Same setup as ItemDefinitionId: Guid.Empty counts as unset, and the value is read
            // and written through the backing field.
            var itemSetGroupId = runtimeEntityType.AddProperty(
                "ItemSetGroupId",
                typeof(Guid),
                propertyInfo: typeof(ItemDefinitionItemSetGroup).GetProperty("ItemSetGroupId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionItemSetGroup).GetField("<ItemSetGroupId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemSetGroupId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The composite key, ItemDefinitionId first, makes each definition and set group pair
            // unique and serves as the row's identity for change tracking.
            var key = runtimeEntityType.AddKey(
                new[] { itemDefinitionId, itemSetGroupId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Places the table in the config schema instead of the default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemDefinitionItemSetGroup");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
