/*
 * Builds the runtime Entity Framework Core metadata for a castle siege guild entity stored in the
 * CastleSiegeGuild table of the data schema on PostgreSQL via Npgsql. Create registers the entity
 * type with its seven properties, its primary key on Id and two indexes. CreateForeignKey1 then
 * ties CastleSiegeDataId to the Id key of a principal type and adds the RawGuilds collection on
 * CastleSiegeData, and CreateAnnotations sets the table mapping. Create must run first, since the
 * other two look up or annotate the type it returns, and the principal's Id key must already
 * exist.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForCastleSiegeDataTypedContext
{
    #pragma warning disable 219, 612, 618
    #nullable disable
    /// <summary>
    /// EntityFrameworkInternal marks this as EF Core infrastructure, so it is not meant to be
    /// called directly by application code.
    /// </summary>
    [EntityFrameworkInternal]
    public class CastleSiegeGuildEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the type's internal storage and match what is added: seven
            // AddProperty calls, one key, two indexes here and one foreign key in
            // CreateForeignKey1; keep them in step when adding members.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeGuild",
                typeof(CastleSiegeGuild),
                baseEntityType,
                propertyCount: 7,
                foreignKeyCount: 1,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is filled on insert by the GuidV7 generator whenever it still equals the
            // sentinel. Throw after save means changing a saved key raises an error. PreferField
            // makes EF read and write the backing field rather than the property.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps Npgsql from adding identity or serial generation in the
            // database, so the client-side generator alone supplies the key.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // With no property or field info this is a shadow property: the value lives only in
            // the change tracker. It is nullable, so a guild row can exist without a parent siege
            // record, and it becomes the foreign key column in CreateForeignKey1.
            var castleSiegeDataId = runtimeEntityType.AddProperty(
                "CastleSiegeDataId",
                typeof(Guid?),
                propertyInfo: null,
                fieldInfo: null,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            castleSiegeDataId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GuildId is required and never generated, so callers must set it; the unique index
            // built below allows each guild at most once in this table.
            var guildId = runtimeEntityType.AddProperty(
                "GuildId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetProperty("GuildId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetField("<GuildId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            guildId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Length is capped at 8 characters for the mapped column; the name is also required.
            var guildName = runtimeEntityType.AddProperty(
                "GuildName",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetProperty("GuildName", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetField("<GuildName>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                maxLength: 8);
            guildName.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Since this value is never generated, the false sentinel only marks the default and
            // does not trigger any generation.
            var isAllianceMaster = runtimeEntityType.AddProperty(
                "IsAllianceMaster",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetProperty("IsAllianceMaster", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetField("<IsAllianceMaster>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: false);
            isAllianceMaster.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var score = runtimeEntityType.AddProperty(
                "Score",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetProperty("Score", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetField("<Score>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            score.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Side holds a CastleSiegeJoinSide enum value and is required.
            var side = runtimeEntityType.AddProperty(
                "Side",
                typeof(CastleSiegeJoinSide),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetProperty("Side", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetField("<Side>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            // The sentinel is given in provider terms as byte 0, so the enum is stored as a byte
            // and EF converts this value back to the enum to compare against.
            side.SetSentinelFromProviderValue((byte)0);
            side.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key consists of Id alone.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // A non-unique index on the foreign key speeds loading all guilds of one siege record.
            var index = runtimeEntityType.AddIndex(
                new[] { castleSiegeDataId });

            // Unique on GuildId: inserting a second row with the same guild fails in the database.
            var index0 = runtimeEntityType.AddIndex(
                new[] { guildId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Adds the optional relationship from this entity to its siege data. Both FindProperty
        /// calls use the null-forgiving operator, so Create must already have added
        /// CastleSiegeDataId and the principal must have Id. Cascade means deleting a siege record
        /// deletes its guilds, and required false allows a null foreign key.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeDataId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: false);

            // The navigation sits only on the principal (onDependent false), so a guild has no
            // reference back to its siege data; EF fills the RawGuilds collection through its
            // backing field.
            var rawGuilds = principalEntityType.AddNavigation("RawGuilds",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<CastleSiegeGuild>),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData).GetProperty("RawGuilds", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData).GetField("<RawGuilds>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to table CastleSiegeGuild in schema data. The null function, SQL query
        /// and view entries mean the type is read from that table, not from a view, function or raw
        /// query.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeGuild");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
