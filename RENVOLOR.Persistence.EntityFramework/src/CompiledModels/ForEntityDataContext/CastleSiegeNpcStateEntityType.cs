/*
 * Describes, as Entity Framework Core runtime metadata, how castle siege NPC state rows are stored
 * in PostgreSQL through Npgsql. Create registers the entity type on the passed RuntimeModel with
 * its eight properties, its primary key and its two indexes. CreateForeignKey1 then ties the
 * CastleSiegeDataId column to the Id key of the principal type and adds the RawNpcStates
 * collection on that principal. CreateAnnotations sets the table and schema mapping. Create must
 * run before CreateForeignKey1, because the latter finds properties by name on both entity types.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class CastleSiegeNpcStateEntityType
    {
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts size the metadata for what this method and CreateForeignKey1 add: eight
            // properties, one foreign key, two unnamed indexes and one key. Any property, index or
            // key added or removed below needs a matching change here. The CLR type is the
            // Persistence model class, while the properties below are looked up on the DataModel
            // entity class with DeclaredOnly, so each named member must be declared on that class
            // itself.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState),
                baseEntityType,
                propertyCount: 8,
                foreignKeyCount: 1,
                unnamedIndexCount: 2,
                keyCount: 1);

            // The primary key. With ValueGenerated.OnAdd and an empty-Guid sentinel, a new entity
            // whose Id is still Guid.Empty gets a value from the GuidV7ValueGeneratorFactory
            // generator when it is added. An Id that is already set is saved as given. Changing
            // the key after saving throws. PreferField makes EF read and write the auto-property
            // backing field rather than the property.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // Strategy None tells Npgsql not to make the column identity or serial, so the key
            // value comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // No PropertyInfo or FieldInfo is given, so this is a shadow property: its value lives
            // in the change tracker rather than on the CLR object. It is nullable, so a state row
            // can exist without a parent siege data row.
            var castleSiegeDataId = runtimeEntityType.AddProperty(
                "CastleSiegeDataId",
                typeof(global::System.Guid?),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            castleSiegeDataId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Sentinel 0 is the value EF treats as unset. Since this column has no value
            // generation, a 0 is simply written as 0.
            var currentHp = runtimeEntityType.AddProperty(
                "CurrentHp",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("CurrentHp", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<CurrentHp>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: 0);
            currentHp.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // This and the other byte level columns below follow the same pattern: non-nullable,
            // backing-field access and a zero sentinel.
            var defenseLevel = runtimeEntityType.AddProperty(
                "DefenseLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("DefenseLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<DefenseLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            defenseLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // InstanceId is the second half of the unique index built below.
            var instanceId = runtimeEntityType.AddProperty(
                "InstanceId",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("InstanceId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<InstanceId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            instanceId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var lifeLevel = runtimeEntityType.AddProperty(
                "LifeLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("LifeLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<LifeLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            lifeLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // MonsterNumber is a short column and the first half of the unique index built below.
            var monsterNumber = runtimeEntityType.AddProperty(
                "MonsterNumber",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("MonsterNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<MonsterNumber>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (short)0);
            monsterNumber.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var regenLevel = runtimeEntityType.AddProperty(
                "RegenLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetProperty("RegenLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeNpcState).GetField("<RegenLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            regenLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key has the single Id column, and SetPrimaryKey makes it the key that
            // CreateForeignKey1 and change tracking use for identity.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // A non-unique index on the foreign key column, so looking up the states of one siege
            // data row does not scan the table.
            var index = runtimeEntityType.AddIndex(
                new[] { castleSiegeDataId });

            // Unique over the pair across the whole table, not per siege data row. For example,
            // MonsterNumber 277 with InstanceId 1 can be stored only once, and a second insert of
            // that pair fails in the database.
            var index0 = runtimeEntityType.AddIndex(
                new[] { monsterNumber, instanceId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Expects declaringEntityType to come from Create and principalEntityType to already hold
        /// an Id property with a key over it. Returns the foreign key so the caller can attach it
        /// to the model.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // Cascade means deleting a siege data row also deletes its NPC states. Because
            // required is false, a null CastleSiegeDataId is allowed and such rows have no
            // principal. Because unique is false, one principal can own many states.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeDataId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })! ,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: false,
                required: false);

            // The navigation sits only on the principal (onDependent false), so states are reached
            // from the siege data through RawNpcStates. The state entity has no reference back to
            // its parent. With eagerLoaded false, the collection is filled only when loaded
            // explicitly or through Include.
            var rawNpcStates = principalEntityType.AddNavigation("RawNpcStates",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData).GetProperty("RawNpcStates", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData).GetField("<RawNpcStates>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Applies the relational mapping after the entity type exists. The null annotations state
        /// that the type is mapped to neither a function, a raw SQL query nor a view.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The table lives in the PostgreSQL schema "data", so SQL against it refers to
            // data."CastleSiegeNpcState".
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeNpcState");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
