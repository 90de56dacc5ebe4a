/*
 * Describes the GameMapDefinition entity to Entity Framework Core at runtime. Create registers the
 * entity type on the model with its eleven properties, primary key and three indexes. The three
 * CreateForeignKey methods then link it to a battle zone, to its owning game configuration and to
 * another map. CreateAnnotations maps it to the GameMapDefinition table in the config schema. The
 * methods are static, share no state and only change the RuntimeModel and RuntimeEntityType
 * objects passed in. The foreign key methods look properties and keys up by name, so Create must
 * already have run for both the declaring and the principal entity type.
 */
#pragma warning disable 219, 162

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Marks the type as an Entity Framework internal API, which EF Core's analyzers flag if
    /// application code uses it directly; it is meant to be reached only through the model that
    /// registers it.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class GameMapDefinitionEntityType
    {
        /// <summary>
        /// Returns the entity type it adds to model, so the caller can later pass it to the foreign
        /// key and annotation methods; baseEntityType stays null unless the caller supplies a
        /// parent type.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // Snapshot change tracking means EF detects edits by comparing against copies of the
            // values taken at load, not through change notifications; propertyCount matches the
            // eleven AddProperty calls below, and derivedTypesCount of 0 says no entity type
            // inherits from this one.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition),
                baseEntityType,
                sharedClrType: false,
                global::Microsoft.EntityFrameworkCore.ChangeTrackingStrategy.Snapshot,
                indexerPropertyInfo: null,
                propertyBag: false,
                null,
                null,
                derivedTypesCount: 0,
                propertyCount: 11,
                0,
                9,
                0,
                0,
                3,
                3,
                0,
                1,
                0);

            // The key is produced on the client when an entity is added, using the generator from
            // GuidV7ValueGeneratorFactory, and afterSaveBehavior Throw makes EF raise an error if
            // code changes Id on an entity that has already been saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // The None strategy keeps the Npgsql provider from using a database identity or
            // sequence for this column, so the value written is the one produced on the client;
            // the same annotation is repeated on every property.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable foreign key to a battle zone; Id, BattleZoneId and SafezoneMapId are looked
            // up on the persistence model class, while the other mapped properties are looked up
            // on the DataModel.Configuration class, and DeclaredOnly requires each to be declared
            // on the type named.
            var battleZoneId = runtimeEntityType.AddProperty(
                "BattleZoneId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition).GetProperty("BattleZoneId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition).GetField("<BattleZoneId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            battleZoneId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Plain int column read and written through the auto-property's backing field; a
            // sentinel of 0 means EF treats 0 as the value that was never set.
            var discriminator = runtimeEntityType.AddProperty(
                "Discriminator",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetProperty("Discriminator", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetField("<Discriminator>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0);
            discriminator.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var expMultiplier = runtimeEntityType.AddProperty(
                "ExpMultiplier",
                typeof(double),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetProperty("ExpMultiplier", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetField("<ExpMultiplier>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0.0);
            expMultiplier.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // GameConfigurationId has neither a CLR property nor a field, so it is a shadow
            // property: its value lives only in EF's change tracker and is filled in from the
            // RawMaps relationship set up in CreateForeignKey2.
            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(global::System.Guid?),
                propertyInfo: null,
                fieldInfo: null,
                nullable: true);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // IntroducedIn is a GameVersion value whose store mapping is not declared in this
            // method, so its not-set value cannot be given as a CLR constant here.
            var introducedIn = runtimeEntityType.AddProperty(
                "IntroducedIn",
                typeof(global::RENVOLOR.DataModel.Configuration.GameVersion),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetProperty("IntroducedIn", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetField("<IntroducedIn>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));
            // The sentinel is given in its stored form, 0, and turned into a GameVersion through
            // the property's mapping, so an entity whose IntroducedIn maps to 0 counts as unset.
            introducedIn.SetSentinelFromProviderValue(0);
            introducedIn.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var isActive = runtimeEntityType.AddProperty(
                "IsActive",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetProperty("IsActive", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetField("<IsActive>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: false);
            isActive.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Name holds a LocalizedString, which the column stores as text through the converter
            // set just below.
            var name = runtimeEntityType.AddProperty(
                "Name",
                typeof(global::RENVOLOR.Interfaces.LocalizedString),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetProperty("Name", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetField("<Name>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));
            // On write the column receives value.Value, with a null Value replaced by an empty
            // text so no NULL reaches the column; on read the stored text is wrapped in a new
            // LocalizedString, so a null Value does not survive a save and reload.
            name.SetValueConverter(new global::Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter<global::RENVOLOR.Interfaces.LocalizedString, string>((global::System.Linq.Expressions.Expression<global::System.Func<global::RENVOLOR.Interfaces.LocalizedString, string>>)(value => value.Value ?? ""), (global::System.Linq.Expressions.Expression<global::System.Func<string, global::RENVOLOR.Interfaces.LocalizedString>>)(value => new global::RENVOLOR.Interfaces.LocalizedString(value)), null));
            // The sentinel is given in stored form and converted back through the converter above,
            // so it matches what a null or empty Name becomes after saving.
            name.SetSentinelFromProviderValue("");
            name.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Number is a 16-bit column; the sentinel is cast to short so it has the same CLR type
            // as the property.
            var number = runtimeEntityType.AddProperty(
                "Number",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetProperty("Number", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetField("<Number>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: (short)0);
            number.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable link to another GameMapDefinition row, made a foreign key by
            // CreateForeignKey3.
            var safezoneMapId = runtimeEntityType.AddProperty(
                "SafezoneMapId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition).GetProperty("SafezoneMapId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition).GetField("<SafezoneMapId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            safezoneMapId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Raw bytes kept in a single nullable column, with no converter, so the array is
            // written and read as is.
            var terrainData = runtimeEntityType.AddProperty(
                "TerrainData",
                typeof(byte[]),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetProperty("TerrainData", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition).GetField("<TerrainData>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            terrainData.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Id alone forms the primary key that the other entities' foreign keys point to when
            // they look up a key on Id.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Unique index on BattleZoneId, so no two maps can point to the same battle zone;
            // PostgreSQL does not treat NULLs as equal in a unique index, so many maps may have no
            // battle zone.
            var index = runtimeEntityType.AddIndex(
                new[] { battleZoneId },
                unique: true);

            // Non-unique index on the shadow configuration key, which lets many maps belong to one
            // configuration.
            var index0 = runtimeEntityType.AddIndex(
                new[] { gameConfigurationId });

            // Non-unique index, so several maps may point to the same safezone map.
            var index1 = runtimeEntityType.AddIndex(
                new[] { safezoneMapId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Builds a one-to-one link from this map's BattleZoneId to the principal's Id; the
        /// navigation type shows the principal is expected to be the BattleZoneDefinition entity
        /// type.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // Cascade delete removes the map when its battle zone is deleted, and unique: true
            // pairs with the unique index from Create to make the link one-to-one.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("BattleZoneId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: true);

            // The navigation lives on the map itself (onDependent) and has no backing field, so EF
            // reads and writes it through the RawBattleZone property.
            var rawBattleZone = declaringEntityType.AddNavigation("RawBattleZone",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.BattleZoneDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition).GetProperty("RawBattleZone", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: null);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links each map to its owning GameConfiguration through the shadow GameConfigurationId
        /// property, as a one-to-many relationship.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // Cascade delete removes every map of a configuration when that configuration is
            // deleted; without unique, many maps may share one configuration.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

            // The collection navigation is added on the principal, not on the map, so the only
            // path from a configuration to its maps is RawMaps, whose backing field is used for
            // access.
            var rawMaps = principalEntityType.AddNavigation("RawMaps",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetProperty("RawMaps", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetField("<RawMaps>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links a map to another map of the same entity type through SafezoneMapId, so
        /// declaringEntityType and principalEntityType are expected to be the same instance.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey3(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // No delete behavior is passed, so the method's default applies instead of cascade,
            // and deleting a map does not delete the maps that name it as their safezone.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SafezoneMapId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType);

            // The navigation sits on the dependent map and is reached through the RawSafezoneMap
            // property, since no backing field is given.
            var rawSafezoneMap = declaringEntityType.AddNavigation("RawSafezoneMap",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition).GetProperty("RawSafezoneMap", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: null);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Adds the relational mapping annotations; the null entries show the type is mapped to
        /// neither a function, a SQL query nor a view.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Places the table in the config schema rather than the database's default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // The table name equals the CLR type name, so renaming the class does not rename the
            // table.
            runtimeEntityType.AddAnnotation("Relational:TableName", "GameMapDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
