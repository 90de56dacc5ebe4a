/*
 * Registers the ConstValueAttribute entity in an Entity Framework Core runtime model that uses the
 * Npgsql PostgreSQL provider. Create adds the entity type with six properties and a primary key on
 * Id, then returns it. CreateAnnotations takes that returned type and maps it to the
 * ConstValueAttribute table in the config schema. Properties bind by reflection to public
 * auto-properties and their backing fields. Id and the three optional Guid columns are found on
 * the mapped persistence type, while AggregateType and Value are found on
 * RENVOLOR.AttributeSystem.ConstValueAttribute.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.AttributeSystem;
using RENVOLOR.Persistence.EntityFramework.Model;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    /// <summary>
    /// Only static methods; callers run Create first, because CreateAnnotations needs the
    /// RuntimeEntityType that Create returns.
    /// </summary>
    [EntityFrameworkInternal]
    public class ConstValueAttributeEntityType
    {
        /// <summary>
        /// baseEntityType goes straight to AddEntityType, and null means no base type. Properties
        /// are added before AddKey because the key refers to id, and SetPrimaryKey needs the key
        /// that AddKey returns.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // propertyCount and keyCount match the six AddProperty calls and one AddKey call
            // below, so change them together when adding or removing a property or key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute),
                baseEntityType,
                propertyCount: 6,
                keyCount: 1);

            // With ValueGenerated.OnAdd, Id gets its value from the factory's Create when an
            // entity is added, and PropertySaveBehavior.Throw makes changing it after saving
            // throw. PreferField makes EF use the backing field rather than the accessor, so the
            // field name must match the auto-property's backing field exactly.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // None keeps Npgsql from making Id an identity or serial column, so keys come from the
            // client-side generator and not from PostgreSQL.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The backing field is looked up on RENVOLOR.AttributeSystem.ConstValueAttribute, not
            // on the mapped type. Because of DeclaredOnly, moving the auto-property to another
            // class would make this lookup find nothing.
            var aggregateType = runtimeEntityType.AddProperty(
                "AggregateType",
                typeof(RENVOLOR.AttributeSystem.AggregateType),
                propertyInfo: typeof(RENVOLOR.AttributeSystem.ConstValueAttribute).GetProperty("AggregateType", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.AttributeSystem.ConstValueAttribute).GetField("<AggregateType>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            // The sentinel is given as provider value 0 and turned into an AggregateType through
            // the property's value conversion.
            aggregateType.SetSentinelFromProviderValue(0);
            aggregateType.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterClassId, DefinitionId and GameConfigurationId are nullable Guid columns
            // with no value generation, so a row may leave any of them null.
            var characterClassId = runtimeEntityType.AddProperty(
                "CharacterClassId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute).GetProperty("CharacterClassId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute).GetField("<CharacterClassId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            characterClassId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var definitionId = runtimeEntityType.AddProperty(
                "DefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute).GetProperty("DefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute).GetField("<DefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            definitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute).GetProperty("GameConfigurationId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute).GetField("<GameConfigurationId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var value = runtimeEntityType.AddProperty(
                "Value",
                typeof(float),
                propertyInfo: typeof(RENVOLOR.AttributeSystem.ConstValueAttribute).GetProperty("Value", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.AttributeSystem.ConstValueAttribute).GetField("<Value>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0f);
            value.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key holds only Id.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        /// <summary>
        /// The null function, SQL query, view name and view schema entries mean the entity maps
        /// only to its table, not to a function, raw query or view.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ConstValueAttribute");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
