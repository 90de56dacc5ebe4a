/*
 * Builds Entity Framework Core runtime metadata for the LevelBonus entity, so the model need not
 * be built from configuration at startup. Create registers the four properties, the primary key on
 * Id and an index on ItemLevelBonusTableId. CreateForeignKey1 links that column to the principal
 * table's Id and gives the principal a RawBonusPerLevel collection. CreateAnnotations maps the
 * entity to the LevelBonus table in the config schema. CreateForeignKey1 can only run after
 * Create, because it looks up ItemLevelBonusTableId by name, and after the principal's Id key
 * exists.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class LevelBonusEntityType
    {
        /// <summary>
        /// Returns the entity type so the caller can pass it later to CreateForeignKey1 and
        /// CreateAnnotations; baseEntityType stays null unless a base type is supplied.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts presize the metadata and must match what is added later: four properties,
            // one key, one unnamed index and the one foreign key that CreateForeignKey1 adds.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.LevelBonus",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LevelBonus),
                baseEntityType,
                propertyCount: 4,
                navigationCount: 0,
                skipNavigationCount: 0,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // An Id equal to the sentinel counts as unset, so on add the generator from
            // GuidV7ValueGeneratorFactory supplies one. Because afterSaveBehavior is Throw,
            // changing Id after the entity is saved raises an error.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LevelBonus).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LevelBonus).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                valueGeneratorFactory: new global::RENVOLOR.Persistence.EntityFramework.GuidV7ValueGeneratorFactory().Create);
            // None means no identity or serial column strategy, so the database does not generate
            // this value.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // DeclaredOnly matches only members declared on the named type itself, so
            // AdditionalValue and Level are looked up on the DataModel LevelBonus type, while Id
            // uses the persistence type. EF reads and writes the _additionalValue field directly.
            var additionalValue = runtimeEntityType.AddProperty(
                "AdditionalValue",
                typeof(float),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.LevelBonus).GetProperty("AdditionalValue", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.LevelBonus).GetField("_additionalValue", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: 0f);
            additionalValue.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // This property has no propertyInfo or fieldInfo, so it exists only in EF's metadata
            // and the change tracker. It is nullable, so a level bonus can exist without belonging
            // to a table.
            var itemLevelBonusTableId = runtimeEntityType.AddProperty(
                "ItemLevelBonusTableId",
                typeof(global::System.Guid?),
                nullable: true);
            itemLevelBonusTableId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Level is stored through its auto-property backing field, because the access mode is
            // PreferField.
            var level = runtimeEntityType.AddProperty(
                "Level",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.LevelBonus).GetProperty("Level", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.LevelBonus).GetField("<Level>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: 0);
            level.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key is only Id, so two rows with the same Level are allowed.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The index covers the foreign key column, so finding all bonuses of one table does
            // not need a full scan.
            var index = runtimeEntityType.AddIndex(
                new[] { itemLevelBonusTableId });

            return runtimeEntityType;
        }

        /// <summary>
        /// declaringEntityType must already hold ItemLevelBonusTableId, and principalEntityType
        /// must have a key on Id. Otherwise the null-forgiving lookups return null and
        /// AddForeignKey fails.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // With Cascade, deleting an ItemLevelBonusTable row also deletes its LevelBonus rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemLevelBonusTableId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

            // Because onDependent is false, the navigation belongs to the principal:
            // ItemLevelBonusTable gets RawBonusPerLevel as an ICollection of these entities, and
            // LevelBonus has no reference back.
            principalEntityType.AddNavigation("RawBonusPerLevel",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.LevelBonus>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemLevelBonusTable).GetProperty("RawBonusPerLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemLevelBonusTable).GetField("<RawBonusPerLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

            /// <summary>
            /// Runs separately from Create and only sets relational mapping annotations on an
            /// entity type that already exists.
            /// </summary>
            public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
            {
                // The null function, SQL query and view annotations mean the entity maps only to a
                // table, not to a function, raw query or view.
                runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
                runtimeEntityType.AddAnnotation("Relational:Schema", "config");
                runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
                // Together with the schema above, rows go to config.LevelBonus.
                runtimeEntityType.AddAnnotation("Relational:TableName", "LevelBonus");
                runtimeEntityType.AddAnnotation("Relational:ViewName", null);
                runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
            }

    }
}
