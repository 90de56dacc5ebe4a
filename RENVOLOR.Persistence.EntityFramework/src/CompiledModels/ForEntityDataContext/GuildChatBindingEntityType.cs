/*
 * Describes the GuildChatBinding entity to Entity Framework Core at run time, without building it
 * from conventions. Create registers the entity type in the given RuntimeModel with its nine
 * properties, its primary key on Id and two unique indexes. CreateForeignKey1 then ties GuildId to
 * the Id key of a principal entity type. CreateAnnotations maps the type to the GuildChatBinding
 * table in the "data" schema. Create must run before CreateForeignKey1, because that method finds
 * GuildId by name on the entity type Create returned.
 */
using System;
using System.Reflection;
using RENVOLOR.DataModel.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Holds only static methods and keeps no state of its own; everything it builds is stored on
    /// the RuntimeModel or entity types passed in.
    /// </summary>
    [EntityFrameworkInternal]
    public class GuildChatBindingEntityType
    {
        /// <summary>
        /// The capacities passed to AddEntityType must match what is added afterwards: nine
        /// AddProperty calls, one key, two AddIndex calls and the single foreign key from
        /// CreateForeignKey1. baseEntityType is passed through unchanged, and its default of null
        /// means the entity has no base type.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GuildChatBinding",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GuildChatBinding),
                baseEntityType,
                propertyCount: 9,
                foreignKeyCount: 1,
                unnamedIndexCount: 2,
                namedIndexCount: 0,
                keyCount: 1);

            // A value is generated on add by the factory's generator when Id still equals its
            // sentinel. PropertySaveBehavior.Throw makes changing Id after the row is saved an
            // error. PreferField means EF reads and writes the auto-property backing field instead
            // of calling the property accessors, and the same holds for every property below.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(GuildChatBinding).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GuildChatBinding).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // Strategy None means Npgsql sets up no identity or serial column, so Id values come
            // only from the generator above. Each property in this method gets the same
            // annotation.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // BoundAt is never generated. If the caller does not set it, the default DateTime
            // value, which is also the sentinel, is saved as it stands.
            var boundAt = runtimeEntityType.AddProperty(
                "BoundAt",
                typeof(DateTime),
                propertyInfo: typeof(GuildChatBinding).GetProperty("BoundAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GuildChatBinding).GetField("<BoundAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));
            boundAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // BoundBy is the only property marked nullable. ExternalChannelId, ExternalServerId
            // and Provider are also strings but leave nullable at its default, so they are
            // required columns.
            var boundBy = runtimeEntityType.AddProperty(
                "BoundBy",
                typeof(string),
                propertyInfo: typeof(GuildChatBinding).GetProperty("BoundBy", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GuildChatBinding).GetField("<BoundBy>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                afterSaveBehavior: PropertySaveBehavior.Save,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField);
            boundBy.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ExternalChannelId is part of the unique index on (Provider, ExternalChannelId)
            // declared below.
            var externalChannelId = runtimeEntityType.AddProperty(
                "ExternalChannelId",
                typeof(string),
                propertyInfo: typeof(GuildChatBinding).GetProperty("ExternalChannelId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GuildChatBinding).GetField("<ExternalChannelId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField);
            externalChannelId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var externalServerId = runtimeEntityType.AddProperty(
                "ExternalServerId",
                typeof(string),
                propertyInfo: typeof(GuildChatBinding).GetProperty("ExternalServerId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GuildChatBinding).GetField("<ExternalServerId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField);
            externalServerId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GuildId has no generation of its own. CreateForeignKey1 finds this property by name
            // and makes it the dependent side of a required relationship.
            var guildId = runtimeEntityType.AddProperty(
                "GuildId",
                typeof(Guid),
                propertyInfo: typeof(GuildChatBinding).GetProperty("GuildId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GuildChatBinding).GetField("<GuildId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            guildId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The sentinel false is also the CLR default, so an unset IsHosted is saved as false.
            var isHosted = runtimeEntityType.AddProperty(
                "IsHosted",
                typeof(bool),
                propertyInfo: typeof(GuildChatBinding).GetProperty("IsHosted", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GuildChatBinding).GetField("<IsHosted>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false);
            isHosted.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var provider = runtimeEntityType.AddProperty(
                "Provider",
                typeof(string),
                propertyInfo: typeof(GuildChatBinding).GetProperty("Provider", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GuildChatBinding).GetField("<Provider>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField);
            provider.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Scope is typed as the GuildChatScope enum. Its sentinel is set separately below,
            // from the stored value.
            var scope = runtimeEntityType.AddProperty(
                "Scope",
                typeof(GuildChatScope),
                propertyInfo: typeof(GuildChatBinding).GetProperty("Scope", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GuildChatBinding).GetField("<Scope>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                valueGenerated: ValueGenerated.Never,
                propertyAccessMode: PropertyAccessMode.PreferField);
            // The sentinel is given as the stored value 0 rather than as an enum member, and is
            // converted to the model value when needed.
            scope.SetSentinelFromProviderValue(0);
            scope.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key consists of Id alone.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each Provider and ExternalChannelId pair may appear in only one row. For example, a
            // second binding with the same Provider and channel is rejected even when its GuildId
            // differs.
            var index = runtimeEntityType.AddIndex(
                new[] { provider, externalChannelId },
                unique: true);

            // Each guild can hold at most one binding per Scope and Provider pair. A second row
            // with the same GuildId, Scope and Provider violates this index.
            var index0 = runtimeEntityType.AddIndex(
                new[] { guildId, scope, provider },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Call this after Create has run for the declaring type and the principal type has a key
        /// on its Id property, because both are looked up by name here. Cascade means deleting the
        /// principal row also deletes its bindings. required: true means every binding's GuildId
        /// must point at an existing principal row.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GuildId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true,
                ownership: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Only the schema and table name carry values here. The function, SQL query and view
        /// annotations are set to null, so the entity maps to the data.GuildChatBinding table
        /// alone.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "GuildChatBinding");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
