/*
 * Builds Entity Framework Core's precompiled runtime metadata for the
 * QuestMonsterKillRequirementState entity, in place of building the model from conventions at
 * startup. Create registers the entity with its four properties, its primary key and two indexes.
 * CreateForeignKey1 links the entity to its owning CharacterQuestState, and CreateForeignKey2
 * links it to the QuestMonsterKillRequirement it tracks. CreateAnnotations maps the entity to a
 * table. The foreign-key methods find properties and keys by name, so Create must first have run
 * for this type and for both principal types.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    #pragma warning disable 219, 612, 618
    #nullable disable

    /// <summary>
    /// Holds only static factory methods that the compiled model calls while it assembles its
    /// entity types.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class QuestMonsterKillRequirementStateEntityType
    {
        /// <summary>
        /// Returns the new entity type so the caller can later pass it as the declaring type to the
        /// two foreign-key methods. Passing a baseEntityType would make this entity derive from
        /// that type in the model.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts size the entity's metadata storage and match what this class adds to it.
            // There is one navigation because RawRequirement lives on this type, while
            // RawRequirementStates is added to the principal type instead.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirementState",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirementState),
                baseEntityType,
                propertyCount: 4,
                navigationCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is filled by a generator from GuidV7ValueGeneratorFactory when a new entity is
            // added. PropertySaveBehavior.Throw makes any change to Id after the first save raise
            // an exception rather than rewrite the key.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirementState).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirementState).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // NpgsqlValueGenerationStrategy.None stops the PostgreSQL provider from adding
            // identity or serial generation, since the value is produced in the client.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // No CLR property or field is given, so CharacterQuestStateId is a shadow property
            // that lives only in EF's metadata and change tracker. It is nullable, so a row may
            // exist without an owning quest state.
            var characterQuestStateId = runtimeEntityType.AddProperty(
                "CharacterQuestStateId",
                typeof(global::System.Nullable<global::System.Guid>),
                nullable: true,
                sentinel: null,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            characterQuestStateId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // KillCount is a plain required int with no value generation; it is stored exactly as
            // set on the entity.
            var killCount = runtimeEntityType.AddProperty(
                "KillCount",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState).GetProperty("KillCount", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState).GetField("<KillCount>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0);
            killCount.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // RequirementId is nullable, which makes the link to the requirement optional.
            var requirementId = runtimeEntityType.AddProperty(
                "RequirementId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirementState).GetProperty("RequirementId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirementState).GetField("<RequirementId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true,
                sentinel: null,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            requirementId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The single-column key on Id becomes the primary key that other entities reference.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Indexes on the two foreign-key columns support joins and cascade lookups from the
            // principal side.
            var index = runtimeEntityType.AddIndex(
                new[] { characterQuestStateId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { requirementId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Gives CharacterQuestState a one-to-many relationship to these states through the shadow
        /// CharacterQuestStateId column.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // DeleteBehavior.Cascade deletes the requirement states when their owning
            // CharacterQuestState is deleted. Setting unique to false lets one quest state own
            // many rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterQuestStateId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: false);

            // With onDependent false, the navigation is placed on the principal as the collection
            // CharacterQuestState.RawRequirementStates, and EF fills it through its auto-property
            // backing field.
            var rawRequirementStates = principalEntityType.AddNavigation("RawRequirementStates",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirementState>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetProperty("RawRequirementStates", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetField("<RawRequirementStates>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links each state to its QuestMonsterKillRequirement through RequirementId, with
        /// navigation only from the dependent side.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // No deleteBehavior or unique argument is passed here, so this relationship takes the
            // method's default settings instead of cascading like CreateForeignKey1.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("RequirementId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType);

            // With fieldInfo set to null, EF reads and writes RawRequirement only through its
            // public property.
            var rawRequirement = declaringEntityType.AddNavigation("RawRequirement",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirement),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirementState).GetProperty("RawRequirement", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: null);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Table mapping is applied separately from Create, and setting the function, SQL query and
        /// view annotations to null keeps the entity mapped to a table alone.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Rows live in the "data" schema, so the generated SQL qualifies the table name with
            // that schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "QuestMonsterKillRequirementState");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
