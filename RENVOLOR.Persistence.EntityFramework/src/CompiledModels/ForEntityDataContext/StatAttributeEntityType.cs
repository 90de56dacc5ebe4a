/*
 * Builds the runtime Entity Framework Core metadata for the StatAttribute entity mapped to
 * PostgreSQL through Npgsql. Create registers the entity's five properties, its primary key on Id
 * and one index per foreign-key column. The three CreateForeignKey methods then link those columns
 * to their principal types and add the navigations. The foreign-key methods look up properties
 * that Create added, and the principal's Id key, by name, so both entity types must already be
 * built before they run. CreateAnnotations places the entity in the "StatAttribute" table of the
 * "data" schema.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class StatAttributeEntityType
    {
        /// <summary>
        /// The count arguments match what the method and the foreign-key methods add: five
        /// properties, three foreign keys with one index each, one key, and one navigation declared
        /// on this type (RawDefinition). The RawAttributes navigations are declared on the
        /// principal types.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.StatAttribute",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.StatAttribute),
                baseEntityType,
                propertyCount: 5,
                navigationCount: 1,
                complexPropertyCount: 0,
                derivedTypesCount: 0,
                foreignKeyCount: 3,
                unnamedIndexCount: 3,
                keyCount: 1);

            // Id is filled on add by a client-side GUID version 7 generator and is written through
            // its backing field. Because afterSaveBehavior is Throw, changing Id on an entity that
            // has already been saved raises an exception.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.StatAttribute).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.StatAttribute).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // The Npgsql strategy None means the database generates no value for this column, so
            // the client-side generator above is the only source of Id values.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The variable attributeEntityId holds the AccountId property. No CLR property or
            // field is given, so it is a shadow property whose value EF Core keeps in its change
            // tracker. It is nullable, so a row need not belong to an Account.
            var attributeEntityId = runtimeEntityType.AddProperty(
                "AccountId",
                typeof(Guid?),
                nullable: true,
                valueGenerated: ValueGenerated.Never);
            attributeEntityId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The variable statId holds the CharacterId property, which is also a nullable shadow
            // property. It links a row to a Character in the same way that AccountId links it to
            // an Account.
            var statId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid?),
                nullable: true,
                valueGenerated: ValueGenerated.Never);
            statId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // Unlike the two columns above, DefinitionId is mapped to a real CLR property with a
            // backing field, so entity code can read and set it directly.
            var definitionId = runtimeEntityType.AddProperty(
                "DefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.StatAttribute).GetProperty("DefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.StatAttribute).GetField("<DefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.Never);
            definitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // Value is read through the public property declared on
            // RENVOLOR.AttributeSystem.StatAttribute. No backing field is given, so EF Core uses
            // that property's accessors.
            var value = runtimeEntityType.AddProperty(
                "Value",
                typeof(float),
                propertyInfo: typeof(global::RENVOLOR.AttributeSystem.StatAttribute).GetProperty("Value", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                sentinel: 0f);
            value.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The primary key consists of Id alone. The foreign-key methods find the principal key
            // of each related type by its own Id property in the same way.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);
            // Each of the three unnamed indexes covers one foreign-key column, in the same order
            // as the foreign keys: AccountId, CharacterId, then DefinitionId.
            var index = runtimeEntityType.AddIndex(
                new[] { attributeEntityId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { statId });

            var index1 = runtimeEntityType.AddIndex(
                new[] { definitionId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links AccountId to Account.Id. Cascade means that deleting an Account also deletes the
        /// StatAttribute rows that point at it.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // The collection navigation lives on the principal, so onDependent is false. Account
            // reaches these rows through its RawAttributes backing field.
            var rawAttributes = principalEntityType.AddNavigation("RawAttributes",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.StatAttribute>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Account).GetProperty("RawAttributes", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Account).GetField("<RawAttributes>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            return runtimeForeignKey;
        }

        /// <summary>
        /// Links CharacterId to Character.Id, again with cascade delete. It mirrors
        /// CreateForeignKey1 but uses Character as the principal.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // Character's RawAttributes collection has the same name and element type as
            // Account's, but it is bound to Character's own backing field.
            var rawAttributes = principalEntityType.AddNavigation("RawAttributes",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.StatAttribute>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character).GetProperty("RawAttributes", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character).GetField("<RawAttributes>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            return runtimeForeignKey;
        }

        /// <summary>
        /// Links DefinitionId to AttributeDefinition.Id. No delete behavior is passed, so the
        /// default of AddForeignKey applies rather than cascade.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("DefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType);

            // This navigation is a single reference on the dependent side. No field is given, so
            // EF Core reads and writes it through the RawDefinition property accessors.
            var rawDefinition = declaringEntityType.AddNavigation("RawDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.StatAttribute).GetProperty("RawDefinition", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null);
            return runtimeForeignKey;
        }

        /// <summary>
        /// This method only sets relational naming. It must be applied to the same entity type that
        /// Create returned.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Setting FunctionName, SqlQuery, ViewName and ViewSchema to null leaves the table
            // below as the entity's only mapping.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "StatAttribute");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
