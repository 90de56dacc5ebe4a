/*
 * Describes to Entity Framework Core, at runtime, how rows holding a start and end byte coordinate
 * pair, two flags and a terrain attribute are stored in PostgreSQL. Create adds the entity type
 * with its nine scalar properties, the Guid primary key and an index on the parent reference.
 * CreateForeignKey1 then links that reference to a principal entity's Id key and gives the
 * principal a RawTerrainChanges collection. CreateAnnotations maps the type to a table in the
 * config schema. Create must run for both this type and the principal before CreateForeignKey1,
 * because the foreign key looks up properties and keys that those calls add.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Holds only static methods that add metadata to a RuntimeModel or RuntimeEntityType passed
    /// in; the class keeps no state of its own.
    /// </summary>
    [EntityFrameworkInternal]
    public class MiniGameTerrainChangeEntityType
    {
        /// <summary>
        /// Registers the entity type on the given model and returns it, so the caller can hand it
        /// to CreateForeignKey1 and CreateAnnotations. baseEntityType may stay null. The counts
        /// tell the model how many properties, foreign keys, unnamed indexes and keys to expect,
        /// and they match what this file adds: nine properties, one key and one index here, and one
        /// foreign key in CreateForeignKey1.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.MiniGameTerrainChange",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameTerrainChange),
                baseEntityType,
                propertyCount: 9,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is the primary key. On insert, EF fills it from the Guid version 7 generator
            // factory when the property still holds its sentinel. afterSaveBehavior Throw makes EF
            // raise an error if code changes the key of an entity that is already saved. Unlike
            // the other mapped properties below, Id is looked up on the persistence model type.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameTerrainChange).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameTerrainChange).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // Strategy None keeps Npgsql from making the column an identity or serial column, so
            // the client-side Guid generator is the only source of keys.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // EndX, EndY, StartX and StartY are single bytes, so each value lies between 0 and
            // 255. PreferField makes EF read and write the auto-property backing field directly
            // instead of going through the accessors. The reflection lookups use DeclaredOnly on
            // the configuration type, so they find these members only if that type declares them
            // itself.
            var endX = runtimeEntityType.AddProperty(
                "EndX",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetProperty("EndX", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetField("<EndX>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            endX.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var endY = runtimeEntityType.AddProperty(
                "EndY",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetProperty("EndY", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetField("<EndY>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            endY.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var isClientUpdateRequired = runtimeEntityType.AddProperty(
                "IsClientUpdateRequired",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetProperty("IsClientUpdateRequired", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetField("<IsClientUpdateRequired>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: false);
            isClientUpdateRequired.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // MiniGameChangeEventId has no property or field info, so it exists only in EF's model
            // as a shadow property whose value the change tracker keeps. It is nullable and saved
            // on both insert and update, so a row can exist without a parent and can later be
            // pointed at another one.
            var miniGameChangeEventId = runtimeEntityType.AddProperty(
                "MiniGameChangeEventId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            miniGameChangeEventId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var setTerrainAttribute = runtimeEntityType.AddProperty(
                "SetTerrainAttribute",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetProperty("SetTerrainAttribute", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetField("<SetTerrainAttribute>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: false);
            setTerrainAttribute.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var startX = runtimeEntityType.AddProperty(
                "StartX",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetProperty("StartX", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetField("<StartX>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            startX.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var startY = runtimeEntityType.AddProperty(
                "StartY",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetProperty("StartY", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetField("<StartY>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            startY.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var terrainAttribute = runtimeEntityType.AddProperty(
                "TerrainAttribute",
                typeof(TerrainAttributeType),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetProperty("TerrainAttribute", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameTerrainChange).GetField("<TerrainAttribute>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            // The sentinel is set from the stored provider value 0 rather than from an enum
            // literal, so whichever TerrainAttributeType member is stored as 0 is the value EF
            // treats as not set.
            terrainAttribute.SetSentinelFromProviderValue(0);
            terrainAttribute.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A single-column key on id; SetPrimaryKey makes it the value EF uses to identify
            // tracked instances and the table's primary key.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // This index covers the column that CreateForeignKey1 uses as the foreign key, so
            // finding all changes for one parent can use the index instead of reading every row.
            var index = runtimeEntityType.AddIndex(
                new[] { miniGameChangeEventId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Adds the foreign key from this entity's MiniGameChangeEventId to the principal's Id key
        /// and returns it. The FindProperty and FindKey results are used with the null-forgiving
        /// operator. For this reason, the call must come after Create has added the shadow property
        /// and after the principal type has its key on Id; otherwise a null reaches AddForeignKey.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // required false matches the nullable shadow column, so a change row may have no
            // parent. Cascade means deleting a parent also deletes its dependent change rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MiniGameChangeEventId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: false);

            // The navigation is added on the principal MiniGameChangeEvent (onDependent false) as
            // an ICollection of the persistence MiniGameTerrainChange. No navigation back to the
            // parent is added on this type, so the relation is reached from the parent side and,
            // on this side, only through the shadow foreign key.
            var rawTerrainChanges = principalEntityType.AddNavigation("RawTerrainChanges",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<RENVOLOR.Persistence.EntityFramework.Model.MiniGameTerrainChange>),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent).GetProperty("RawTerrainChanges", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent).GetField("<RawTerrainChanges>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Adds the relational mapping. The null function, SQL query and view entries mean the
        /// entity maps only to the MiniGameTerrainChange table in the config schema, so queries and
        /// saves address that schema-qualified table.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "MiniGameTerrainChange");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
