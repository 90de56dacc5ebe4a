/*
 * Describes the LetterBody table to Entity Framework Core at run time: six mapped columns, an Id
 * primary key, two indexes, two optional foreign keys with navigations, and the table's schema and
 * name. Create adds the entity type and its properties to the given RuntimeModel.
 * CreateForeignKey1 and CreateForeignKey2 then look those properties up by name and link HeaderId
 * to a LetterHeader and SenderAppearanceId to an AppearanceData. So Create must run before either
 * foreign-key method, and each principal type must already have a key on its Id property.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Holds only static builders; no state is kept between calls, and each method works on the
    /// RuntimeEntityType it is handed.
    /// </summary>
    [EntityFrameworkInternal]
    public class LetterBodyEntityType
    {
        /// <summary>
        /// Returns the new entity type with properties, key and indexes in place but without
        /// foreign keys or table annotations, which the other methods add afterwards.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the type's collections ahead of time and match what this class adds:
            // six AddProperty calls, one key, two indexes here, and two foreign keys each with one
            // navigation. Adding a column or relation means changing these numbers too.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.LetterBody",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LetterBody),
                baseEntityType,
                sharedClrType: false,
                propertyCount: 6,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is filled when an entity is added, using the Create method of a
            // GuidV7ValueGeneratorFactory instance. Because afterSaveBehavior is Throw, changing
            // Id on an entity that is already saved makes the save fail rather than update the
            // key.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.LetterBody).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.LetterBody).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None means Npgsql sets up no identity or serial generation in the database;
            // the value comes only from the generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Animation, Id, Message and Rotation are read by reflection from
            // RENVOLOR.DataModel.Entities.LetterBody with DeclaredOnly. So they must be declared
            // on that type itself, not on the mapped Persistence type; otherwise GetProperty and
            // GetField return null.
            var animation = runtimeEntityType.AddProperty(
                "Animation",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.LetterBody).GetProperty("Animation", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.LetterBody).GetField("<Animation>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                afterSaveBehavior: PropertySaveBehavior.Save,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            animation.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // HeaderId and SenderAppearanceId are Guid? and declared on the mapped Persistence
            // type. A null value means the body has no header or sender appearance linked.
            var headerId = runtimeEntityType.AddProperty(
                "HeaderId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LetterBody).GetProperty("HeaderId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LetterBody).GetField("<HeaderId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                afterSaveBehavior: PropertySaveBehavior.Save,
                beforeSaveBehavior: PropertySaveBehavior.Save);
            headerId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // nullable: false makes Message a required column, so saving a body with a null
            // Message is rejected.
            var message = runtimeEntityType.AddProperty(
                "Message",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.LetterBody).GetProperty("Message", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.LetterBody).GetField("<Message>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                afterSaveBehavior: PropertySaveBehavior.Save,
                beforeSaveBehavior: PropertySaveBehavior.Save);
            message.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Rotation is set up the same way as Animation: a required byte the database never
            // generates.
            var rotation = runtimeEntityType.AddProperty(
                "Rotation",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.LetterBody).GetProperty("Rotation", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.LetterBody).GetField("<Rotation>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                afterSaveBehavior: PropertySaveBehavior.Save,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            rotation.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // This is the foreign-key column for CreateForeignKey2, which looks it up by the name
            // "SenderAppearanceId".
            var senderAppearanceId = runtimeEntityType.AddProperty(
                "SenderAppearanceId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LetterBody).GetProperty("SenderAppearanceId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LetterBody).GetField("<SenderAppearanceId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                afterSaveBehavior: PropertySaveBehavior.Save,
                beforeSaveBehavior: PropertySaveBehavior.Save);
            senderAppearanceId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone, the property CreateForeignKey1 and CreateForeignKey2
            // expect on their principal types.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Non-unique, so many bodies may point at the same header.
            var index = runtimeEntityType.AddIndex(
                new[] { headerId },
                unique: false);

            // Unique, so an AppearanceData can belong to at most one body. PostgreSQL treats NULLs
            // as distinct in a unique index by default, so many bodies may still have no sender
            // appearance.
            var index0 = runtimeEntityType.AddIndex(
                new[] { senderAppearanceId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Makes HeaderId an optional many-to-one link to the principal's Id key and returns the
        /// foreign key. With ClientSetNull, deleting a tracked header makes EF set HeaderId to null
        /// on loaded bodies; the database does not cascade the delete.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("HeaderId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull,
                unique: false,
                required: false,
                requiredDependent: false,
                ownership: false);

            // With fieldInfo null, PreferField falls back to the RawHeader property.
            // lazyLoadingEnabled lets a lazy-loading setup fetch the header on first access
            // instead of loading it eagerly.
            var rawHeaderNavigation = declaringEntityType.AddNavigation("RawHeader",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LetterHeader),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LetterBody).GetProperty("RawHeader", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                propertyAccessMode: PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Makes SenderAppearanceId an optional one-to-one link, unique to match the unique index
        /// in Create.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Cascade means that deleting an AppearanceData also deletes the body that refers to
            // it, the reverse of the ClientSetNull used for headers.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SenderAppearanceId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true,
                required: false,
                requiredDependent: false,
                ownership: false);

            // RawSenderAppearance has no backing field, so it is read and set through its
            // property. Like RawHeader, it is not eagerly loaded.
            var rawSenderAppearanceNavigation = declaringEntityType.AddNavigation("RawSenderAppearance",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AppearanceData),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LetterBody).GetProperty("RawSenderAppearance", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                propertyAccessMode: PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the type to a plain table. The null annotations rule out a function, SQL query or
        /// view as the source of rows.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The table is looked up as data.LetterBody, so queries fail if the schema is missing
            // in the database.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "LetterBody");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
