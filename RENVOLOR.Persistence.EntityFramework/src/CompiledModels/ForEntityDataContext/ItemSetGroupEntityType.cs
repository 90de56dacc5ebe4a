/*
 * Builds the Entity Framework Core runtime metadata for the ItemSetGroup entity as a fixed,
 * prebuilt model. Create registers the entity type in the given RuntimeModel with eight scalar
 * properties, a primary key on Id and two indexes. CreateForeignKey1 and CreateForeignKey2 then
 * link it to two principal entity types, and CreateAnnotations maps it to a table and runs the
 * Customize hook. The foreign-key methods find properties and keys by name, so Create must already
 * have run for this type and for each principal before they are called.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public partial class ItemSetGroupEntityType
    {
        /// <summary>
        /// Returns the new entity type so the caller can pass it later to the foreign-key and
        /// annotation methods; baseEntityType stays null unless this type sits in a hierarchy.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts size the entity's internal collections ahead of time: eight AddProperty
            // calls, one key, two indexes and two foreign keys follow. Keep these numbers in step
            // when properties, keys or indexes are added or removed.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup),
                baseEntityType,
                propertyCount: 8,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is filled in when an entity is added while Id still holds the sentinel value,
            // using the factory's Create method. Its value comes from the backing field of the
            // auto-property, because of PreferField. Changing Id after the entity has been saved
            // throws, because afterSaveBehavior is Throw.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new global::RENVOLOR.Persistence.EntityFramework.GuidV7ValueGeneratorFactory().Create,
                jsonValueReaderWriter: null,
                typeMapping: null,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // A strategy of None means PostgreSQL gets no identity or serial column, so the
            // database never generates this value itself; every property below carries the same
            // annotation.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // DeclaredOnly finds only members declared on the exact type named, which is why
            // AlwaysApplies and the other configuration values are looked up on
            // RENVOLOR.DataModel.Configuration.Items.ItemSetGroup rather than on the persistence
            // type.
            var alwaysApplies = runtimeEntityType.AddProperty(
                "AlwaysApplies",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup).GetProperty("AlwaysApplies", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup).GetField("<AlwaysApplies>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                typeMapping: null,
                sentinel: false);
            alwaysApplies.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            var countDistinct = runtimeEntityType.AddProperty(
                "CountDistinct",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup).GetProperty("CountDistinct", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup).GetField("<CountDistinct>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                typeMapping: null,
                sentinel: false);
            countDistinct.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // With no property or field info, GameConfigurationId is a shadow property: EF keeps
            // its value only in its change tracker, so code reads or sets it through the entry API
            // and not through the entity object.
            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: null,
                fieldInfo: null,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                jsonValueReaderWriter: null,
                typeMapping: null,
                sentinel: null);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // A sentinel of 0 matches the int default, so EF treats 0 as "not set" when deciding
            // whether a value was supplied.
            var minimumItemCount = runtimeEntityType.AddProperty(
                "MinimumItemCount",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup).GetProperty("MinimumItemCount", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup).GetField("<MinimumItemCount>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                typeMapping: null,
                sentinel: 0);
            minimumItemCount.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // Name is a LocalizedString on the entity but is stored as a single string column
            // through the converter below.
            var name = runtimeEntityType.AddProperty(
                "Name",
                typeof(global::RENVOLOR.Interfaces.LocalizedString),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup).GetProperty("Name", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup).GetField("<Name>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                typeMapping: null,
                sentinel: null);
            // When writing, the converter stores value.Value, using string.Empty in place of null.
            // When reading, it wraps the column text in a new LocalizedString. For example, a Name
            // whose Value is null is saved as an empty string and comes back as a LocalizedString
            // built from that empty string, so null does not survive the round trip.
            name.SetValueConverter(new global::Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter<global::RENVOLOR.Interfaces.LocalizedString, global::System.String>(
                (global::RENVOLOR.Interfaces.LocalizedString value) =>
                    value.Value ?? string.Empty,
                (global::System.String value) =>
                    new global::RENVOLOR.Interfaces.LocalizedString(value),
                null));
            // The sentinel is given as a provider-side string and turned into a LocalizedString
            // through the converter above, because the model type has no simple constant to use.
            name.SetSentinelFromProviderValue("");
            name.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // OptionsId is nullable and maps to a real property on the persistence type; it is the
            // foreign-key column that CreateForeignKey2 uses.
            var optionsId = runtimeEntityType.AddProperty(
                "OptionsId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup).GetProperty("OptionsId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup).GetField("<OptionsId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                jsonValueReaderWriter: null,
                typeMapping: null,
                sentinel: null);
            optionsId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            var setLevel = runtimeEntityType.AddProperty(
                "SetLevel",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup).GetProperty("SetLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup).GetField("<SetLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                typeMapping: null,
                sentinel: 0);
            setLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key consists of Id alone. Both foreign keys in this file resolve the
            // principal's key the same way, by its Id property.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // These two non-unique indexes cover GameConfigurationId and OptionsId, the two
            // foreign-key columns, so lookups and joins by either column can use an index.
            var index = runtimeEntityType.AddIndex(
                new[] { gameConfigurationId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { optionsId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Makes GameConfigurationId optional, because required is false, so a group may exist
        /// without a configuration. Deleting the principal row cascades to its groups. The
        /// principal passed in must be the GameConfiguration entity type, because the navigation
        /// below reflects on that class.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: false,
                required: false,
                requiredDependent: false,
                ownership: false);

            // The only navigation for this relationship is the RawItemSetGroups collection on the
            // principal side (onDependent false). ItemSetGroup has no reference back, so the link
            // is reached from a group only through the shadow GameConfigurationId.
            principalEntityType.AddNavigation("RawItemSetGroups", runtimeForeignKey, onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetProperty("RawItemSetGroups", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetField("<RawItemSetGroups>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            return runtimeForeignKey;
        }

        /// <summary>
        /// OptionsId points to the principal's Id. ClientSetNull means EF clears OptionsId on
        /// tracked groups when their options principal is deleted; the database itself is not told
        /// to cascade or null the column.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("OptionsId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.ClientSetNull,
                unique: false,
                required: false,
                requiredDependent: false,
                ownership: false);

            // RawOptions is a reference navigation on this entity, typed ItemOptionDefinition.
            // With no field info it is accessed through the property even though PreferField is
            // set.
            declaringEntityType.AddNavigation("RawOptions", runtimeForeignKey, onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup).GetProperty("RawOptions", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: null,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            return runtimeForeignKey;
        }

        /// <summary>
        /// Call this after Create. It maps the entity to the table ItemSetGroup in the config
        /// schema. The null function, SQL query and view annotations mean it is not mapped to any
        /// of those.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemSetGroup");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);

            // Runs last, so any Customize implementation sees all annotations already set and can
            // override them.
            Customize(runtimeEntityType);
        }

        /// <summary>
        /// If no other part of this partial class implements Customize, the C# language removes the
        /// call in CreateAnnotations, so nothing happens.
        /// </summary>
        static partial void Customize(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType);
    }
}
