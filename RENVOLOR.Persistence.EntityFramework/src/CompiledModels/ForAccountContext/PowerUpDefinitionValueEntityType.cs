/*
 * Describes to EF Core's runtime model how PowerUpDefinitionValue rows map to the PostgreSQL table
 * config.PowerUpDefinitionValue. Create registers the entity type with four scalar properties and
 * the Id primary key. CreateAnnotations then attaches the table and schema, so it has to run after
 * Create, whose returned entity type it takes. Reflection lookups bind most properties to their
 * CLR getters or auto-property backing fields.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using RENVOLOR.AttributeSystem;
using RENVOLOR.Persistence.EntityFramework.Model;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class PowerUpDefinitionValueEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // propertyCount and keyCount match the four properties and the single key added below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinitionValue",
                typeof(PowerUpDefinitionValue),
                baseEntityType,
                propertyCount: 4,
                navigationCount: 1,
                keyCount: 1);

            // Id is filled in when the entity is added: while it still equals the sentinel, the
            // generator created by the factory supplies a Guid. PropertySaveBehavior.Throw makes
            // any change to Id after the first save fail.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(System.Guid),
                propertyInfo: typeof(PowerUpDefinitionValue).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(PowerUpDefinitionValue).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps Npgsql from using an identity or serial column, because the
            // value comes from the client-side generator.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // With no field mapping, EF Core reads and writes AggregateType only through the
            // public property. Its sentinel is whichever enum value converts to a stored 0.
            var aggregateType = runtimeEntityType.AddProperty(
                "AggregateType",
                typeof(AggregateType),
                propertyInfo: typeof(PowerUpDefinitionValue).GetProperty("AggregateType", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null);
            aggregateType.SetSentinelFromProviderValue(0);
            aggregateType.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // MaximumValue is looked up on the DataModel type because DeclaredOnly only finds
            // members declared on the type searched. It is the only nullable column in this
            // entity.
            var maximumValue = runtimeEntityType.AddProperty(
                "MaximumValue",
                typeof(float?),
                propertyInfo: typeof(RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue).GetProperty("MaximumValue", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue).GetField("<MaximumValue>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            maximumValue.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Value cannot be null, and EF Core treats 0f as the unset value.
            var value = runtimeEntityType.AddProperty(
                "Value",
                typeof(float),
                propertyInfo: typeof(PowerUpDefinitionValue).GetProperty("Value", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                sentinel: 0f);
            value.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key can only be built after Id has been added, and it covers that single column.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query and view entries leave the type mapped to a plain table.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "PowerUpDefinitionValue");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
