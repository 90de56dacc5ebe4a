/*
 * Describes the LetterBody entity to Entity Framework Core's runtime model for a PostgreSQL
 * database, without building it by convention at startup. Create must run first: it registers the
 * entity, its six scalar properties, its primary key and two indexes. The two foreign-key methods
 * then look those properties up by name and link them to principal entity types that must already
 * have an Id key. CreateAnnotations maps the entity to the LetterBody table in the data schema.
 */
using System;
using System.Reflection;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    /// <summary>
    /// Holds only static builder methods that a model-building caller invokes in order; the
    /// attribute marks it as framework-internal metadata rather than an API for application code.
    /// </summary>
    [EntityFrameworkInternal]
    public class LetterBodyEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts here describe exactly what this class adds: six properties, two
            // navigations, two foreign keys, two unnamed indexes and one key, so adding or
            // removing a member means updating them too.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.LetterBody",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.LetterBody),
                baseEntityType,
                propertyCount: 6,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id, Animation, Message and Rotation are resolved on the DataModel LetterBody type
            // with DeclaredOnly, so reflection finds them only where that type declares them,
            // while HeaderId and SenderAppearanceId are resolved on the persistence type.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                maxLength: null,
                unicode: null,
                precision: null,
                scale: null,
                providerPropertyType: null,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                valueConverter: null,
                valueComparer: null,
                keyValueComparer: null,
                providerValueComparer: null,
                jsonValueReaderWriter: null,
                typeMapping: null,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With the strategy None, Npgsql adds no identity or serial column behaviour, so key
            // values come only from the client-side generator configured above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Animation and Rotation are non-nullable bytes that are never generated; a value
            // equal to the byte sentinel is still written, because no generator is attached that
            // would replace it.
            var animation = runtimeEntityType.AddProperty(
                "Animation",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetProperty("Animation", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetField("<Animation>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            animation.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A nullable Guid, so a body can exist without a header; this property backs the
            // optional RawHeader relationship built in CreateForeignKey1.
            var headerId = runtimeEntityType.AddProperty(
                "HeaderId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.LetterBody).GetProperty("HeaderId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.LetterBody).GetField("<HeaderId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            headerId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Message is required but has no length, precision or unicode limit set here, so the
            // column type is left to the provider's default mapping for strings.
            var messageString = runtimeEntityType.AddProperty(
                "Message",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetProperty("Message", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetField("<Message>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            messageString.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var rotation = runtimeEntityType.AddProperty(
                "Rotation",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetProperty("Rotation", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetField("<Rotation>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            rotation.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Nullable like HeaderId; the unique index and the unique foreign key below make this
            // a one-to-one link, at most one body per appearance record.
            var senderAppearanceId = runtimeEntityType.AddProperty(
                "SenderAppearanceId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.LetterBody).GetProperty("SenderAppearanceId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.LetterBody).GetField("<SenderAppearanceId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            senderAppearanceId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key uses only Id, and because Id's after-save behaviour is Throw, changing the
            // key of an already saved body raises an error instead of updating the row.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // A plain, non-unique index on HeaderId, so many bodies may point at the same header.
            var index = runtimeEntityType.AddIndex(
                new[] { headerId });

            // Unique index on a nullable column: PostgreSQL treats NULLs as distinct by default,
            // so any number of bodies may lack an appearance while each appearance id may occur
            // only once.
            var index0 = runtimeEntityType.AddIndex(
                new[] { senderAppearanceId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Must run after Create and after the principal header type has its Id key; FindProperty
        /// and FindKey depend on both already existing.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // ClientSetNull means that when a header is deleted, EF nulls HeaderId only on bodies
            // it is tracking; the database constraint itself does not clear or delete rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("HeaderId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull,
                required: false);

            // Adds the navigation on the dependent side only, letting a body reach its header
            // through RawHeader; no inverse collection is registered here.
            var rawHeader = declaringEntityType.AddNavigation("RawHeader",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.LetterHeader),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.LetterBody).GetProperty("RawHeader", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Must also run after Create, with AppearanceData as the principal already keyed on Id.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Cascade runs from principal to dependent: deleting the AppearanceData row deletes
            // the body that references it. The relationship stays optional, so a null
            // SenderAppearanceId is allowed.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SenderAppearanceId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true,
                required: false);

            // RawSenderAppearance is the dependent-side navigation for this one-to-one link; like
            // RawHeader it is not eagerly loaded, so queries must include it explicitly to
            // populate it.
            var rawSenderAppearance = declaringEntityType.AddNavigation("RawSenderAppearance",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.AppearanceData),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.LetterBody).GetProperty("RawSenderAppearance", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Runs after the entity and its relationships exist; it only sets mapping annotations and
        /// adds no structure.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view annotations mean the entity maps to a table
            // only, so queries and saves target the table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Places the table in the data schema rather than the connection's default schema, so
            // SQL refers to it as data.LetterBody.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "LetterBody");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
