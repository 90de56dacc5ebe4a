/*
 * Describes the ItemOption entity to Entity Framework Core's runtime model so the model does not
 * have to be built from configuration at startup. Create registers the entity's five properties,
 * its primary key and two indexes. CreateForeignKey1 and CreateForeignKey2 then link it to an
 * option type and to a power-up definition. CreateAnnotations maps it to the ItemOption table in
 * the config schema. Create must run before the foreign-key methods, because those look up the
 * OptionTypeId and PowerUpDefinitionId properties that Create adds.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    #pragma warning disable 219, 612, 618
    #nullable disable

    using System;
    using System.Text.Json;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Storage;
    using Microsoft.EntityFrameworkCore.Storage.Json;
    using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
    using Microsoft.EntityFrameworkCore.ChangeTracking;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

    /// <summary>
    ///     The entity type ItemOption.
    /// </summary>
    [EntityFrameworkInternal]
    public class ItemOptionEntityType
    {
        /// <summary>
        /// Returns the registered entity type, which callers pass on to the foreign-key and
        /// annotation methods below; baseEntityType is null unless a caller supplies one.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts pre-size the entity's collections and match what this class adds: five
            // properties, two navigations, two foreign keys, two indexes and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemOption",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemOption),
                baseEntityType,
                propertyCount: 5,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is filled in by a GUID v7 generator when an entity is added, so new rows get
            // their key on the client. Because afterSaveBehavior is Throw, changing Id once it has
            // been saved raises an error.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemOption).GetProperty("Id", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemOption).GetField("<Id>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));

            // The None strategy stops Npgsql from giving the column a database-side identity or
            // serial default; the value comes from the generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Number and SubOptionType are read from
            // RENVOLOR.DataModel.Configuration.Items.ItemOption rather than the persistence type.
            // With DeclaredOnly, reflection finds a member only on the type that declares it.
            var number = runtimeEntityType.AddProperty(
                "Number",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemOption).GetProperty("Number", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemOption).GetField("<Number>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0);

            number.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // OptionTypeId is a nullable Guid, so an item option may have no option type.
            var optionTypeId = runtimeEntityType.AddProperty(
                "OptionTypeId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemOption).GetProperty("OptionTypeId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemOption).GetField("<OptionTypeId>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);

            optionTypeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var powerUpDefinitionId = runtimeEntityType.AddProperty(
                "PowerUpDefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemOption).GetProperty("PowerUpDefinitionId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemOption).GetField("<PowerUpDefinitionId>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);

            powerUpDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var subOptionType = runtimeEntityType.AddProperty(
                "SubOptionType",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemOption).GetProperty("SubOptionType", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemOption).GetField("<SubOptionType>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0);

            subOptionType.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The single-column key on Id becomes the primary key.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // This non-unique index on OptionTypeId backs the foreign key built in
            // CreateForeignKey1, so many item options may share one option type.
            var index = runtimeEntityType.AddIndex(
                new[] { optionTypeId });

            // This index is unique, so at most one item option can point at a given power-up
            // definition. Rows with a null PowerUpDefinitionId are not limited by it.
            var index0 = runtimeEntityType.AddIndex(
                new[] { powerUpDefinitionId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Links OptionTypeId to the principal's Id key. It needs Create to have run on both entity
        /// types first, otherwise the FindProperty or FindKey lookups return null.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // The null-forgiving operators assume the lookups succeed. A missing property or key
            // would pass null into AddForeignKey rather than fail at the lookup itself.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("OptionTypeId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType);

            // The navigation lives on the dependent ItemOption side. Because fieldInfo is null, it
            // is read and written only through the RawOptionType property.
            var rawOptionType = declaringEntityType.AddNavigation("RawOptionType",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemOption).GetProperty("RawOptionType", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: null);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links PowerUpDefinitionId to the principal's Id as a one-to-one relationship, matching
        /// the unique index from Create.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // With Cascade, deleting a power-up definition also deletes the item option that
            // references it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("PowerUpDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true);

            var rawPowerUpDefinition = declaringEntityType.AddNavigation("RawPowerUpDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemOption).GetProperty("RawPowerUpDefinition", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: null);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the relational mapping that decides which table the entity's rows are read from and
        /// written to.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query and view entries leave the entity mapped to a plain table.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Combined with the table name below, rows live in config.ItemOption.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemOption");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
