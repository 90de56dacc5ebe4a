/*
 * Builds the Entity Framework Core runtime metadata for an entity made of two Guid ids, where the
 * pair of ids together is its identity. Create registers the type on the given RuntimeModel, adds
 * both properties and sets a composite primary key over them. CreateAnnotations then maps the type
 * to the DropItemGroupItemDefinition table in the config schema. CreateAnnotations takes the
 * entity type that Create returns, so Create has to run first.
 */
using System;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class DropItemGroupItemDefinitionEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The declared counts of 2 properties and 1 key match the two AddProperty calls and
            // the single AddKey call below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.DropItemGroupItemDefinition",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.DropItemGroupItemDefinition),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyCount: 2,
                namedIndexCount: 0,
                keyCount: 1);

            // DropItemGroupId is part of the primary key, so its value is never generated and the
            // application must set it before insert. The afterSaveBehavior of Throw makes EF
            // reject any change to it once the row is saved.
            var DropItemGroupId = runtimeEntityType.AddProperty(
                "DropItemGroupId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.DropItemGroupItemDefinition).GetProperty("DropItemGroupId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.DropItemGroupItemDefinition).GetField("<DropItemGroupId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // A strategy of None stops Npgsql from giving the column an identity or serial
            // default, which agrees with ValueGenerated.Never above.
            DropItemGroupId.SetAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var ItemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.DropItemGroupItemDefinition).GetProperty("ItemDefinitionId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.DropItemGroupItemDefinition).GetField("<ItemDefinitionId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            ItemDefinitionId.SetAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Because the key spans both ids, a given DropItemGroupId and ItemDefinitionId pair
            // can be stored only once, while either id alone may repeat across rows.
            var key = runtimeEntityType.AddKey(
                new[] { DropItemGroupId, ItemDefinitionId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query, view name and view schema annotations leave the entity
            // mapped only to the table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "DropItemGroupItemDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
