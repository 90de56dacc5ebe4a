/*
 * Builds the Entity Framework Core runtime metadata for the ConstValueAttribute entity, which is
 * stored in PostgreSQL through Npgsql. Create registers the entity type with its scalar
 * properties, a Guid primary key and three single-column indexes. The three CreateForeignKey
 * methods then link the nullable Guid columns to CharacterClass, AttributeDefinition and
 * GameConfiguration and attach navigations. CreateAnnotations maps the type to a table in the
 * config schema. The foreign-key methods look up properties by name on the type that Create
 * returned, so Create must run first, and each principal type must already have a key on its Id
 * property.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// The class has only static members and keeps no state of its own; callers pass in the model
    /// and entity types that get filled in.
    /// </summary>
    [EntityFrameworkInternal]
    public class ConstValueAttributeEntityType
    {
        /// <summary>
        /// Registers the entity on the given model and returns it. A null baseEntityType makes it a
        /// root type, and a non-null one makes it derive from that type.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts match what is added here and in the foreign-key methods: six properties
            // (Id, AggregateType, three Guid? ids and Value), three navigations on this side,
            // three foreign keys, three indexes and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute",
                typeof(ConstValueAttribute),
                baseEntityType,
                propertyCount: 6,
                navigationCount: 3,
                foreignKeyCount: 3,
                unnamedIndexCount: 3,
                keyCount: 1);

            // The value generator from GuidV7ValueGeneratorFactory supplies the Id when an entity
            // is added. With afterSaveBehavior Throw, changing the Id of an entity that has
            // already been saved throws on SaveChanges.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(ConstValueAttribute).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(ConstValueAttribute).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None stops Npgsql from treating the column as identity or serial, so key
            // values come from the client-side generator rather than from the database.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var aggregateType = runtimeEntityType.AddProperty(
                "AggregateType",
                typeof(AttributeSystem.AggregateType),
                propertyInfo: typeof(ConstValueAttribute).GetProperty("AggregateType", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(AttributeSystem.ConstValueAttribute).GetField("<AggregateType>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!);
            // The sentinel is given as the stored value 0 and converted back to the enum, so EF
            // treats whichever AggregateType is stored as 0 as not set.
            aggregateType.SetSentinelFromProviderValue(0);
            // Each non-key column also gets strategy None, so none of them is generated by the
            // database.
            aggregateType.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterClassId, DefinitionId and GameConfigurationId are all nullable, so a row
            // can exist without a character class or a game configuration. The foreign keys below
            // therefore all allow missing principals.
            var characterClassId = runtimeEntityType.AddProperty(
                "CharacterClassId",
                typeof(Guid?),
                propertyInfo: typeof(ConstValueAttribute).GetProperty("CharacterClassId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(ConstValueAttribute).GetField("<CharacterClassId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: true);
            characterClassId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var definitionId = runtimeEntityType.AddProperty(
                "DefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(ConstValueAttribute).GetProperty("DefinitionId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(ConstValueAttribute).GetField("<DefinitionId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: true);
            definitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(Guid?),
                propertyInfo: typeof(ConstValueAttribute).GetProperty("GameConfigurationId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(ConstValueAttribute).GetField("<GameConfigurationId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: true);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Value is a required float with no value generation. The sentinel 0f is the value EF
            // compares against to decide whether Value was set.
            var value = runtimeEntityType.AddProperty(
                "Value",
                typeof(float),
                propertyInfo: typeof(ConstValueAttribute).GetProperty("Value", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(AttributeSystem.ConstValueAttribute).GetField("<Value>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                sentinel: 0f);
            value.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key is Id alone, and SetPrimaryKey makes it the primary key. Other types can
            // point at it through FindKey on Id in the same way the foreign-key methods below do
            // for their principals.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each foreign-key column gets its own index. The returned variables are not read
            // again, because AddIndex already registers the index on the type.
            var index = runtimeEntityType.AddIndex(
                new[] { characterClassId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { definitionId });

            var index1 = runtimeEntityType.AddIndex(
                new[] { gameConfigurationId });

            // The returned type is what callers pass to the CreateForeignKey methods and to
            // CreateAnnotations.
            return runtimeEntityType;
        }

        /// <summary>
        /// Links CharacterClassId to CharacterClass.Id and pairs the CharacterClass navigation with
        /// the principal's RawBaseAttributeValues collection.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // With Cascade, deleting a CharacterClass also deletes the rows whose CharacterClassId
            // points at it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterClassId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // With onDependent true, this navigation sits on ConstValueAttribute, and EF reads and
            // writes it through the auto-property backing field.
            declaringEntityType.AddNavigation("CharacterClass",
                runtimeForeignKey,
                onDependent: true,
                typeof(CharacterClass),
                propertyInfo: typeof(ConstValueAttribute).GetProperty("CharacterClass", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(ConstValueAttribute).GetField("<CharacterClass>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!);

            // This is the inverse side: each CharacterClass's RawBaseAttributeValues collection
            // holds the rows whose CharacterClassId matches its Id.
            principalEntityType.AddNavigation("RawBaseAttributeValues",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<ConstValueAttribute>),
                propertyInfo: typeof(CharacterClass).GetProperty("RawBaseAttributeValues", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(CharacterClass).GetField("<RawBaseAttributeValues>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links DefinitionId to AttributeDefinition.Id with a navigation on this side only; no
        /// collection is added to AttributeDefinition.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // With ClientSetNull, deleting a tracked definition makes EF set DefinitionId to null
            // on loaded dependents instead of deleting them.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("DefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            // No fieldInfo is passed, so EF accesses RawDefinition through the property itself
            // rather than a backing field.
            declaringEntityType.AddNavigation("RawDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(AttributeDefinition),
                propertyInfo: typeof(ConstValueAttribute).GetProperty("RawDefinition", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links GameConfigurationId to GameConfiguration.Id and pairs the GameConfiguration
        /// navigation with the principal's RawGlobalBaseAttributeValues collection.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // As with character classes, deleting a GameConfiguration cascades to its rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            declaringEntityType.AddNavigation("GameConfiguration",
                runtimeForeignKey,
                onDependent: true,
                typeof(GameConfiguration),
                propertyInfo: typeof(ConstValueAttribute).GetProperty("GameConfiguration", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(ConstValueAttribute).GetField("<GameConfiguration>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!);

            // This is the inverse collection on GameConfiguration: it holds the rows whose
            // GameConfigurationId matches its Id.
            principalEntityType.AddNavigation("RawGlobalBaseAttributeValues",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<ConstValueAttribute>),
                propertyInfo: typeof(GameConfiguration).GetProperty("RawGlobalBaseAttributeValues", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(GameConfiguration).GetField("<RawGlobalBaseAttributeValues>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the relational mapping on the entity type returned by Create.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function name, SQL query, view name and view schema mean the type is mapped
            // to a table only.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Together with the table name below, this places rows in the ConstValueAttribute
            // table of the config schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ConstValueAttribute");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
