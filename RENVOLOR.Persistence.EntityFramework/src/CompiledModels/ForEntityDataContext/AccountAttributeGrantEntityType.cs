/*
 * Builds Entity Framework Core runtime metadata for the AccountAttributeGrant entity: its five
 * properties, primary key, two indexes, two optional relationships and its table mapping. Create
 * registers the entity type on the RuntimeModel and returns it. The two CreateForeignKey methods
 * must run after Create has run for both this type and the principal type, because they look up
 * properties and keys by name. CreateAnnotations then attaches the table and schema mapping. No
 * state is kept in the class; everything lives on the RuntimeModel and the RuntimeEntityType
 * objects passed in.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Persistence.EntityFramework.CompiledModels;
using RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class AccountAttributeGrantEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // These counts size the entity's metadata and must match what is added below: 5
            // properties, 2 foreign keys (CreateForeignKey1 and 2), 2 indexes and 1 key. The 1
            // navigation is RawAttribute, since RawAttributeGrants is declared on the principal
            // type.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.AccountAttributeGrant",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AccountAttributeGrant),
                baseEntityType,
                propertyCount: 5,
                navigationCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id gets a new value from the GuidV7 generator when the entity is added while Id
            // still equals the sentinel. Because afterSaveBehavior is Throw, changing Id on an
            // entity that is already saved makes SaveChanges throw.
            var Id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AccountAttributeGrant).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AccountAttributeGrant).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                valueConverter: null,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // The None strategy means Npgsql does not set up identity or serial generation for
            // this column, so the key value comes only from the client-side generator.
            Id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // No property or field info is given, so AccountId is a shadow property whose value
            // lives only in the change tracker. CreateForeignKey1 finds it by this name.
            var AccountId = runtimeEntityType.AddProperty(
                "AccountId",
                typeof(Guid?),
                nullable: true);
            AccountId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var AttributeId = runtimeEntityType.AddProperty(
                "AttributeId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AccountAttributeGrant).GetProperty("AttributeId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AccountAttributeGrant).GetField("<AttributeId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferField,
                nullable: true);
            AttributeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ValidUntil and Value reflect over the DataModel.Entities type, not the Persistence
            // model type. Because of DeclaredOnly, the getter and backing field are looked up
            // among that type's own members.
            var ValidUntil = runtimeEntityType.AddProperty(
                "ValidUntil",
                typeof(DateTime?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountAttributeGrant).GetProperty("ValidUntil", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountAttributeGrant).GetField("<ValidUntil>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                nullable: true);
            ValidUntil.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Value is a non-nullable float, and 0f is the value EF treats as the CLR default for
            // it.
            var Value = runtimeEntityType.AddProperty(
                "Value",
                typeof(float),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountAttributeGrant).GetProperty("Value", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountAttributeGrant).GetField("<Value>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: 0f);
            Value.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Id is the only key, so the principal key of any relationship that points at this
            // entity is Id.
            var key = runtimeEntityType.AddKey(
                new[] { Id });
            runtimeEntityType.SetPrimaryKey(key);
            // There is one index for each foreign key column, AccountId and AttributeId, so
            // lookups of grants by account or by attribute can use an index.
            var index = runtimeEntityType.AddIndex(
                new[] { AccountId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { AttributeId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links each grant to the account whose Id matches AccountId. Because unique is false, one
        /// account can have many grants. Because required is false, a grant with a null AccountId
        /// is allowed. Deleting the account cascades to its grants.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: false,
                unique: false);

            // The collection navigation sits on the principal (onDependent: false). It is bound
            // through Account's RawAttributeGrants property and its backing field, so loaded
            // grants fill that collection.
            var rawAttributeGrants = principalEntityType.AddNavigation("RawAttributeGrants",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.AccountAttributeGrant>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Account).GetProperty("RawAttributeGrants", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Account).GetField("<RawAttributeGrants>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!);
            return runtimeForeignKey;
        }

        /// <summary>
        /// Links each grant to the AttributeDefinition whose Id equals AttributeId. The link is
        /// optional. No delete behavior is passed, so AddForeignKey's default applies.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AttributeId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                required: false);

            // RawAttribute is a reference navigation on the grant (onDependent: true) with no
            // inverse navigation on AttributeDefinition. Only property info is given, so it is not
            // bound to a backing field.
            var rawAttribute = declaringEntityType.AddNavigation("RawAttribute",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AccountAttributeGrant).GetProperty("RawAttribute", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!);
            return runtimeForeignKey;
        }

        /// <summary>
        /// The null function, SQL query and view annotations leave only a table mapping: the entity
        /// reads from and writes to the "AccountAttributeGrant" table in the "data" schema.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "AccountAttributeGrant");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
