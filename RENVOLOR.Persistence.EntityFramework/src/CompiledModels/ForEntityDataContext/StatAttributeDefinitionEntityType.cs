/*
 * Describes the StatAttributeDefinition entity to Entity Framework Core's runtime model for
 * PostgreSQL through Npgsql: its five columns, primary key, two indexes, two foreign keys with
 * their navigations, and its table mapping. Create must run first, because the foreign key methods
 * look up the AttributeId and CharacterClassId properties it adds. The principal types passed to
 * those methods must already have a key on Id. CreateAnnotations then attaches the table and
 * schema names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class StatAttributeDefinitionEntityType
    {
        /// <summary>
        /// Registers the entity type with the model and adds its properties, key and indexes;
        /// foreign keys are added afterwards by the CreateForeignKey methods, which need the
        /// properties created here.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the entity's member storage up front and match what this class adds:
            // five properties, one key, two indexes, two foreign keys and one navigation on this
            // type; RawStatAttributes is added to CharacterClass instead.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.StatAttributeDefinition",
                typeof(StatAttributeDefinition),
                baseEntityType,
                propertyCount: 5,
                navigationCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is filled on insert by the GuidV7 value generator factory, and
            // PropertySaveBehavior.Throw makes any change to it after the row is saved raise an
            // exception.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(StatAttributeDefinition).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(StatAttributeDefinition).GetField("<Id>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // None keeps Npgsql from applying identity or serial column generation, which leaves
            // the value to the application; every property here gets the same annotation.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A nullable Guid, so a stat definition may exist without a linked attribute; it is
            // the column behind the RawAttribute relationship.
            var attributeId = runtimeEntityType.AddProperty(
                "AttributeId",
                typeof(Guid?),
                propertyInfo: typeof(StatAttributeDefinition).GetProperty("AttributeId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(StatAttributeDefinition).GetField("<AttributeId>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                nullable: true);
            attributeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // BaseValue and IncreasableByPlayer are looked up with DeclaredOnly on
            // RENVOLOR.DataModel.Configuration.StatAttributeDefinition rather than on the mapped
            // type, so they must be declared on that type for the lookup to find them.
            var baseValue = runtimeEntityType.AddProperty(
                "BaseValue",
                typeof(float),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.StatAttributeDefinition).GetProperty("BaseValue", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.StatAttributeDefinition).GetField("<BaseValue>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                sentinel: 0f);
            baseValue.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // No CLR property or field is given, so CharacterClassId is a shadow property whose
            // value EF keeps in its change tracker; it holds the owning CharacterClass key.
            var characterClassId = runtimeEntityType.AddProperty(
                "CharacterClassId",
                typeof(Guid?),
                nullable: true);
            characterClassId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var increasableByPlayer = runtimeEntityType.AddProperty(
                "IncreasableByPlayer",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.StatAttributeDefinition).GetProperty("IncreasableByPlayer", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.StatAttributeDefinition).GetField("<IncreasableByPlayer>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                sentinel: false);
            increasableByPlayer.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The single-column key on Id becomes the primary key, which tracking and any foreign
            // keys pointing at this type rely on.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each foreign key column gets its own index, so lookups by attribute or by class do
            // not need to scan the table.
            var index = runtimeEntityType.AddIndex(
                new[] { attributeId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { characterClassId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links AttributeId to the principal's Id key and exposes the target as RawAttribute on
        /// this entity, typed as AttributeDefinition.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AttributeId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType);

            // onDependent true places the navigation on this side; only the property is supplied,
            // so EF reads and writes it through the property accessor.
            var rawAttribute = declaringEntityType.AddNavigation("RawAttribute",
                runtimeForeignKey,
                onDependent: true,
                typeof(AttributeDefinition),
                propertyInfo: typeof(StatAttributeDefinition).GetProperty("RawAttribute", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Ties CharacterClassId to the principal's Id with cascade delete, so deleting a
        /// CharacterClass also deletes its stat attribute definitions.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterClassId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // The collection navigation is added to the principal, CharacterClass, which is why
            // this type's navigationCount does not include it.
            var rawStatAttributes = principalEntityType.AddNavigation("RawStatAttributes",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<StatAttributeDefinition>),
                propertyInfo: typeof(CharacterClass).GetProperty("RawStatAttributes", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CharacterClass).GetField("<RawStatAttributes>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Call after Create; maps the entity to table StatAttributeDefinition in schema config,
        /// while the null entries leave it with no view, SQL query or function mapping.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "StatAttributeDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
