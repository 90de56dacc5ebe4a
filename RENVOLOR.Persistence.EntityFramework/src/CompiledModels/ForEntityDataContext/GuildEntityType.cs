/*
 * Describes the Guild entity to EF Core's runtime model so the context can load a prebuilt model
 * instead of building one by convention. Create registers the seven scalar properties, the primary
 * key and three indexes. CreateForeignKey1 and CreateForeignKey2 then link AllianceGuildId and
 * HostilityId to a principal's Id, adding one navigation each, and CreateAnnotations maps the type
 * to a table. The foreign-key methods look properties and keys up by name with null-forgiving
 * operators, so Create must already have run on both entity types.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// EF Core treats types marked this way as internal API, meant for its runtime model wiring
    /// rather than for application code.
    /// </summary>
    [EntityFrameworkInternal]
    public class GuildEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // The counts let the runtime entity type size its member collections up front, before
            // the members below are added.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.Guild",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.Guild),
                baseEntityType,
                propertyCount: 7,
                foreignKeyCount: 2,
                unnamedIndexCount: 3,
                keyCount: 1,
                navigationCount: 3,
                skipNavigationCount: 0,
                servicePropertyCount: 0,
                namedIndexCount: 0,
                derivedTypesCount: 0);
            // Id is looked up on RENVOLOR.DataModel.Entities.Guild while other members use
            // Model.Guild or Interfaces.Guild, because DeclaredOnly finds a member only on the
            // type that declares it. PreferField makes EF read and write the auto-property's
            // backing field directly. While Id still equals the sentinel, an added entity gets a
            // value from the factory's generator. Once the entity is saved, any change to Id
            // throws.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Guild).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Guild).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None stops Npgsql from adding identity or serial generation, so Id values
            // come from the client-side generator rather than the database.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A null AllianceGuildId means no related guild; the column backs the first foreign
            // key and gets its own index below.
            var allianceGuildId = runtimeEntityType.AddProperty(
                "AllianceGuildId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Guild).GetProperty("AllianceGuildId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Guild).GetField("<AllianceGuildId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            allianceGuildId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var hostilityId = runtimeEntityType.AddProperty(
                "HostilityId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Guild).GetProperty("HostilityId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Guild).GetField("<HostilityId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            hostilityId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A nullable byte array, which Npgsql stores as bytea.
            var logo = runtimeEntityType.AddProperty(
                "Logo",
                typeof(byte[]),
                propertyInfo: typeof(RENVOLOR.Interfaces.Guild).GetProperty("Logo", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Interfaces.Guild).GetField("<Logo>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            logo.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Name has no nullable flag, so it is required, and it is capped at 8 characters.
            // Together with the unique index below, saving a second guild with an existing name
            // fails in the database.
            var name = runtimeEntityType.AddProperty(
                "Name",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.Interfaces.Guild).GetProperty("Name", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Interfaces.Guild).GetField("<Name>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                maxLength: 8);
            name.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var notice = runtimeEntityType.AddProperty(
                "Notice",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.Interfaces.Guild).GetProperty("Notice", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Interfaces.Guild).GetField("<Notice>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            notice.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Score is a non-nullable int whose sentinel is the CLR default of 0.
            var score = runtimeEntityType.AddProperty(
                "Score",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.Interfaces.Guild).GetProperty("Score", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Interfaces.Guild).GetField("<Score>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            score.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Id alone forms the primary key. The foreign-key methods later find this key through
            // FindKey on Id.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The index variable is reassigned on each call and never read, because only the
            // registration on the entity type matters.
            var index = runtimeEntityType.AddIndex(
                new[] { allianceGuildId });

            index = runtimeEntityType.AddIndex(
                new[] { hostilityId });

            // Unique, so Name values cannot repeat across rows.
            index = runtimeEntityType.AddIndex(
                new[] { name },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Links AllianceGuildId to the principal's Id key. If either lookup misses, the
        /// null-forgiving results pass null into AddForeignKey and the call fails. With
        /// ClientSetNull, deleting the principal makes EF null this column only on tracked
        /// dependents. Untracked rows are left to the database's own constraint.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AllianceGuildId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);
            // The navigation is typed as Guild and sits on the dependent side. Because fieldInfo
            // is null, EF reaches it through the property only. With eagerLoaded false, it stays
            // empty unless a query includes it or it is loaded explicitly.
            declaringEntityType.AddNavigation("RawAllianceGuild",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.Guild),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Guild).GetProperty("RawAllianceGuild", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                eagerLoaded: false);
            return runtimeForeignKey;
        }

        /// <summary>
        /// Mirrors CreateForeignKey1 for HostilityId and the RawHostility navigation, with the same
        /// lookup preconditions and ClientSetNull behavior.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("HostilityId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);
            declaringEntityType.AddNavigation("RawHostility",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.Guild),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Guild).GetProperty("RawHostility", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                eagerLoaded: false);
            return runtimeForeignKey;
        }

        /// <summary>
        /// Runs on the entity type returned by Create.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view annotations mean the type maps to none of
            // those, so queries and saves target the table set below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Npgsql quotes identifiers, so the lowercase schema "guild" and the table "Guild"
            // keep their exact case in SQL.
            runtimeEntityType.AddAnnotation("Relational:Schema", "guild");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "Guild");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
