/*
 * Builds Entity Framework Core runtime metadata for the drop item group entity: its properties,
 * primary key, indexes, foreign keys and table mapping, so the context can use a prebuilt model.
 * Create registers the entity type on the RuntimeModel and returns it. CreateForeignKey1 and
 * CreateForeignKey2 then take that entity and a principal entity and look up properties and keys
 * by name, so they must run after both entities' Create calls. CreateAnnotations adds the
 * relational mapping to the same entity. The counts given to AddEntityType match what the methods
 * below add: 11 properties, 2 foreign keys, 2 unnamed indexes and 1 key.
 */
#pragma warning disable 219, 612, 618
#nullable enable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// A static holder of metadata builders with no state of its own, so each method works only on
    /// the model or entity types passed to it.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class DropItemGroupEntityType
    {
        /// <summary>
        /// Adds the entity under the persistence-model type name, with the optional base type. It
        /// then adds each property with its reflection accessors, followed by the primary key and
        /// two indexes. It returns the entity so the caller can pass it to the foreign-key and
        /// annotation methods.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType? baseEntityType = null)
        {
            // Id and MonsterId are looked up on the persistence type and the rest on the
            // configuration type. Because DeclaredOnly is used, each lookup must name the type
            // that declares the member, or GetProperty and GetField return null.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup),
                baseEntityType,
                propertyCount: 11,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // ValueGenerated.OnAdd with a client-side generator: when an entity is added while Id
            // still equals the empty-Guid sentinel, the factory's Create delegate supplies a new
            // Guid. PropertySaveBehavior.Throw makes EF throw if the key is changed after the row
            // has been saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new global::RENVOLOR.Persistence.EntityFramework.GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None tells Npgsql not to use an identity or serial column, so the key comes
            // only from the client generator above. The same annotation on every later property
            // keeps each of them free of database-side generation.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A plain double with sentinel 0, so EF treats a Chance of 0 as the unset CLR default.
            // The code sets no range, so nothing here keeps the value between 0 and 1.
            var chance = runtimeEntityType.AddProperty(
                "Chance",
                typeof(double),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("Chance", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<Chance>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: 0d);
            chance.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var description = runtimeEntityType.AddProperty(
                "Description",
                typeof(global::RENVOLOR.Interfaces.LocalizedString),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("Description", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<Description>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: null);
            // The LocalizedString is stored as its string Value, and a null Value is written as an
            // empty string. On read the string is wrapped in a new LocalizedString, so a
            // description whose Value was null comes back holding an empty string instead.
            description.SetValueConverter(new global::Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter<global::RENVOLOR.Interfaces.LocalizedString, string>(value => value.Value ?? string.Empty, value => new global::RENVOLOR.Interfaces.LocalizedString((string)value)));
            // The sentinel is given in provider form and runs through the converter set just
            // above, so this call has to come after SetValueConverter.
            description.SetSentinelFromProviderValue("");
            description.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // This and the next property are nullable with no sentinel, so a missing option
            // setting stays null in the column instead of becoming 0.
            var excellentOptionsAddChance = runtimeEntityType.AddProperty(
                "ExcellentOptionsAddChance",
                typeof(float?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("ExcellentOptionsAddChance", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<ExcellentOptionsAddChance>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            excellentOptionsAddChance.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var excellentOptionsMaximumOptionsPerItem = runtimeEntityType.AddProperty(
                "ExcellentOptionsMaximumOptionsPerItem",
                typeof(int?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("ExcellentOptionsMaximumOptionsPerItem", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<ExcellentOptionsMaximumOptionsPerItem>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            excellentOptionsMaximumOptionsPerItem.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A shadow property: with no PropertyInfo or FieldInfo, its value lives only in EF's
            // change tracker. CreateForeignKey1 finds it by this exact name, so renaming it here
            // breaks that lookup.
            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(global::System.Guid?),
                nullable: true,
                sentinel: null);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A nullable byte, so a level is either null or in the range 0 to 255.
            var itemLevel = runtimeEntityType.AddProperty(
                "ItemLevel",
                typeof(byte?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("ItemLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<ItemLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            itemLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A non-nullable enum. The next line sets its unset marker through the numeric
            // provider value 0, which is converted back to the matching enum member.
            var itemType = runtimeEntityType.AddProperty(
                "ItemType",
                typeof(global::RENVOLOR.DataModel.Configuration.SpecialItemType),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("ItemType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<ItemType>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));
            itemType.SetSentinelFromProviderValue(0);
            itemType.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Together with MinimumMonsterLevel below, this is a nullable byte bound. No code here
            // checks that the minimum is at most the maximum.
            var maximumMonsterLevel = runtimeEntityType.AddProperty(
                "MaximumMonsterLevel",
                typeof(byte?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("MaximumMonsterLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<MaximumMonsterLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            maximumMonsterLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var minimumMonsterLevel = runtimeEntityType.AddProperty(
                "MinimumMonsterLevel",
                typeof(byte?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("MinimumMonsterLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<MinimumMonsterLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            minimumMonsterLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Unlike GameConfigurationId, this foreign key has a CLR property and backing field on
            // the persistence type. CreateForeignKey2 looks it up by name.
            var monsterId = runtimeEntityType.AddProperty(
                "MonsterId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup).GetProperty("MonsterId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup).GetField("<MonsterId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            monsterId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone, and this is the only key on the entity.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each foreign-key column gets its own unnamed index: this one on GameConfigurationId
            // and the next on MonsterId.
            var index = runtimeEntityType.AddIndex(
                new[] { gameConfigurationId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { monsterId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links GameConfigurationId to the principal's key on Id. The principal's Id key must
        /// already exist; if it doesn't, FindKey yields null despite the null-forgiving operator.
        /// Cascade means deleting a game configuration deletes its drop item groups.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

            // The collection navigation is added on the principal (onDependent: false) and uses
            // GameConfiguration's property and backing field. The drop item group itself gets no
            // reference back for this relationship.
            var rawDropItemGroups = principalEntityType.AddNavigation("RawDropItemGroups",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetProperty("RawDropItemGroups", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetField("<RawDropItemGroups>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links MonsterId to the monster's key on Id. With ClientSetNull, deleting a tracked
        /// monster makes EF set MonsterId to null on the tracked groups that point to it, instead
        /// of deleting those groups.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MonsterId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.ClientSetNull);

            // A reference navigation on the dependent side. Only a PropertyInfo is given, with no
            // backing field, so EF reads and writes the monster through the property accessors.
            var rawMonster = declaringEntityType.AddNavigation("RawMonster",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup).GetProperty("RawMonster", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to the DropItemGroup table in the config schema. The null function, SQL
        /// query and view annotations leave it mapped to that table only, not to a view, function
        /// or raw query.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "DropItemGroup");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
