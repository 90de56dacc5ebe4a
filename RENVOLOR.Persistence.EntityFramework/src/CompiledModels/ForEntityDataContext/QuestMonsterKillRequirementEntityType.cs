/*
 * Builds the Entity Framework Core runtime metadata for the QuestMonsterKillRequirement entity, so
 * the model does not have to be built by conventions at startup. Create registers the entity with
 * its four properties, its primary key and its two indexes. CreateForeignKey1 and
 * CreateForeignKey2 take both the dependent and the principal entity type, so they can only run
 * once every entity type exists in the model. CreateAnnotations then maps the entity to its
 * PostgreSQL table.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class QuestMonsterKillRequirementEntityType
    {
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType? baseEntityType = null)
        {
            // The capacity counts match what this type declares: four properties, one key, two
            // indexes, and two foreign keys from the methods below. Only one navigation counts
            // here, because RawRequiredMonsterKills is added to the quest definition type instead.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirement",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirement),
                baseEntityType,
                propertyCount: 4,
                navigationCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is filled client-side on add by the generator from GuidV7ValueGeneratorFactory.
            // PropertySaveBehavior.Throw makes saving a changed Id on an already stored row raise
            // an exception instead of rewriting the key.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirement).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirement).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // With strategy None, the PostgreSQL provider sets up no identity or serial column, so
            // the database never generates key values.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Because of DeclaredOnly, the lookup finds the property only on the type that
            // declares it. Here that is the DataModel QuestMonsterKillRequirement, not the
            // persistence model type. A sentinel of 0 with no generator means 0 is stored as-is.
            var minimumNumber = runtimeEntityType.AddProperty(
                "MinimumNumber",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement).GetProperty("MinimumNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement).GetField("<MinimumNumber>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0);
            minimumNumber.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // MonsterId is a nullable Guid, so a requirement can exist without a monster row.
            var monsterId = runtimeEntityType.AddProperty(
                "MonsterId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirement).GetProperty("MonsterId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirement).GetField("<MonsterId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            monsterId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // QuestDefinitionId has no CLR property or field. It is a shadow property whose value
            // only the change tracker holds, and it is set through the RawRequiredMonsterKills
            // collection on the quest definition.
            var questDefinitionId = runtimeEntityType.AddProperty(
                "QuestDefinitionId",
                typeof(global::System.Guid?),
                propertyInfo: null,
                fieldInfo: null,
                nullable: true);
            questDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The key has one part, Id, so two requirements with the same Id cannot both be
            // tracked.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // One index each on MonsterId and QuestDefinitionId backs the two foreign keys created
            // below.
            var index = runtimeEntityType.AddIndex(
                new[] { monsterId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { questDefinitionId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links MonsterId to the Id key of the monster definition type and exposes it on this
        /// entity as the RawMonster reference. No delete behavior is passed here, unlike in
        /// CreateForeignKey2.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // The null-forgiving operators assume the principal type already has an Id property
            // and a key on it. Without them this line fails with a NullReferenceException instead
            // of a clear error.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MonsterId")! }, principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!, principalEntityType);
            declaringEntityType.AddNavigation("RawMonster", runtimeForeignKey, onDependent: true, typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition), propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirement).GetProperty("RawMonster", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!, fieldInfo: null);
            return runtimeForeignKey;
        }

        /// <summary>
        /// Links the shadow QuestDefinitionId to the quest definition's Id. With Cascade, deleting
        /// a quest definition also deletes its kill requirements.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("QuestDefinitionId")! }, principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!, principalEntityType, deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);
            // This navigation is added to the principal, quest definition, as a collection with a
            // backing field. That is why it is not counted in this type's navigationCount.
            principalEntityType.AddNavigation("RawRequiredMonsterKills", runtimeForeignKey, onDependent: false, typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirement>), propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition).GetProperty("RawRequiredMonsterKills", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!, fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition).GetField("<RawRequiredMonsterKills>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));
            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the table mapping; it runs after Create has returned the entity type.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view annotations mean the entity maps only to a
            // table, not to a function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The table lives in the "config" schema, named QuestMonsterKillRequirement below.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "QuestMonsterKillRequirement");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
