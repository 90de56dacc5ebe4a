/*
 * Describes to Entity Framework Core how the ItemOptionOfLevel persistence class maps to a
 * PostgreSQL table, as a prebuilt runtime model that needs no convention scan at startup. Create
 * must run first: it registers the entity type with its five properties, its Id key and two
 * indexes. CreateForeignKey1 and CreateForeignKey2 then look those properties up by name and link
 * them to the Id keys of two principal types, which must already have been created.
 * CreateAnnotations places the type in the "config" schema.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Holds only static builders; it keeps no state of its own between calls.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class ItemOptionOfLevelEntityType
    {
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts size the type's storage ahead of time and match what the methods below
            // add. The two foreign keys and the RawPowerUpDefinition navigation are added later by
            // the CreateForeignKey methods. The RawLevelDependentOptions navigation is not counted
            // here because it is added to the principal type.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemOptionOfLevel",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionOfLevel),
                baseEntityType,
                derivedTypesCount: 0,
                propertyCount: 5,
                navigationCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // The key is read and written through its auto-property backing field because access
            // mode is PreferField. Throw as after-save behaviour means that changing Id on an
            // entity that is already saved raises an exception on SaveChanges. An Id equal to the
            // sentinel counts as unset, so on add the value comes from the generator made by
            // GuidV7ValueGeneratorFactory.
            var Id = runtimeEntityType.AddProperty(
                "Id",
                typeof(System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionOfLevel).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionOfLevel).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));

            // Strategy None stops Npgsql from setting up identity or serial generation for the
            // column, so key values come only from the client-side generator above.
            Id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // No CLR property or field is given, so this is a shadow property. EF Core keeps its
            // value in the change tracker, and it holds the foreign key that CreateForeignKey1
            // adds. A null value leaves the row without a parent option.
            var IncreasableItemOptionId = runtimeEntityType.AddProperty(
                "IncreasableItemOptionId",
                typeof(global::System.Guid?),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            IncreasableItemOptionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The reflection lookup targets the DataModel ItemOptionOfLevel type because
            // DeclaredOnly finds Level only on the class that declares it. The entity class
            // inherits it from there. A sentinel of 0 only marks the CLR default; since the value
            // is never generated, 0 is stored as given.
            var Level = runtimeEntityType.AddProperty(
                "Level",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel).GetProperty("Level", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel).GetField("<Level>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                sentinel: 0);
            Level.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Unlike the parent link, this foreign key is a real CLR property, so code can read it
            // without loading the related PowerUpDefinition.
            var PowerUpDefinitionId = runtimeEntityType.AddProperty(
                "PowerUpDefinitionId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionOfLevel).GetProperty("PowerUpDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionOfLevel).GetField("<PowerUpDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            PowerUpDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Mapped like Level: it is declared on the DataModel base type, stored as written and
            // never generated.
            var RequiredItemLevel = runtimeEntityType.AddProperty(
                "RequiredItemLevel",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel).GetProperty("RequiredItemLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel).GetField("<RequiredItemLevel>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                sentinel: 0);
            RequiredItemLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key has Id as its only column. The CreateForeignKey methods only ever
            // look up keys on the principal types, not this one.
            var key = runtimeEntityType.AddKey(
                new[] { Id });
            runtimeEntityType.SetPrimaryKey(key);

            // This index is not unique, so many level rows can share one parent option, for
            // example one row each for levels 1, 2 and 3.
            var index = runtimeEntityType.AddIndex(
                new[] { IncreasableItemOptionId });

            // Being unique, this index allows at most one row per PowerUpDefinitionId. PostgreSQL
            // treats nulls as distinct in unique indexes by default, so many rows may still leave
            // it null.
            var index0 = runtimeEntityType.AddIndex(
                new[] { PowerUpDefinitionId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Builds a many-to-one link from this type's IncreasableItemOptionId to the principal's Id
        /// key. With Cascade, deleting an IncreasableItemOption also deletes all its level rows.
        /// The `!` operators assume the Id property and key already exist on the principal; if
        /// either lookup found nothing, AddForeignKey would receive null.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("IncreasableItemOptionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: false);
            // The only navigation for this link is the RawLevelDependentOptions collection on the
            // principal (onDependent is false). A level row therefore has no property leading back
            // to its parent beyond the shadow key. The collection loads lazily when first read,
            // because eagerLoaded is false.
            var rawLevelDependentOptions = principalEntityType.AddNavigation("RawLevelDependentOptions",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionOfLevel>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption).GetProperty("RawLevelDependentOptions", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption).GetField("<RawLevelDependentOptions>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);
            // The key is returned for the caller that wires the whole model together; the local
            // navigation variable is not used after it is added.
            return runtimeForeignKey;
        }

        /// <summary>
        /// unique is true, so this link is one-to-one: at most one level row per PowerUpDefinition,
        /// matching the unique index from Create. With Cascade, deleting the PowerUpDefinition
        /// deletes the level row that refers to it.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("PowerUpDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: true);
            // This navigation sits on the dependent side, so a level row can reach its
            // PowerUpDefinition. Unlike the other members, it is given no backing field. It is not
            // eager-loaded and can load lazily on first access.
            var rawPowerUpDefinition = declaringEntityType.AddNavigation("RawPowerUpDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionOfLevel).GetProperty("RawPowerUpDefinition", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);
            // Returned the same way as CreateForeignKey1 for the caller that assembles the model.
            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the relational mapping once the structure exists. Nulls for function, SQL query,
        /// view and view schema mean the type maps only to a table, not to a view, function or raw
        /// query.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The schema and table name decide the SQL target, here config."ItemOptionOfLevel".
            // Changing either one means the database must be migrated to match.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemOptionOfLevel");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
