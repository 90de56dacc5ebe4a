/*
 * Builds the EF Core runtime metadata for the AttributeRequirement entity and its links to other
 * entities. Create registers the entity type on a RuntimeModel with nine properties, a Guid
 * primary key and six single-column indexes. The six CreateForeignKeyN methods each tie one
 * nullable Guid column to the Id key of a principal entity and add the matching navigation.
 * CreateAnnotations maps the entity to a table in the "config" schema. The CreateForeignKeyN
 * methods look up properties by name on both types, so Create must run first, and the principal
 * type must already have its Id property and key.
 */
#pragma warning disable 219, 612, 618
#nullable disable

using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Holds only static methods that build metadata; it is never instantiated and keeps no state
    /// between calls.
    /// </summary>
    [EntityFrameworkInternal]
    public class AttributeRequirementEntityType
    {
        /// <summary>
        /// Passing null for baseEntityType registers the entity without a base type. The returned
        /// object is what the caller later passes to CreateForeignKeyN as declaringEntityType and
        /// to CreateAnnotations.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts match what this class adds: nine AddProperty calls, six AddIndex calls,
            // one key and six foreign keys. navigationCount is 1 because RawAttribute is the only
            // navigation declared on this type; the other five are added to the principal types.
            // Keep these numbers in step when adding members.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.AttributeRequirement",
                typeof(AttributeRequirement),
                baseEntityType,
                propertyCount: 9,
                navigationCount: 1,
                foreignKeyCount: 6,
                unnamedIndexCount: 6,
                keyCount: 1);

            // Id is generated on the client when an entity is added. An entity whose Id still
            // equals the sentinel counts as unset and gets a generated value. Once saved, Id must
            // not change: afterSaveBehavior Throw makes EF raise an exception if it is modified.
            // PreferField reads and writes the auto-property backing field directly, not the
            // setter.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(AttributeRequirement).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AttributeRequirement).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps Npgsql from using identity or serial for this column, so the
            // value comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // AttributeId is the only foreign-key column here backed by a CLR property on the
            // persistence AttributeRequirement. It stays null until an attribute is assigned.
            var attributeId = runtimeEntityType.AddProperty(
                "AttributeId",
                typeof(Guid?),
                propertyInfo: typeof(AttributeRequirement).GetProperty("AttributeId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AttributeRequirement).GetField("<AttributeId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            attributeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // This property and the next three foreign-key columns have no propertyInfo or
            // fieldInfo, so they are shadow properties. They exist only in the model and the
            // change tracker. EF fills them when an entity is placed in the matching principal's
            // collection.
            var gameMapDefinitionId = runtimeEntityType.AddProperty(
                "GameMapDefinitionId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            gameMapDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            var gameServerDefinitionId = runtimeEntityType.AddProperty(
                "GameServerDefinitionId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            gameServerDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // Links the requirement to an item definition through CreateForeignKey4.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // MinimumItemLevel is found on
            // RENVOLOR.DataModel.Configuration.Items.AttributeRequirement, not on the persistence
            // type. DeclaredOnly finds only members declared directly on the searched type, so the
            // lookup must target the type that declares the property. It is nullable, so a
            // requirement can omit a level.
            var minimumItemLevel = runtimeEntityType.AddProperty(
                "MinimumItemLevel",
                typeof(byte?),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.Items.AttributeRequirement).GetProperty("MinimumItemLevel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.Items.AttributeRequirement).GetField("<MinimumItemLevel>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            minimumItemLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // MinimumValue is a non-nullable int, so the column is required. With a sentinel of 0,
            // EF treats 0 as the unset value.
            var minimumValue = runtimeEntityType.AddProperty(
                "MinimumValue",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.Items.AttributeRequirement).GetProperty("MinimumValue", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.Items.AttributeRequirement).GetField("<MinimumValue>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            minimumValue.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // SkillId and SkillId1 are two separate foreign keys to Skill. SkillId backs
            // RawConsumeRequirements (CreateForeignKey5) and SkillId1 backs RawRequirements
            // (CreateForeignKey6). Which column is set depends on which Skill collection holds the
            // entity.
            var skillId = runtimeEntityType.AddProperty(
                "SkillId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            skillId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            var skillId1 = runtimeEntityType.AddProperty(
                "SkillId1",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            skillId1.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is the single Id column.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);
            // Each foreign-key column gets its own unnamed index. There are six, matching
            // unnamedIndexCount.
            runtimeEntityType.AddIndex(
                new[] { attributeId });
            runtimeEntityType.AddIndex(
                new[] { gameMapDefinitionId });
            runtimeEntityType.AddIndex(
                new[] { gameServerDefinitionId });
            runtimeEntityType.AddIndex(
                new[] { itemDefinitionId });
            runtimeEntityType.AddIndex(
                new[] { skillId });
            runtimeEntityType.AddIndex(
                new[] { skillId1 });
            return runtimeEntityType;
        }

        /// <summary>
        /// Links AttributeId to the principal's Id key. ClientSetNull means that when a tracked
        /// principal is deleted, EF sets AttributeId to null on tracked dependents; it does not ask
        /// the database to cascade.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AttributeId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            // RawAttribute is declared on the dependent side (onDependent true). Its field
            // argument is null, so EF has no backing field and uses the property even with
            // PreferField. It loads lazily on first access, not eagerly.
            declaringEntityType.AddNavigation("RawAttribute",
                runtimeForeignKey,
                onDependent: true,
                typeof(AttributeDefinition),
                typeof(AttributeRequirement).GetProperty("RawAttribute", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                null,
                PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// GameMapDefinitionId references the map's Id with Cascade, so deleting a game map also
        /// deletes its requirements. principalEntityType is expected to be GameMapDefinition, since
        /// the navigation is reflected from that type.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameMapDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // This navigation is a collection on the principal (onDependent false).
            // AttributeRequirement gets no navigation back to the map; the link exists only
            // through the shadow GameMapDefinitionId.
            principalEntityType.AddNavigation("RawMapRequirements",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<AttributeRequirement>),
                typeof(GameMapDefinition).GetProperty("RawMapRequirements", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(GameMapDefinition).GetField("<RawMapRequirements>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same pattern as CreateForeignKey2, for GameServerDefinitionId. Deleting a server
        /// definition cascades to its join requirements, and principalEntityType must be
        /// GameServerDefinition.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameServerDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            principalEntityType.AddNavigation("RawJoinRequirements",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<AttributeRequirement>),
                typeof(GameServerDefinition).GetProperty("RawJoinRequirements", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(GameServerDefinition).GetField("<RawJoinRequirements>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same pattern for ItemDefinitionId: item requirements cascade with their ItemDefinition,
        /// which exposes them through RawRequirements.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey4(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            principalEntityType.AddNavigation("RawRequirements",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<AttributeRequirement>),
                typeof(ItemDefinition).GetProperty("RawRequirements", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(ItemDefinition).GetField("<RawRequirements>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Uses SkillId with Cascade and fills Skill.RawConsumeRequirements. This is the first of
        /// the two Skill relations, so its principal is also Skill.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey5(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SkillId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            principalEntityType.AddNavigation("RawConsumeRequirements",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<AttributeRequirement>),
                typeof(Skill).GetProperty("RawConsumeRequirements", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(Skill).GetField("<RawConsumeRequirements>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Uses SkillId1, also against Skill, but for Skill.RawRequirements. Item and skill
        /// collections share the name RawRequirements, yet they are different relations told apart
        /// by the column: ItemDefinitionId or SkillId1.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey6(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SkillId1") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            principalEntityType.AddNavigation("RawRequirements",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<AttributeRequirement>),
                typeof(Skill).GetProperty("RawRequirements", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(Skill).GetField("<RawRequirements>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to table "AttributeRequirement" in schema "config". Function name, SQL
        /// query, view name and view schema are all null, so the entity is read from and written to
        /// that table, not a function, query or view.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "AttributeRequirement");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
