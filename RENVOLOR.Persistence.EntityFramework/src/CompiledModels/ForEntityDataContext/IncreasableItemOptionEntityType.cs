/*
 * Builds the read-only Entity Framework Core runtime metadata for the persisted increasable item
 * option: its eight scalar properties, its primary key, its indexes, three foreign keys and the
 * relational table mapping used with PostgreSQL through Npgsql. Create must run first, because
 * each CreateForeignKey method finds its columns by name on the entity type that Create returned.
 * Those methods also need the principal entity types to exist already with a key on their Id
 * property. CreateAnnotations then attaches the table and schema names to the same entity type.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Marked as internal to Entity Framework; the model wiring calls these static methods, and
    /// application code is not expected to call them.
    /// </summary>
    [EntityFrameworkInternal]
    public class IncreasableItemOptionEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts are capacity hints for the members added below, for example the eight
            // AddProperty calls that follow.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption),
                baseEntityType,
                propertyCount: 8,
                navigationCount: 3,
                foreignKeyCount: 3,
                unnamedIndexCount: 3,
                keyCount: 1);

            // The property and its backing field are read from the persistence model type, so
            // reads and writes bypass no accessor that EF does not know about.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption).GetProperty("Id", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // Strategy None stops Npgsql from making this an identity or serial column, so keys
            // come from the client-side generator, not the database.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // With no CLR property or field, EF keeps this as a shadow property; it exists only in
            // the change tracker and the table, and CreateForeignKey1 uses it as the foreign key.
            var itemOptionDefinitionId = runtimeEntityType.AddProperty(
                "ItemOptionDefinitionId",
                typeof(Guid?),
                propertyInfo: null,
                fieldInfo: null,
                nullable: true);
            itemOptionDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // LevelType and Weight are bound to members declared on the data-model
            // IncreasableItemOption type, not on the persistence type that owns Id.
            var levelType = runtimeEntityType.AddProperty(
                "LevelType",
                typeof(global::RENVOLOR.DataModel.Configuration.Items.LevelType),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption).GetProperty("LevelType", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption).GetField("<LevelType>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            // The sentinel is given in provider terms, so the stored value 0 is converted back to
            // the enum type to mark the unset state.
            levelType.SetSentinelFromProviderValue(0);
            levelType.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Number and SubOptionType are bound to members declared on the ItemOption base type.
            var number = runtimeEntityType.AddProperty(
                "Number",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemOption).GetProperty("Number", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemOption).GetField("<Number>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            number.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var optionTypeId = runtimeEntityType.AddProperty(
                "OptionTypeId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption).GetProperty("OptionTypeId", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption).GetField("<OptionTypeId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            optionTypeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var powerUpDefinitionId = runtimeEntityType.AddProperty(
                "PowerUpDefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption).GetProperty("PowerUpDefinitionId", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption).GetField("<PowerUpDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            powerUpDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var subOptionType = runtimeEntityType.AddProperty(
                "SubOptionType",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemOption).GetProperty("SubOptionType", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemOption).GetField("<SubOptionType>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            subOptionType.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var weight = runtimeEntityType.AddProperty(
                "Weight",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption).GetProperty("Weight", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption).GetField("<Weight>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            weight.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key has a single column, Id, and it is the only key on this entity.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each foreign key column gets its own index, which speeds joins and cascading deletes
            // from the principal tables.
            var index = runtimeEntityType.AddIndex(
                new[] { itemOptionDefinitionId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { optionTypeId });

            // Unique because the PowerUpDefinitionId foreign key is unique. At most one option row
            // may point at a given power-up definition, while nulls are allowed since the column
            // is nullable.
            var index1 = runtimeEntityType.AddIndex(
                new[] { powerUpDefinitionId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Links ItemOptionDefinitionId to the principal's Id key. Deleting an item option
        /// definition cascades to every option row that points at it.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemOptionDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // The navigation lives on the principal (onDependent false) as the RawPossibleOptions
            // collection of ItemOptionDefinition. This entity gets no reference back to its
            // definition, which matches the shadow foreign key.
            var rawPossibleOptions = principalEntityType.AddNavigation("RawPossibleOptions",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionDefinition).GetProperty("RawPossibleOptions", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionDefinition).GetField("<RawPossibleOptions>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links OptionTypeId to the option type's Id. No delete behavior is passed here, unlike
        /// the other two keys, so the API's default applies instead of Cascade.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("OptionTypeId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType);

            // A reference navigation on the dependent side with no field info, so EF reaches the
            // related option type only through the RawOptionType property.
            var rawOptionType = declaringEntityType.AddNavigation("RawOptionType",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption).GetProperty("RawOptionType", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: null);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Unique together with cascade delete makes this a one-to-one link. Removing the power-up
        /// definition deletes the single option row that refers to it.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("PowerUpDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true);

            // Only this dependent side gets a navigation; the power-up definition gets none for
            // this relationship.
            var rawPowerUpDefinition = declaringEntityType.AddNavigation("RawPowerUpDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption).GetProperty("RawPowerUpDefinition", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: null);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to the IncreasableItemOption table in the config schema. The null
        /// function, query and view entries mean it is read and written only through that table.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "IncreasableItemOption");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
