/*
 * Builds the compiled EF Core metadata for the ItemDefinitionCharacterClass join entity, which
 * pairs an item definition with a character class through two Guid columns. Create registers the
 * entity, its two properties, its composite primary key and an index. CreateForeignKey1 and
 * CreateForeignKey2 look those properties up by name, so Create must run first, and each principal
 * entity type must already have a key on its "Id" property. CreateAnnotations maps the entity to
 * the ItemDefinitionCharacterClass table in the config schema, and all results are stored in the
 * RuntimeModel and RuntimeEntityType objects passed in.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Update;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework.Model;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class ItemDefinitionCharacterClassEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts declare what this type will hold: two properties, two navigations
            // (CharacterClass and ItemDefinition), two foreign keys, one unnamed index and one
            // key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemDefinitionCharacterClass",
                typeof(ItemDefinitionCharacterClass),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 1,
                keyCount: 1);

            // PropertySaveBehavior.Throw makes EF Core throw if this key column is changed after
            // the row is saved. The fieldInfo lets EF read and write the compiler-generated
            // backing field directly.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(ItemDefinitionCharacterClass).GetProperty("ItemDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionCharacterClass).GetField("<ItemDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With strategy None, Npgsql sets up no identity column for this property, so the
            // caller must supply the Guid.
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var characterClassId = runtimeEntityType.AddProperty(
                "CharacterClassId",
                typeof(Guid),
                propertyInfo: typeof(ItemDefinitionCharacterClass).GetProperty("CharacterClassId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionCharacterClass).GetField("<CharacterClassId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            characterClassId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The composite key allows each (ItemDefinitionId, CharacterClassId) pair only once,
            // so a second link between the same item and class conflicts with the first.
            var key = runtimeEntityType.AddKey(
                new[] { itemDefinitionId, characterClassId });
            runtimeEntityType.SetPrimaryKey(key);

            // The primary key starts with ItemDefinitionId, so it already covers lookups on that
            // foreign key. CharacterClassId is the key's second column, so it needs this separate
            // index for its own foreign key.
            var index = runtimeEntityType.AddIndex(
                new[] { characterClassId });

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // This is a required, non-unique foreign key to the principal's "Id" key, so many join
            // rows can point to one character class. Cascade means that deleting a character class
            // also deletes its join rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterClassId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false,
                required: true);

            // The navigation is added only on the join entity, so the CharacterClass side gets no
            // inverse collection here.
            var characterClass = declaringEntityType.AddNavigation("CharacterClass",
                runtimeForeignKey,
                onDependent: true,
                typeof(CharacterClass),
                propertyInfo: typeof(ItemDefinitionCharacterClass).GetProperty("CharacterClass", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionCharacterClass).GetField("<CharacterClass>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            return runtimeForeignKey;
        }

        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // This foreign key has the same settings as the CharacterClassId one. Deleting an item
            // definition cascades to its join rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false,
                required: true);

            var itemDefinition = declaringEntityType.AddNavigation("ItemDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(ItemDefinition),
                propertyInfo: typeof(ItemDefinitionCharacterClass).GetProperty("ItemDefinition", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinitionCharacterClass).GetField("<ItemDefinition>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // This is the inverse collection on ItemDefinition. Because it is attached to the same
            // foreign key, EF keeps it and the ItemDefinition navigation in step as one
            // relationship.
            var joinedQualifiedCharacters = principalEntityType.AddNavigation("JoinedQualifiedCharacters",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<ItemDefinitionCharacterClass>),
                propertyInfo: typeof(ItemDefinition).GetProperty("JoinedQualifiedCharacters", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemDefinition).GetField("<JoinedQualifiedCharacters>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view annotations mean the entity maps only to the
            // table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemDefinitionCharacterClass");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
