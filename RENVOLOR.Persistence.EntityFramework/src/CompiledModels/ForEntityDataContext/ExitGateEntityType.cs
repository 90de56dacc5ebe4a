/*
 * Builds Entity Framework Core runtime metadata for the ExitGate entity, for use with the
 * PostgreSQL (Npgsql) provider. Create registers the entity's eight scalar properties, its Guid
 * primary key and an index on MapId. CreateForeignKey1 links MapId to a map entity's Id key and
 * adds a navigation on each side. CreateAnnotations places the entity in the ExitGate table of the
 * config schema. CreateForeignKey1 finds properties and keys by name, so Create must already have
 * run for both the gate and the map entity types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Numerics;
using System.Reflection;
using System.Security;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Update;
using Microsoft.EntityFrameworkCore.Update.Internal;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Storage;
using Npgsql.EntityFrameworkCore.PostgreSQL.Storage.ValueConversion;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Holds only static factory methods that fill a RuntimeModel supplied by the caller; the class
    /// keeps no state of its own.
    /// </summary>
    [EntityFrameworkInternal]
    public class ExitGateEntityType
    {
        /// <summary>
        /// The model registers the entity type under its full CLR name, and the counts passed to
        /// AddEntityType match what this method and CreateForeignKey1 add. An extra property, index
        /// or navigation needs these counts changed as well.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ExitGate",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate),
                baseEntityType,
                propertyCount: 8,
                navigationCount: 1,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Properties are found with DeclaredOnly reflection, which excludes inherited members.
            // Each lookup must therefore use the class that declares the member, and fieldInfo
            // names the auto-property's backing field so values can be read and written without
            // the property accessors.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // None stops the provider from setting up database-side generation such as identity,
            // so the Guid always comes from the client-side generator.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Direction is declared on the configuration ExitGate class, not on the persistence
            // ExitGate class, so its reflection lookups target that type.
            var direction = runtimeEntityType.AddProperty(
                "Direction",
                typeof(global::RENVOLOR.DataModel.Configuration.Direction),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ExitGate).GetProperty("Direction", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ExitGate).GetField("<Direction>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));
            direction.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The sentinel is set from the stored provider value 0, not from a CLR enum value.
            // Whatever enum member converts to 0 is treated as "not set" when deciding whether a
            // default applies.
            direction.SetSentinelFromProviderValue(0);

            // A false sentinel means a gate with IsSpawnGate false is treated as having its unset
            // value.
            var isSpawnGate = runtimeEntityType.AddProperty(
                "IsSpawnGate",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ExitGate).GetProperty("IsSpawnGate", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ExitGate).GetField("<IsSpawnGate>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: false);
            isSpawnGate.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // MapId is a nullable Guid, so a gate can exist without a map. This matches the
            // optional foreign key built in CreateForeignKey1.
            var mapId = runtimeEntityType.AddProperty(
                "MapId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate).GetProperty("MapId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate).GetField("<MapId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            mapId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // X1, X2, Y1 and Y2 are bytes, so each coordinate ranges from 0 to 255. All four are
            // declared on the Gate class and use 0 as their sentinel.
            var x1 = runtimeEntityType.AddProperty(
                "X1",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetProperty("X1", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetField("<X1>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            x1.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var x2 = runtimeEntityType.AddProperty(
                "X2",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetProperty("X2", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetField("<X2>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            x2.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var y1 = runtimeEntityType.AddProperty(
                "Y1",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetProperty("Y1", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetField("<Y1>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            y1.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var y2 = runtimeEntityType.AddProperty(
                "Y2",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetProperty("Y2", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetField("<Y2>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            y2.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key holds only Id. CreateForeignKey1 on another entity type finds this
            // key by the Id property, so changing its columns affects those lookups.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // This unnamed single-column index on MapId covers the foreign key column used to find
            // all gates of one map.
            var index = runtimeEntityType.AddIndex(
                new[] { mapId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Needs Create to have run on both entity types first: FindProperty("MapId") and FindKey
        /// on the principal's Id only find members that were already added.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // The relationship is one-to-many and optional. It is non-unique, so many gates can
            // share one map, and not required, so MapId may be null. Cascade means deleting a map
            // also deletes the gates that point to it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MapId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false,
                required: false);

            // RawMap is the reference from a gate to its map. With fieldInfo null, it is reached
            // only through its public property.
            var rawMap = declaringEntityType.AddNavigation("RawMap",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate).GetProperty("RawMap", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: null);

            // RawExitGates is the collection side on the map. It is typed as ICollection of
            // ExitGate and uses the map's auto-property backing field.
            var rawExitGates = principalEntityType.AddNavigation("RawExitGates",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition).GetProperty("RawExitGates", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition).GetField("<RawExitGates>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to the table "ExitGate" in schema "config". The null function, SQL query
        /// and view annotations mean it is not mapped to a function, a raw query or a view.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ExitGate");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
