/*
 * Builds the Entity Framework Core runtime metadata for the JewelBankBalance entity, which records
 * a count per account and jewel key. Create registers four properties, a primary key on Id and a
 * unique index on AccountId and JewelKey. CreateForeignKey1 links AccountId to the principal
 * entity's Id. CreateAnnotations maps the entity to a table. Create must run first, because
 * CreateForeignKey1 looks up the AccountId property that it adds.
 */
using System;
using RENVOLOR.DataModel.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.ValueGeneration.Internal;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public class JewelBankBalanceEntityType
    {
        /// <summary>
        /// Adds the entity type to the model and returns it, so the caller can pass it on to
        /// CreateForeignKey1 and CreateAnnotations.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // These counts must match what is added afterwards: the four AddProperty calls, the
            // one key, the one index below, and the one foreign key added later by
            // CreateForeignKey1.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.JewelBankBalance",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.JewelBankBalance),
                baseEntityType,
                propertyCount: 4,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // When a new entity still holds the default Guid, a version 7 Guid is generated on
            // add. Because afterSaveBehavior is Throw, changing Id once the entity is saved causes
            // an error.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(JewelBankBalance).GetProperty("Id", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(JewelBankBalance).GetField("<Id>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // The None strategy means the database does not generate this column; the value comes
            // from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // AccountId is never generated, so the caller must set it before saving; it is the
            // dependent column of the foreign key.
            var accountId = runtimeEntityType.AddProperty(
                "AccountId",
                typeof(Guid),
                propertyInfo: typeof(JewelBankBalance).GetProperty("AccountId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(JewelBankBalance).GetField("<AccountId>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            accountId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Count is a plain int column with no generation, and its CLR default of 0 is the
            // sentinel.
            var count = runtimeEntityType.AddProperty(
                "Count",
                typeof(int),
                propertyInfo: typeof(JewelBankBalance).GetProperty("Count", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(JewelBankBalance).GetField("<Count>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                valueGenerated: ValueGenerated.Never,
                sentinel: 0);
            count.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // JewelKey is limited to 64 characters, which fixes the column length.
            var jewelKey = runtimeEntityType.AddProperty(
                "JewelKey",
                typeof(string),
                propertyInfo: typeof(JewelBankBalance).GetProperty("JewelKey", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(JewelBankBalance).GetField("<JewelKey>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                maxLength: 64,
                sentinel: null);
            jewelKey.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);
            // The unique index on AccountId and JewelKey allows at most one balance row per jewel
            // key per account; for example, a second row for the same account with the same key is
            // rejected by the database.
            var index = runtimeEntityType.AddIndex(
                new[] { accountId, jewelKey },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Must run after Create has added AccountId and after the principal entity has a key on
        /// its Id; otherwise a lookup returns null and AddForeignKey fails. Because the key is
        /// required and cascades, each balance needs an existing principal row and is deleted with
        /// it.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// The null function, SQL query and view entries leave the entity mapped only to the
        /// JewelBankBalance table in the data schema.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "JewelBankBalance");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
