/*
 * Builds Entity Framework Core runtime metadata for the LetterBody entity so it maps to the
 * "LetterBody" table in the "data" PostgreSQL schema. Create registers the entity type with six
 * properties, a primary key on Id and two indexes, and returns it. CreateForeignKey1 and
 * CreateForeignKey2 then find HeaderId and SenderAppearanceId on that type by name, so they must
 * run after Create and after each principal type has its Id key. CreateAnnotations adds the table
 * mapping.
 */
using System;
using System.Linq.Expressions;
using System.Numerics;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework.Model;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    /// <summary>
    /// Holds only static factory methods and no state, so every call works on the model objects
    /// passed in.
    /// </summary>
    [EntityFrameworkInternal]
    public class LetterBodyEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // The capacity hints equal what the methods add to this type: six properties, one key,
            // two unnamed indexes, and the two foreign keys and two navigations from the
            // CreateForeignKey methods.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.LetterBody",
                typeof(LetterBody),
                baseEntityType,
                propertyCount: 6,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // EF Core treats an Id that still equals the sentinel as unset, so adding such an
            // entity gets a value from the GuidV7 factory; changing Id after the entity is saved
            // throws because of PropertySaveBehavior.Throw.
            var rawDataId = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // A strategy of None means Npgsql sets up no identity or serial column, so Id comes
            // only from the client-side generator above.
            rawDataId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Animation and Rotation are single bytes whose sentinel is 0, and neither sets
            // valueGenerated.
            var animation = runtimeEntityType.AddProperty(
                "Animation",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetProperty("Animation", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetField("<Animation>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            animation.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // HeaderId is nullable, so a body may exist without a header, and ValueGenerated.Never
            // stops EF from making up a value; it is filled from the related header through the
            // key set up in CreateForeignKey1.
            var fkRawLetterHeaderId = runtimeEntityType.AddProperty(
                "HeaderId",
                typeof(Guid?),
                propertyInfo: typeof(LetterBody).GetProperty("HeaderId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(LetterBody).GetField("<HeaderId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.Never);
            fkRawLetterHeaderId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var rawLetterBodyMessage = runtimeEntityType.AddProperty(
                "Message",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetProperty("Message", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetField("<Message>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            rawLetterBodyMessage.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var rotation = runtimeEntityType.AddProperty(
                "Rotation",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetProperty("Rotation", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.LetterBody).GetField("<Rotation>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            rotation.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // SenderAppearanceId is nullable and never generated, like HeaderId, and is the
            // dependent side of the one-to-one link in CreateForeignKey2.
            var fkLetterBodySenderAppearanceId = runtimeEntityType.AddProperty(
                "SenderAppearanceId",
                typeof(Guid?),
                propertyInfo: typeof(LetterBody).GetProperty("SenderAppearanceId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(LetterBody).GetField("<SenderAppearanceId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.Never);
            fkLetterBodySenderAppearanceId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key has the single column Id, which CreateForeignKey1 and
            // CreateForeignKey2 look up on their principal types under the same name.
            var key = runtimeEntityType.AddKey(
                new[] { rawDataId });
            runtimeEntityType.SetPrimaryKey(key);

            // A non-unique index on HeaderId, so many bodies can point at the same header.
            var index = runtimeEntityType.AddIndex(
                new[] { fkRawLetterHeaderId });

            // A unique index on SenderAppearanceId, so two bodies can't share one appearance row;
            // PostgreSQL unique indexes still accept several NULLs.
            var index0 = runtimeEntityType.AddIndex(
                new[] { fkLetterBodySenderAppearanceId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Links HeaderId to the principal's Id key, and FindKey needs that key to exist already.
        /// No delete behavior is passed here, unlike CreateForeignKey2.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("HeaderId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType);

            // The navigation sits on the dependent LetterBody and is typed LetterHeader; with
            // fieldInfo null, EF reads and writes it through the RawHeader property.
            var rawHeader = declaringEntityType.AddNavigation("RawHeader",
                runtimeForeignKey,
                onDependent: true,
                typeof(LetterHeader),
                propertyInfo: typeof(LetterBody).GetProperty("RawHeader", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null);
            return runtimeForeignKey;
        }

        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Unique makes this one-to-one, which matches the unique index from Create; Cascade
            // means deleting the appearance row also deletes the body that points at it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SenderAppearanceId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true);

            // RawSenderAppearance is typed AppearanceData and, like RawHeader, has no backing
            // field, so EF uses the property.
            var rawSenderAppearance = declaringEntityType.AddNavigation("RawSenderAppearance",
                runtimeForeignKey,
                onDependent: true,
                typeof(AppearanceData),
                propertyInfo: typeof(LetterBody).GetProperty("RawSenderAppearance", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null);
            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the table name and schema; the null function, SQL query and view entries mean the
        /// type is mapped to a table only.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "LetterBody");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
