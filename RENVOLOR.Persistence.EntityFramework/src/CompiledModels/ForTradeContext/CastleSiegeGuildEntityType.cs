/*
 * Describes, for Entity Framework Core with the Npgsql provider, how a castle siege guild row is
 * stored, so the runtime model can be assembled without building it by convention at startup.
 * Create registers the entity with its seven properties, primary key and two indexes.
 * CreateForeignKey1 then links the entity to a principal entity through the CastleSiegeDataId
 * column and adds the principal's RawGuilds collection navigation. CreateAnnotations maps the
 * entity to the CastleSiegeGuild table in the data schema. CreateForeignKey1 must run after
 * Create, because it looks up the CastleSiegeDataId property by name and dereferences the result
 * with the null-forgiving operator.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public class CastleSiegeGuildEntityType
    {
        /// <summary>
        /// The counts passed to AddEntityType must match what is added below: seven AddProperty
        /// calls, one key, two indexes, and the single foreign key added later by
        /// CreateForeignKey1.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeGuild",
                typeof(CastleSiegeGuild),
                baseEntityType,
                propertyCount: 7,
                foreignKeyCount: 1,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id gets a value from the GUID v7 generator when an entity is added while Id still
            // equals the empty-Guid sentinel. PropertySaveBehavior.Throw makes any change to Id
            // after the row is saved raise an error.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetProperty("Id", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With strategy None, Npgsql creates no identity or serial column, so the key always
            // comes from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // No CLR property or field is given, so CastleSiegeDataId is a shadow property that
            // exists only in the model and the change tracker. It is nullable, so a guild row can
            // exist without a parent.
            var castleSiegeDataListItemId = runtimeEntityType.AddProperty(
                "CastleSiegeDataId",
                typeof(Guid?),
                propertyInfo: null,
                fieldInfo: null,
                nullable: true);
            castleSiegeDataListItemId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GuildId has no value generation, and the empty Guid only marks it as unset. The
            // caller has to supply a real guild id.
            var guildId = runtimeEntityType.AddProperty(
                "GuildId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetProperty("GuildId", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetField("<GuildId>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            guildId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The column length is limited to 8 characters, so longer names cannot be stored in
            // this column.
            var guildName = runtimeEntityType.AddProperty(
                "GuildName",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetProperty("GuildName", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetField("<GuildName>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                maxLength: 8);
            guildName.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var isAllianceMaster = runtimeEntityType.AddProperty(
                "IsAllianceMaster",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetProperty("IsAllianceMaster", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetField("<IsAllianceMaster>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                sentinel: false);
            isAllianceMaster.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var score = runtimeEntityType.AddProperty(
                "Score",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetProperty("Score", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetField("<Score>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                sentinel: 0);
            score.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var side = runtimeEntityType.AddProperty(
                "Side",
                typeof(RENVOLOR.DataModel.Configuration.CastleSiegeJoinSide),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetProperty("Side", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegeGuild).GetField("<Side>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance));
            // The sentinel is given as the stored byte 0, not as an enum member. The provider-side
            // value for Side is therefore a byte, and a stored 0 counts as not set.
            side.SetSentinelFromProviderValue(((byte?)0));
            side.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key is built on the Id property alone, so each row is identified only by its
            // generated Guid.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // This non-unique index speeds up loading all guild rows that belong to one
            // CastleSiegeDataId.
            var index = runtimeEntityType.AddIndex(
                new[] { castleSiegeDataListItemId });

            // Because this index is unique, two rows with the same GuildId cannot exist. A second
            // insert for the same guild fails in the database.
            var index0 = runtimeEntityType.AddIndex(
                new[] { guildId },
                unique: true);

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // The foreign key points at the principal's key on Id. It is optional, so a null
            // CastleSiegeDataId is allowed, yet with DeleteBehavior.Cascade, deleting the
            // principal also deletes its guild rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeDataId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                ownership: false,
                unique: false,
                required: false,
                requiredDependent: false);

            // The navigation exists only on the principal side (onDependent false), so a guild row
            // has no reference back to its parent. It is reached only through the principal's
            // RawGuilds collection.
            var rawGuilds = principalEntityType.AddNavigation("RawGuilds",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<CastleSiegeGuild>),
                propertyInfo: typeof(CastleSiegeData).GetProperty("RawGuilds", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(CastleSiegeData).GetField("<RawGuilds>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance));
            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The null function, query and view annotations mean the entity maps only to the
            // CastleSiegeGuild table in the data schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeGuild");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
