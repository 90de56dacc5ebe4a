/*
 * Builds Entity Framework Core runtime metadata for the step entity of a skill combo: five
 * properties, a primary key, two indexes, two foreign keys with their navigations, and table
 * mapping annotations. Create must run first, because both foreign key methods look up the
 * SkillComboDefinitionId, SkillId and Id properties by name on entity types that already exist.
 * Each foreign key method also needs its principal entity type to already have a key on Id.
 * CreateAnnotations then puts the rows in the config schema, in table SkillComboStep.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Marked for use by Entity Framework internals; its static methods only add metadata to the
    /// RuntimeModel they receive and keep no state of their own.
    /// </summary>
    [EntityFrameworkInternal]
    public class SkillComboStepEntityType
    {
        /// <summary>
        /// Registers the entity type, then adds properties before the key and indexes, because
        /// those look up the property objects returned here.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // The counts size the metadata collections ahead of time and match what this class
            // adds: five AddProperty calls, one key, two indexes, two foreign keys, and one
            // navigation declared on this type (RawSkill; RawSteps sits on the principal).
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.SkillComboStep",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.SkillComboStep),
                baseEntityType,
                propertyCount: 5,
                navigationCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // When Id still equals the all-zero sentinel on insert, the GuidV7 generator supplies
            // a value on the client. Throw as the after-save behavior makes changing Id on a saved
            // entity raise an error. PreferField reads and writes the auto-property backing field
            // directly.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.SkillComboStep).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.SkillComboStep).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps PostgreSQL from treating the column as identity or serial, since
            // the client already generates the value.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // IsFinalStep and Order are found on the DataModel.Configuration.SkillComboStep type;
            // with DeclaredOnly, the lookup succeeds only if they are declared on that exact type.
            var isFinalStep = runtimeEntityType.AddProperty(
                "IsFinalStep",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SkillComboStep).GetProperty("IsFinalStep", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SkillComboStep).GetField("<IsFinalStep>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: false);
            isFinalStep.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Order is a plain int that is always written on insert and update; 0 is only its
            // default CLR value and triggers no generation because ValueGenerated is Never.
            var order = runtimeEntityType.AddProperty(
                "Order",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SkillComboStep).GetProperty("Order", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SkillComboStep).GetField("<Order>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            order.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // No PropertyInfo or field is given, so this is a shadow property: EF stores the
            // foreign key value in its own change tracker rather than on the CLR object. Null
            // means the step belongs to no definition.
            var skillComboDefinitionId = runtimeEntityType.AddProperty(
                "SkillComboDefinitionId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            skillComboDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // SkillId is nullable, so a step can exist without a skill; this is also what lets
            // ClientSetNull clear it later.
            var skillId = runtimeEntityType.AddProperty(
                "SkillId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.SkillComboStep).GetProperty("SkillId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.SkillComboStep).GetField("<SkillId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            skillId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The single-column key on Id is the only key this type defines.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each foreign key column gets its own non-unique index, which speeds joins and
            // lookups from the definition side and the skill side.
            var index = runtimeEntityType.AddIndex(
                new[] { skillComboDefinitionId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { skillId });

            return runtimeEntityType;
        }

        /// <summary>
        /// One-to-many from a definition to its steps: unique false allows many steps per
        /// definition, and Cascade deletes the steps together with their definition.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SkillComboDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false);

            // The collection navigation is placed on the principal (onDependent false), so steps
            // are reached from the definition through RawSteps, while a step has no navigation
            // back to its definition.
            principalEntityType.AddNavigation("RawSteps",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<RENVOLOR.Persistence.EntityFramework.Model.SkillComboStep>),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.SkillComboDefinition).GetProperty("RawSteps", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.SkillComboDefinition).GetField("<RawSteps>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Many steps may point to one skill. With ClientSetNull, EF sets SkillId to null on
        /// tracked steps when their skill is deleted, but the database constraint itself does not
        /// null the column.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SkillId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull,
                unique: false);

            // The reference navigation lives on the step itself. Because fieldInfo is null, EF
            // uses the RawSkill property accessors despite PreferField.
            declaringEntityType.AddNavigation("RawSkill",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.Skill),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.SkillComboStep).GetProperty("RawSkill", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: null,
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Null function, SQL query and view annotations mean the entity maps only to a table, not
        /// to a function, query or view.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // These annotations mark the entity as mapped to a regular table and not to a
            // function, query or view; together with the schema and table name, they set where
            // rows are read and written.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "SkillComboStep");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
