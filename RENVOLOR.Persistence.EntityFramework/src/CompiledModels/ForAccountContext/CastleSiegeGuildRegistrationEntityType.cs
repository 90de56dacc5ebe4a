/*
 * Builds the read-only EF Core runtime metadata for castle siege guild registrations, so the
 * context can skip building its model by convention at startup. Create registers the entity, its
 * five scalar properties, its primary key and one unique index on the model passed in.
 * CreateAnnotations then takes the entity type that Create returned and maps it to a relational
 * table and schema, so Create has to run first.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    using RENVOLOR.Persistence.EntityFramework.Model;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
    using System;
    using System.Reflection;

    [EntityFrameworkInternal]
    public class CastleSiegeGuildRegistrationEntityType
    {
        /// <summary>
        /// Passing a baseEntityType makes this entity a derived type of it. The counts given to
        /// AddEntityType size its storage up front, so they have to match the properties, keys and
        /// indexes added below.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeGuildRegistration",
                typeof(CastleSiegeGuildRegistration),
                baseEntityType,
                propertyCount: 5,
                foreignKeyCount: 0,
                unnamedIndexCount: 1,
                keyCount: 1);

            // The key is produced on the client: on add, EF Core calls the factory's Create when
            // Id still equals the sentinel, meaning unset. PropertySaveBehavior.Throw makes any
            // change to Id after the entity has been saved raise an error instead of being
            // written.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None stops Npgsql from making this column an identity or serial column,
            // which leaves key generation to the client generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GuildId is kept in a variable because the unique index below is built on it.
            var guildId = runtimeEntityType.AddProperty(
                "GuildId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetProperty("GuildId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetField("<GuildId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            guildId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GuildName is limited to 8 characters, which the database column length will reflect.
            runtimeEntityType.AddProperty(
                "GuildName",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetProperty("GuildName", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetField("<GuildName>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                maxLength: 8).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Marks and RegistrationOrder are plain integers with no generated value; for example,
            // an entity saved with Marks left at 0 stores 0 as given.
            runtimeEntityType.AddProperty(
                "Marks",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetProperty("Marks", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetField("<Marks>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            runtimeEntityType.AddProperty(
                "RegistrationOrder",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetProperty("RegistrationOrder", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetField("<RegistrationOrder>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0).AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Id is the only column in the primary key, so every row is identified by its
            // client-generated Guid.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The index is unique and left unnamed. Saving a second registration with the same
            // GuildId fails in the database, which limits each guild to one row.
            var index = runtimeEntityType.AddIndex(
                new[] { guildId },
                name: null,
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Annotations marked null state that the entity maps to no function, SQL query or view.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The table lives in the "data" schema rather than the database default, so raw SQL
            // against it must qualify the name with that schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeGuildRegistration");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
