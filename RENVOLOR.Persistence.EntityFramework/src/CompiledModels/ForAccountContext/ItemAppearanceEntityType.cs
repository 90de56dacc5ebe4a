/*
 * Registers the ItemAppearance entity with a runtime Entity Framework Core model: five columns, a
 * primary key on Id, one index, a link to AppearanceData and its table. Create builds the entity
 * type and its properties. CreateForeignKey1 then ties the shadow AppearanceDataId column to the
 * principal's Id and adds the RawEquippedItems collection to that principal. CreateAnnotations
 * names the table. The foreign key step looks up properties and keys by name, so Create must
 * already have run for both entities.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class ItemAppearanceEntityType
    {
        public static Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // These counts size the entity's collections up front. The five properties, one key
            // and one index are added in Create, and the foreign key in CreateForeignKey1. The one
            // navigation is JoinedVisibleOptions, added by
            // ItemAppearanceItemOptionTypeEntityType.CreateForeignKey1.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance),
                baseEntityType,
                propertyCount: 5,
                navigationCount: 1,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is filled on add by a generator from GuidV7ValueGeneratorFactory. Throw makes
            // saving a change to Id after it has been stored raise an exception, so a stored row
            // keeps its key.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // None keeps the Npgsql provider from setting up database-side generation for the
            // column, so Id values come only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // With no propertyInfo or fieldInfo this is a shadow property: the class has no member
            // for it, and EF Core tracks its value and sets it from the RawEquippedItems
            // relationship. Being nullable, a row may exist without any AppearanceData.
            var appearanceDataId = runtimeEntityType.AddProperty(
                "AppearanceDataId",
                typeof(global::System.Nullable<global::System.Guid>),
                nullable: true);
            appearanceDataId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // DefinitionId maps through the class property and its backing field, allows null, and
            // gets no relationship in this file.
            var definitionId = runtimeEntityType.AddProperty(
                "DefinitionId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance).GetProperty("DefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance).GetField("<DefinitionId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            definitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // ItemSlot and Level are read through RENVOLOR.DataModel.Entities.ItemAppearance,
            // where they are declared. As bytes they range from 0 to 255.
            var itemSlot = runtimeEntityType.AddProperty(
                "ItemSlot",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemAppearance).GetProperty("ItemSlot", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemAppearance).GetField("<ItemSlot>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            itemSlot.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            var level = runtimeEntityType.AddProperty(
                "Level",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemAppearance).GetProperty("Level", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemAppearance).GetField("<Level>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            level.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Id alone is the primary key, and the option-type join's foreign key finds this key
            // by its Id property.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The unnamed index covers the foreign key column, so fetching all items of one
            // AppearanceData can use it.
            var index = runtimeEntityType.AddIndex(
                new[] { appearanceDataId });

            return runtimeEntityType;
        }

        /// <summary>
        /// The lookups use the null-forgiving operator, so AppearanceDataId, the principal's Id and
        /// its key must already exist when this runs.
        /// </summary>
        public static Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // Cascade deletes the ItemAppearance rows of a deleted AppearanceData, and those
            // deletions cascade on to their option-type join rows. unique false lets many items
            // share one AppearanceData.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AppearanceDataId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: false);

            // onDependent false puts the navigation only on AppearanceData, so ItemAppearance has
            // no property leading back to it.
            var rawEquippedItems = principalEntityType.AddNavigation("RawEquippedItems",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AppearanceData).GetProperty("RawEquippedItems", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AppearanceData).GetField("<RawEquippedItems>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));
            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to table ItemAppearance in schema data; the null entries mean it has no
        /// function, SQL query or view mapping.
        /// </summary>
        public static void CreateAnnotations(Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemAppearance");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
