/*
 * Describes the DropItemGroupItemDefinition entity to EF Core at runtime. Create registers the
 * entity type with two Guid properties and makes them a composite primary key. CreateAnnotations
 * then maps the type to the DropItemGroupItemDefinition table in the config schema.
 * CreateAnnotations works on the entity type that Create returns, so it runs after Create, and
 * Customize offers a place for extra settings.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework.Model;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public partial class DropItemGroupItemDefinitionEntityType
    {
        /// <summary>
        /// Adds the entity type to the model with room for two properties and one key. Each
        /// property is bound to both its public property and its auto-property backing field, so EF
        /// can reach the value either way. baseEntityType is passed through unchanged.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.DropItemGroupItemDefinition",
                typeof(DropItemGroupItemDefinition),
                baseEntityType,
                sharedClrType: false,
                propertyCount: 2,
                keyCount: 1);

            // Throw as the after-save behavior means that changing DropItemGroupId on an entity
            // that has already been saved raises an exception instead of rewriting the key.
            var dropItemGroupId = runtimeEntityType.AddProperty(
                "DropItemGroupId",
                typeof(Guid),
                propertyInfo: typeof(DropItemGroupItemDefinition).GetProperty("DropItemGroupId", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance),
                fieldInfo: typeof(DropItemGroupItemDefinition).GetField("<DropItemGroupId>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None stops the PostgreSQL provider from making this an identity or serial
            // column. Since no value generation is set, the Guid must be supplied with the entity.
            dropItemGroupId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(DropItemGroupItemDefinition).GetProperty("ItemDefinitionId", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance),
                fieldInfo: typeof(DropItemGroupItemDefinition).GetField("<ItemDefinitionId>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The two Guids together form the key, so an item appears once per group. Rows (G1,
            // I1) and (G1, I2) can coexist, but a second (G1, I1) is rejected.
            var key = runtimeEntityType.AddKey(
                new[] { dropItemGroupId, itemDefinitionId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query and view annotations leave the type mapped only to the
            // table named by the schema and table annotations below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "DropItemGroupItemDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
            // Customize is a partial method declared without a body; if no other part of the class
            // implements it, this call does nothing.
            Customize(runtimeEntityType);
        }

        static partial void Customize(RuntimeEntityType runtimeEntityType);
    }
}
