/*
 * Builds the runtime EF Core metadata for StatAttribute in the account context: its columns,
 * primary key, two indexes, table mapping and two cascade-deleting links to Account and Character.
 * Create must run first, because CreateForeignKey1 and CreateForeignKey2 look up the AccountId and
 * CharacterId properties it adds, along with the principal's Id key. CreateAnnotations then maps
 * the type to the StatAttribute table in the data schema. Properties with a backing field are read
 * and written through it rather than through the property.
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

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class StatAttributeEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts match what this method and the two foreign-key methods add: five
            // properties, two foreign keys, two indexes and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.StatAttribute",
                typeof(StatAttribute),
                baseEntityType,
                propertyCount: 5,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is filled on insert by the factory's generator when unset, and
            // PropertySaveBehavior.Throw makes EF throw if the Id of an already saved entity is
            // changed.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(StatAttribute).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(StatAttribute).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // None keeps Npgsql from mapping Id to an identity or serial column, so keys come only
            // from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // AccountId has no CLR property or field, so it lives only as a shadow property
            // holding the foreign key to Account.
            var accountId = runtimeEntityType.AddProperty(
                "AccountId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            accountId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterId is also a nullable shadow property, so the model lets a row point to an
            // account, a character, both or neither.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // DefinitionId is a nullable Guid backed by a field on the CLR type; no foreign key is
            // declared for it here.
            var definitionId = runtimeEntityType.AddProperty(
                "DefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(StatAttribute).GetProperty("DefinitionId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(StatAttribute).GetField("<DefinitionId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            definitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Value is declared on RENVOLOR.AttributeSystem.StatAttribute. No backing field is
            // given, so EF reads and writes it through that property.
            var value = runtimeEntityType.AddProperty(
                "Value",
                typeof(float),
                propertyInfo: typeof(RENVOLOR.AttributeSystem.StatAttribute).GetProperty("Value", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0f);
            value.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each foreign-key column gets its own index; the returned index objects are not used
            // further.
            var index = runtimeEntityType.AddIndex(
                new[] { accountId });

            index = runtimeEntityType.AddIndex(
                new[] { characterId });

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Deleting an Account also deletes every StatAttribute row whose AccountId points to
            // it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // onDependent false puts the RawAttributes collection on Account, reached through its
            // backing field and not loaded eagerly; StatAttribute gets no navigation back to its
            // owner.
            var rawAttributes = principalEntityType.AddNavigation("RawAttributes",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<StatAttribute>),
                typeof(Account).GetProperty("RawAttributes", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(Account).GetField("<RawAttributes>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                eagerLoaded: false);
            return runtimeForeignKey;
        }

        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Same shape as CreateForeignKey1 but for Character: deleting a Character cascades to
            // the rows whose CharacterId points to it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // This adds a RawAttributes collection on Character, separate from the one on Account,
            // both typed as ICollection of StatAttribute.
            var rawAttributes = principalEntityType.AddNavigation("RawAttributes",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<StatAttribute>),
                typeof(Character).GetProperty("RawAttributes", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(Character).GetField("<RawAttributes>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                eagerLoaded: false);
            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view annotations leave the type mapped only to a
            // table, never to a function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "StatAttribute");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
