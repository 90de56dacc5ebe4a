/*
 * Describes to Entity Framework Core how castle siege guild registrations map to a PostgreSQL
 * table. Create adds the entity type with its five properties, a primary key on Id and a unique
 * index on GuildId. CreateAnnotations then sets the table name and schema on that same entity
 * type. Both are called in that order by the context model's Initialize, before the model is
 * finalized, and neither keeps any state of its own.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForCastleSiegeGuildRegistrationTypedContext
{
    /// <summary>
    /// Holds only static members; the EntityFrameworkInternal attribute marks it as EF Core
    /// infrastructure rather than something application code calls.
    /// </summary>
    [EntityFrameworkInternal]
    public class CastleSiegeGuildRegistrationEntityType
    {
        /// <summary>
        /// Registers the entity type on the given model and returns it so the caller can pass it on
        /// to CreateAnnotations. The counts given to AddEntityType (five properties, one unnamed
        /// index, one key) match the AddProperty, AddIndex and AddKey calls below, so they have to
        /// change together.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeGuildRegistration",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeGuildRegistration),
                baseEntityType,
                propertyCount: 5,
                unnamedIndexCount: 1,
                keyCount: 1);

            // EF reads and writes Id through the auto-property's backing field rather than the
            // setter (PreferField). While the entity still holds the sentinel, the GuidV7 factory
            // supplies a value when the entity is added. Because afterSaveBehavior is Throw,
            // changing Id on an entity that has already been saved makes SaveChanges throw.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
            valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // A strategy of None on each property keeps the model-wide IdentityByDefaultColumn
            // default, set in the model's Initialize, from applying to this column; the value
            // comes from the client-side factory instead.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GuildId is never generated by EF, so the caller must set it before saving; unlike
            // Id, it may be changed after the row is saved.
            var guildId = runtimeEntityType.AddProperty(
                "GuildId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetProperty("GuildId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetField("<GuildId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Save,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            guildId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // maxLength 8 limits the column to eight characters, so a guild name of nine or more
            // characters does not fit.
            var guildName = runtimeEntityType.AddProperty(
                "GuildName",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetProperty("GuildName", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetField("<GuildName>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Save,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                maxLength: 8);
            guildName.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Marks and RegistrationOrder are plain ints that EF stores exactly as given, with 0
            // as their sentinel.
            var marks = runtimeEntityType.AddProperty(
                "Marks",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetProperty("Marks", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetField("<Marks>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Save,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            marks.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var registrationOrder = runtimeEntityType.AddProperty(
                "RegistrationOrder",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetProperty("RegistrationOrder", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuildRegistration).GetField("<RegistrationOrder>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Save,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            registrationOrder.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Id alone forms the primary key. SetPrimaryKey needs the key object that AddKey
            // returns, so it has to come after that call.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Unique index on GuildId: each guild can hold at most one registration row, so
            // inserting a second row with the same GuildId fails at the database.
            var index = runtimeEntityType.AddIndex(
                new[] { guildId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Maps the entity to the table CastleSiegeGuildRegistration in the schema data. The null
        /// function, SQL query and view entries mean it is mapped to none of those. This must run
        /// after Create, on the entity type that Create returned.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeGuildRegistration");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
