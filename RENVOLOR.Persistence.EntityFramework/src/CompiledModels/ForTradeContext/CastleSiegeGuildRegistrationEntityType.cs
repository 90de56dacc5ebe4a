/*
 * Describes to EF Core, at runtime, how a castle siege guild registration row is stored in
 * PostgreSQL. Create registers the entity type with its five properties, makes Id the primary key
 * and puts a unique index on GuildId. CreateAnnotations then takes the type that Create returned
 * and maps it to a table in the "data" schema. Because CreateAnnotations needs that returned type,
 * Create runs first.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using RENVOLOR.DataModel.Entities;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public class CastleSiegeGuildRegistrationEntityType
    {
        /// <summary>
        /// Returns the registered type. A null baseEntityType means the entity has no parent type
        /// in an inheritance hierarchy.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model,
 RuntimeEntityType baseEntityType = null)
        {
            // The property, index and key counts match what is added below: five properties, one
            // unnamed index and one key. Change them together when properties are added or
            // removed.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeGuildRegistration",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeGuildRegistration),
                baseEntityType,
                propertyCount: 5,
                unnamedIndexCount: 1,
                keyCount: 1);

            // PreferField makes EF read and write the backing field instead of the property
            // accessor. When a new entity's Id still equals the sentinel on insert, EF fills it
            // from the GUID v7 generator. Throw makes any change to the key after saving raise an
            // exception.
            var id = runtimeEntityType.AddProperty("Id", typeof(Guid),
                propertyInfo: typeof(CastleSiegeGuildRegistration).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeGuildRegistration).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // None keeps the column from being an identity or serial column, so the key value
            // comes only from the client-side generator.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GuildId has no value generation, so the caller must set it before saving.
            var guildId = runtimeEntityType.AddProperty("GuildId", typeof(Guid),
                propertyInfo: typeof(CastleSiegeGuildRegistration).GetProperty("GuildId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeGuildRegistration).GetField("<GuildId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            guildId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // maxLength 8 caps the column length, so a nine-character guild name exceeds the
            // column.
            var guildName = runtimeEntityType.AddProperty("GuildName", typeof(string),
                propertyInfo: typeof(CastleSiegeGuildRegistration).GetProperty("GuildName", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeGuildRegistration).GetField("<GuildName>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                maxLength: 8);
            guildName.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Marks and RegistrationOrder are plain integers with no value generation. Their
            // sentinel is 0.
            var marks = runtimeEntityType.AddProperty("Marks", typeof(int),
                propertyInfo: typeof(CastleSiegeGuildRegistration).GetProperty("Marks", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeGuildRegistration).GetField("<Marks>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            marks.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var registrationOrder = runtimeEntityType.AddProperty("RegistrationOrder", typeof(int),
                propertyInfo: typeof(CastleSiegeGuildRegistration).GetProperty("RegistrationOrder", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeGuildRegistration).GetField("<RegistrationOrder>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            registrationOrder.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Because the index is unique, saving a second registration with the same GuildId
            // fails with a uniqueness violation in the database.
            var index = runtimeEntityType.AddIndex(
                new[] { guildId }, unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Adds the relational mapping for the type returned by Create.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view entries mean the entity maps only to the table
            // named below, not to a function, query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeGuildRegistration");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
