/*
 * Describes the castle siege NPC state entity to Entity Framework Core's runtime model, in place
 * of building that model from conventions at startup. Create registers the entity with eight
 * properties, a primary key on Id and two indexes. CreateForeignKey1 then ties CastleSiegeDataId
 * to the principal's Id and adds the RawNpcStates collection to that principal. CreateAnnotations
 * maps the entity to the table CastleSiegeNpcState in the data schema. CreateForeignKey1 looks up
 * members by name, so Create must already have run for both the dependent and the principal entity
 * types.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Persistence.EntityFramework.Model;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class CastleSiegeNpcStateEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the entity's storage ahead of time and match what this class adds:
            // eight AddProperty calls, one foreign key from CreateForeignKey1, two unnamed indexes
            // and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState",
                typeof(CastleSiegeNpcState),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyCount: 8,
                foreignKeyCount: 1,
                unnamedIndexCount: 2,
                keyCount: 1);

            // The property and backing field are found by reflection with DeclaredOnly, so both
            // must be declared directly on the DataModel.Entities type. The null-forgiving
            // operator only silences warnings and does not stop a missing member from passing
            // null. Ids come from the client-side GuidV7 generator when an entity is added. The
            // all-zero sentinel is how EF tells that an Id is still unset and needs a generated
            // value. PropertySaveBehavior.Throw makes a change to Id after the first save raise an
            // exception rather than be written.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                maxLength: null,
                unicode: null,
                precision: null,
                scale: null,
                providerPropertyType: null,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                valueConverter: null,
                valueComparer: null,
                keyValueComparer: null,
                providerValueComparer: null,
                jsonValueReaderWriter: null,
                typeMapping: null,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With strategy None, Npgsql sets up no identity or serial column for Id, so the
            // database never generates it and the value always comes from the client generator
            // above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // This is a shadow property: with no property or field given, the value lives only in
            // EF's change tracker and the table column, not on the CLR object. It is nullable, so
            // a row can exist without a parent siege record, and it is the dependent side of the
            // foreign key built in CreateForeignKey1.
            var castleSiegeDataId = runtimeEntityType.AddProperty(
                "CastleSiegeDataId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            castleSiegeDataId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A sentinel of 0 is the CLR default for int, so a CurrentHp left unset and one set to
            // 0 look the same to EF. No value generation applies here, so both are simply saved.
            var currentHp = runtimeEntityType.AddProperty(
                "CurrentHp",
                typeof(int),
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("CurrentHp", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<CurrentHp>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: 0);
            currentHp.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var defenseLevel = runtimeEntityType.AddProperty(
                "DefenseLevel",
                typeof(byte),
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("DefenseLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<DefenseLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            defenseLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // InstanceId, together with MonsterNumber, makes up the unique index at the end of
            // Create.
            var instanceId = runtimeEntityType.AddProperty(
                "InstanceId",
                typeof(byte),
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("InstanceId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<InstanceId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            instanceId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var lifeLevel = runtimeEntityType.AddProperty(
                "LifeLevel",
                typeof(byte),
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("LifeLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<LifeLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            lifeLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // MonsterNumber is a 16-bit short, unlike the byte level fields, and is the first
            // column of the unique composite index.
            var monsterNumber = runtimeEntityType.AddProperty(
                "MonsterNumber",
                typeof(short),
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("MonsterNumber", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<MonsterNumber>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (short)0);
            monsterNumber.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var regenLevel = runtimeEntityType.AddProperty(
                "RegenLevel",
                typeof(byte),
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("RegenLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<RegenLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            regenLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Id alone is the primary key, and SetPrimaryKey must follow AddKey because it
            // promotes a key the entity already owns.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // This non-unique index on the foreign key column speeds up loading a siege record's
            // NPC states and finding the rows to remove on cascade delete.
            var index = runtimeEntityType.AddIndex(
                new[] { castleSiegeDataId });

            // Column order is MonsterNumber then InstanceId. A second row with MonsterNumber 277
            // and InstanceId 1 would be rejected, while 277 with InstanceId 2 is allowed.
            var index0 = runtimeEntityType.AddIndex(
                new[] { monsterNumber, instanceId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// The dependent column is resolved by name to the shadow property from Create. The
        /// principal key is resolved from the principal's Id property, so both entity types must be
        /// fully built first.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // With cascade delete, removing a CastleSiegeData row also removes every NPC state
            // whose CastleSiegeDataId points to it, both in the tracker and through the database
            // constraint.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeDataId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // onDependent false places the navigation on the principal only, so CastleSiegeData
            // gets the RawNpcStates collection and the NPC state has no reference back. It is not
            // eager loaded, so it fills only when included or loaded explicitly.
            var rawNpcStates = principalEntityType.AddNavigation("RawNpcStates",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<CastleSiegeNpcState>),
                typeof(CastleSiegeData).GetProperty("RawNpcStates", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(CastleSiegeData).GetField("<RawNpcStates>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// These annotations apply only to the relational mapping. The entity maps to a plain
        /// table, and the function, SQL query and view entries are set to null to mark those
        /// mappings as absent.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeNpcState");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
