/*
 * Describes the GuildChatBinding entity to Entity Framework Core's runtime model for PostgreSQL
 * through Npgsql, so the model need not be built by convention at startup. Create registers the
 * entity type on a RuntimeModel, adds its nine mapped properties, sets Id as the primary key and
 * adds two unique indexes, then returns the entity type. CreateAnnotations takes that returned
 * entity type and maps it to the table "GuildChatBinding" in the "data" schema. CreateAnnotations
 * needs the RuntimeEntityType that Create produces. Property metadata is read by reflection from
 * RENVOLOR.DataModel.Entities.GuildChatBinding, which must declare each property as a public
 * auto-property.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class GuildChatBindingEntityType
    {
        /// <summary>
        /// Adds every property before the key and indexes, because AddKey and AddIndex take the
        /// property objects those calls return. An optional base entity type is passed straight to
        /// AddEntityType; passing none registers a root type.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType? baseEntityType = null)
        {
            // The counts presize the entity type's storage and match what follows: nine
            // AddProperty calls, two AddIndex calls without names and one AddKey call. Adding or
            // removing a property or index means changing the matching count.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GuildChatBinding",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GuildChatBinding),
                baseEntityType,
                propertyCount: 9,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is filled on add by a generator from GuidV7ValueGeneratorFactory whenever the
            // instance still holds the sentinel Guid.Empty, so new rows need not set it. With
            // afterSaveBehavior Throw, changing Id on an entity that has already been saved makes
            // SaveChanges throw. FieldDuringConstruction writes the backing field when rows are
            // loaded and goes through the property at other times.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.FieldDuringConstruction,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new global::RENVOLOR.Persistence.EntityFramework.GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps Npgsql from making this column an identity or serial column,
            // leaving Id values to the client-side generator.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // BoundAt is required and never generated. Its sentinel is default(DateTime), year 1
            // with Unspecified kind, the value EF treats as not set.
            var boundAt = runtimeEntityType.AddProperty(
                "BoundAt",
                typeof(global::System.DateTime),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetProperty("BoundAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetField("<BoundAt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.FieldDuringConstruction,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new global::System.DateTime(1, 1, 1, 0, 0, 0, 0, global::System.DateTimeKind.Unspecified));
            boundAt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // BoundBy is the only property that may be null here, so its column is nullable and no
            // sentinel is given.
            var boundBy = runtimeEntityType.AddProperty(
                "BoundBy",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetProperty("BoundBy", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetField("<BoundBy>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.FieldDuringConstruction,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            boundBy.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // ExternalChannelId is a required string. Together with Provider it forms the first
            // unique index below.
            var externalChannelId = runtimeEntityType.AddProperty(
                "ExternalChannelId",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetProperty("ExternalChannelId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetField("<ExternalChannelId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.FieldDuringConstruction,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            externalChannelId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var externalServerId = runtimeEntityType.AddProperty(
                "ExternalServerId",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetProperty("ExternalServerId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetField("<ExternalServerId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.FieldDuringConstruction,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            externalServerId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // GuildId must always be supplied, since it is never generated and Guid.Empty is its
            // sentinel. It is saved on insert, and with no afterSaveBehavior given the library
            // default applies after saving.
            var guildId = runtimeEntityType.AddProperty(
                "GuildId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetProperty("GuildId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetField("<GuildId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.FieldDuringConstruction,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            guildId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // IsHosted is a required bool whose sentinel is false, the default value of the type.
            var isHosted = runtimeEntityType.AddProperty(
                "IsHosted",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetProperty("IsHosted", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetField("<IsHosted>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.FieldDuringConstruction,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                sentinel: false);
            isHosted.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Provider is a required string and belongs to both unique indexes.
            var provider = runtimeEntityType.AddProperty(
                "Provider",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetProperty("Provider", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetField("<Provider>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.FieldDuringConstruction,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            provider.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Scope is stored as the GuildChatScope enum type, mapped through whatever value
            // converter the property uses.
            var scope = runtimeEntityType.AddProperty(
                "Scope",
                typeof(global::RENVOLOR.DataModel.Entities.GuildChatScope),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetProperty("Scope", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GuildChatBinding).GetField("<Scope>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.FieldDuringConstruction,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            // The sentinel is given as the stored value 0 and converted back to the enum, so it is
            // tied to the provider representation rather than to a named enum member.
            scope.SetSentinelFromProviderValue(0);
            scope.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Id alone forms the single key, which then becomes the primary key.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Unique on (Provider, ExternalChannelId): for example, saving a second row with the
            // same provider and channel id as an existing row is rejected by the database with a
            // unique-violation error.
            var index = runtimeEntityType.AddIndex(
                new[] { provider, externalChannelId },
                unique: true);

            // Unique on (GuildId, Scope, Provider): a guild can hold at most one binding for each
            // scope and provider pair, though it may have several when the scope or provider
            // differs.
            var index0 = runtimeEntityType.AddIndex(
                new[] { guildId, scope, provider },
                unique: true);

            // The returned entity type is the one CreateAnnotations expects.
            return runtimeEntityType;
        }

        /// <summary>
        /// Adds only relational annotations; properties, the key and the indexes must already have
        /// been added by Create.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // Null function name, SQL query, view name and view schema mean the entity is mapped
            // to a table only, not to a function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Schema "data" makes the full table name data."GuildChatBinding" in queries and
            // migrations.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "GuildChatBinding");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
