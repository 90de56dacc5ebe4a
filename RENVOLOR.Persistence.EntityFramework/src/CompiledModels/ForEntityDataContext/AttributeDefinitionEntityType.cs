/*
 * Describes the AttributeDefinition entity to Entity Framework Core at runtime, building its
 * metadata directly instead of discovering it by convention. Create registers the entity type with
 * its five columns, primary key and one index. CreateForeignKey1 then links it to the
 * GameConfiguration entity and adds that side's RawAttributes collection. CreateAnnotations maps
 * it to the "AttributeDefinition" table in the "config" schema. CreateForeignKey1 looks up
 * properties and keys by name, so Create must already have run for both this type and the
 * principal type.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public partial class AttributeDefinitionEntityType
    {
        /// <summary>
        /// Adds the entity type to the model and returns it. An optional base type can be passed
        /// for inheritance, and callers use the returned object when they later call
        /// CreateForeignKey1 and CreateAnnotations.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts size the metadata. Five properties, one key and one index are added
            // below, and the single foreign key is added by CreateForeignKey1.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition),
                baseEntityType,
                propertyCount: 5,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // CLR members are found by reflection on RENVOLOR.AttributeSystem.AttributeDefinition,
            // and DeclaredOnly limits the search to members declared on that exact type. The
            // backing field lets EF set the value without calling the property setter. The key
            // gets its value on add from the factory's Create. Save lets a value the caller
            // supplies be written on insert, and Throw makes any change to the key after saving
            // raise an error.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.AttributeSystem.AttributeDefinition).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.AttributeSystem.AttributeDefinition).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // None tells the PostgreSQL provider not to give this column an identity or serial
            // default, so the value comes from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Description and Designation are optional strings with no value generation, and both
            // can be written on insert and on later updates.
            var description = runtimeEntityType.AddProperty(
                "Description",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.AttributeSystem.AttributeDefinition).GetProperty("Description", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.AttributeSystem.AttributeDefinition).GetField("<Description>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            description.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var designation = runtimeEntityType.AddProperty(
                "Designation",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.AttributeSystem.AttributeDefinition).GetProperty("Designation", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.AttributeSystem.AttributeDefinition).GetField("<Designation>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            designation.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // No property or field info is given, so this is a shadow property. EF tracks its
            // value itself, and it is not stored on the CLR object. It holds the foreign key to
            // GameConfiguration, and null means the row belongs to no configuration.
            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(global::System.Nullable<global::System.Guid>),
                nullable: true);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A nullable float, so a missing value is stored as NULL and not as zero.
            var maximumValue = runtimeEntityType.AddProperty(
                "MaximumValue",
                typeof(global::System.Nullable<float>),
                propertyInfo: typeof(global::RENVOLOR.AttributeSystem.AttributeDefinition).GetProperty("MaximumValue", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.AttributeSystem.AttributeDefinition).GetField("<MaximumValue>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            maximumValue.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key is the Id column alone. It must be created and set before
            // CreateForeignKey1 runs on another type that points at this one.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Unnamed index over the foreign-key column.
            var index = runtimeEntityType.AddIndex(
                new[] { gameConfigurationId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links GameConfigurationId to the principal's Id key. Deleting a GameConfiguration
        /// deletes its AttributeDefinition rows. Because required is false, a row with a null
        /// GameConfigurationId is allowed.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // The null-forgiving operators only silence warnings and do no checks at runtime. Both
            // lookups expect the named properties and the principal key to exist already.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                required: false);

            // Only the principal side gets a navigation: GameConfiguration.RawAttributes, a
            // collection of AttributeDefinition. No reference back to GameConfiguration is added
            // on the dependent side here.
            var rawAttributes = principalEntityType.AddNavigation("RawAttributes",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetProperty("RawAttributes", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetField("<RawAttributes>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Adds relational mapping annotations, then gives the partial Customize hook a chance to
        /// add or change metadata.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // The null entries for function, SQL query and view mark the entity as mapped only to
            // the table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "AttributeDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);

            // Runs after the table mapping, so a Customize body can override those annotations.
            Customize(runtimeEntityType);
        }

        /// <summary>
        /// If no other part of this partial class declares a body, the call in CreateAnnotations is
        /// removed and has no effect.
        /// </summary>
        static partial void Customize(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType);
    }
}
