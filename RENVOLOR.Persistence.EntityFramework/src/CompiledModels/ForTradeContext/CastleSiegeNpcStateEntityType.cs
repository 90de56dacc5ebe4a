/*
 * Builds the Entity Framework Core runtime metadata for the CastleSiegeNpcState entity and its
 * link to CastleSiegeData. Create registers the entity on the given RuntimeModel with eight scalar
 * columns, a primary key and two indexes. CreateForeignKey1 then ties the shadow CastleSiegeDataId
 * column to the principal's Id with cascade delete, and adds the RawNpcStates collection to the
 * principal. CreateAnnotations maps the entity to the "CastleSiegeNpcState" table in the "data"
 * schema. All three methods work on the same RuntimeEntityType, and CreateForeignKey1 needs both
 * this type and CastleSiegeData to already be in the model.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    /// <summary>
    /// The class is a stateless static holder: each method changes only the RuntimeModel or entity
    /// types handed to it.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class CastleSiegeNpcStateEntityType
    {
        /// <summary>
        /// Adds the entity to the model and returns it. The counts given to AddEntityType are
        /// declared up front and match what is added here and in CreateForeignKey1: eight
        /// properties, one key, two unnamed indexes and one foreign key.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState),
                baseEntityType,
                propertyCount: 8,
                foreignKeyCount: 1,
                unnamedIndexCount: 2,
                keyCount: 1);

            // PreferField makes EF read and write the compiler-generated backing field instead of
            // the property accessors. afterSaveBehavior Throw makes any change to Id on an already
            // saved row fail at SaveChanges. On add, the value comes from the generator that
            // GuidV7ValueGeneratorFactory creates on the client.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None tells the Npgsql provider not to make this column an identity or
            // serial column, so PostgreSQL itself generates nothing; every property below repeats
            // the same annotation.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A shadow property: with no property or field info, it lives only in EF's change
            // tracker and not on the CLR class, and it holds the foreign key to CastleSiegeData.
            // Because it is nullable, a row may exist with no parent.
            var castleSiegeDataId = runtimeEntityType.AddProperty(
                "CastleSiegeDataId",
                typeof(global::System.Guid?),
                propertyInfo: null,
                fieldInfo: null,
                nullable: true,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            castleSiegeDataId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A plain int column with no value generation; sentinel 0 is the value EF treats as
            // "not set" when it compares the property.
            var currentHp = runtimeEntityType.AddProperty(
                "CurrentHp",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("CurrentHp", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<CurrentHp>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: 0);
            currentHp.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // DefenseLevel, InstanceId, LifeLevel and RegenLevel all take this byte shape, so on
            // the CLR side each holds only 0 to 255.
            var defenseLevel = runtimeEntityType.AddProperty(
                "DefenseLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("DefenseLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<DefenseLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: (byte)0);
            defenseLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // InstanceId is one half of the unique index declared below, so together with
            // MonsterNumber it must not repeat across rows.
            var instanceId = runtimeEntityType.AddProperty(
                "InstanceId",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("InstanceId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<InstanceId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: (byte)0);
            instanceId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var lifeLevel = runtimeEntityType.AddProperty(
                "LifeLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("LifeLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<LifeLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: (byte)0);
            lifeLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // MonsterNumber is a short, not a byte, and it is the leading column of the unique
            // index below.
            var monsterNumber = runtimeEntityType.AddProperty(
                "MonsterNumber",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("MonsterNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<MonsterNumber>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: (short)0);
            monsterNumber.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var regenLevel = runtimeEntityType.AddProperty(
                "RegenLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("RegenLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<RegenLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: (byte)0);
            regenLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A single-column primary key on Id; SetPrimaryKey marks it as the key that EF uses
            // for identity resolution and that the principal side looks up in CreateForeignKey1.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // A non-unique index on the foreign key column, which serves lookups of all NPC states
            // for one CastleSiegeData row; many rows may share a value or be null.
            var index = runtimeEntityType.AddIndex(
                new[] { castleSiegeDataId });

            // For example, rows (MonsterNumber 5, InstanceId 1) and (5, 2) may coexist, but the
            // database rejects a second (5, 1). Because MonsterNumber comes first, the index can
            // also serve lookups on MonsterNumber alone.
            var index0 = runtimeEntityType.AddIndex(
                new[] { monsterNumber, instanceId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Links this entity to CastleSiegeData and returns the new foreign key. The principal must
        /// already have its Id property and key registered, since both lookups use the
        /// null-forgiving operator.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // Cascade means deleting a CastleSiegeData row also deletes its NPC states. unique
            // false makes this a one-to-many relationship, so one parent may own any number of NPC
            // state rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeDataId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: false);

            // The navigation goes on the principal only (onDependent false), giving
            // CastleSiegeData an ICollection named RawNpcStates. The dependent has no navigation
            // back, only the shadow foreign key. Like the scalar properties, the collection is
            // accessed through its backing field.
            var rawNpcStatesCollection = principalEntityType.AddNavigation("RawNpcStates",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData).GetProperty("RawNpcStates", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData).GetField("<RawNpcStates>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the relational mapping. The null FunctionName, SqlQuery, ViewName and ViewSchema
        /// entries mark that the entity maps to neither a table-valued function, a raw SQL query
        /// nor a view, only to the table named here.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The schema qualifies the table, so queries target data."CastleSiegeNpcState" rather
            // than the default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeNpcState");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
