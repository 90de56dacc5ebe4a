/*
 * Builds the EF Core runtime metadata for the AttributeRelationship entity: eight properties, a
 * primary key on Id, an index on PowerUpDefinitionValueId, and a table mapping in the config
 * schema. Create registers the entity type and its properties. CreateForeignKey1 then links the
 * shadow PowerUpDefinitionValueId to PowerUpDefinitionValue's Id and adds the RawRelatedValues
 * collection on that side. It finds both by name, so it only works after Create has run for this
 * type and after the principal type has its Id key. CreateAnnotations adds the table mapping to
 * the type that Create returned.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    /// <summary>
    /// Static factory methods that only add metadata to the RuntimeModel passed in, and keep no
    /// state of their own.
    /// </summary>
    [EntityFrameworkInternal]
    public class AttributeRelationshipEntityType
    {
        /// <summary>
        /// The counts given to AddEntityType must match what is added below: 8 AddProperty calls, 1
        /// AddKey, 1 unnamed AddIndex, and the 1 foreign key from CreateForeignKey1. Adding a
        /// property or index means updating them. With the default null baseEntityType, the type
        /// has no base type.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.AttributeRelationship",
                typeof(AttributeRelationship),
                baseEntityType,
                propertyCount: 8,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is filled on insert by the GuidV7 generator whenever it still equals the
            // sentinel. With afterSaveBehavior Throw, changing Id on an entity that is already
            // saved fails when SaveChanges runs.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                typeof(AttributeRelationship).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(AttributeRelationship).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None means Npgsql sets up no database-side generation, such as identity or
            // serial, for this column. For Id, the value comes only from the client-side generator
            // above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // DeclaredOnly searches only the named type. So AggregateType, InputOperand and
            // InputOperator are fetched from RENVOLOR.AttributeSystem.AttributeRelationship, where
            // they are declared, not from the entity class.
            var aggregateType = runtimeEntityType.AddProperty(
                "AggregateType",
                typeof(RENVOLOR.AttributeSystem.AggregateType),
                typeof(RENVOLOR.AttributeSystem.AttributeRelationship).GetProperty("AggregateType", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(RENVOLOR.AttributeSystem.AttributeRelationship).GetField("<AggregateType>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferField);
            // The sentinel is given as stored value 0 and passed through the property's value
            // conversion, so the enum value that maps to 0 counts as unset.
            aggregateType.SetSentinelFromProviderValue(0);
            aggregateType.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Guid? with nullable true gives a column that accepts NULL. Nothing in this file
            // declares a foreign key on this property.
            var inputAttributeId = runtimeEntityType.AddProperty(
                "InputAttributeId",
                typeof(Guid?),
                typeof(AttributeRelationship).GetProperty("InputAttributeId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(AttributeRelationship).GetField("<InputAttributeId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferField,
                nullable: true);
            inputAttributeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The float sentinel 0f means EF treats an operand of 0 as unset.
            var inputOperand = runtimeEntityType.AddProperty(
                "InputOperand",
                typeof(float),
                typeof(RENVOLOR.AttributeSystem.AttributeRelationship).GetProperty("InputOperand", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(RENVOLOR.AttributeSystem.AttributeRelationship).GetField("<InputOperand>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferField,
                sentinel: 0f);
            inputOperand.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var inputOperator = runtimeEntityType.AddProperty(
                "InputOperator",
                typeof(RENVOLOR.AttributeSystem.InputOperator),
                typeof(RENVOLOR.AttributeSystem.AttributeRelationship).GetProperty("InputOperator", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(RENVOLOR.AttributeSystem.AttributeRelationship).GetField("<InputOperator>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferField);
            // Same sentinel handling as AggregateType: stored value 0 is converted to the enum's
            // unset value.
            inputOperator.SetSentinelFromProviderValue(0);
            inputOperator.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var operandAttributeId = runtimeEntityType.AddProperty(
                "OperandAttributeId",
                typeof(Guid?),
                typeof(AttributeRelationship).GetProperty("OperandAttributeId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(AttributeRelationship).GetField("<OperandAttributeId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferField,
                nullable: true);
            operandAttributeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // No PropertyInfo or FieldInfo is passed, so this is a shadow property. Its value
            // lives in EF's change tracker, not on the AttributeRelationship object. It serves as
            // the foreign key column in CreateForeignKey1.
            var powerUpDefinitionValueId = runtimeEntityType.AddProperty(
                "PowerUpDefinitionValueId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            powerUpDefinitionValueId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var targetAttributeId = runtimeEntityType.AddProperty(
                "TargetAttributeId",
                typeof(Guid?),
                typeof(AttributeRelationship).GetProperty("TargetAttributeId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(AttributeRelationship).GetField("<TargetAttributeId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferField,
                nullable: true);
            targetAttributeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key holds Id only. It is registered with SetPrimaryKey so that keyCount 1
            // matches.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);
            // Index over the foreign key column. It is unnamed, so it counts toward
            // unnamedIndexCount.
            var index = runtimeEntityType.AddIndex(
                new[] { powerUpDefinitionValueId });

            return runtimeEntityType;
        }

        /// <summary>
        /// The trailing ! operators only silence nullable warnings and add no check. A missing
        /// property or key is passed on as null. With DeleteBehavior.Cascade, deleting a
        /// PowerUpDefinitionValue also deletes its AttributeRelationship rows.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("PowerUpDefinitionValueId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // onDependent false puts the navigation on the principal side, as
            // PowerUpDefinitionValue.RawRelatedValues. AttributeRelationship gets no navigation
            // back to it. The backing-field lookup has no !, so a null field is passed through,
            // and access then depends on the property alone.
            var rawRelatedValues = principalEntityType.AddNavigation("RawRelatedValues",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<AttributeRelationship>),
                typeof(PowerUpDefinitionValue).GetProperty("RawRelatedValues", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(PowerUpDefinitionValue).GetField("<RawRelatedValues>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the type to table AttributeRelationship in schema config. The null function, SQL
        /// query and view annotations map it to none of those.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "AttributeRelationship");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
