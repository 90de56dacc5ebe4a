/*
 * Maps QuestMonsterKillRequirementState to the PostgreSQL table
 * data.QuestMonsterKillRequirementState in EF Core's runtime model and ties each row to an owning
 * CharacterQuestState. Create registers four properties, the Id primary key and an index on the
 * foreign key column. CreateForeignKey1 runs once both entity types exist: it links that column to
 * the principal's Id and adds the principal's RawRequirementStates collection. CreateAnnotations
 * fixes the schema and table name. The foreign key column has no CLR member, so its value lives
 * only in EF Core's entry state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using RENVOLOR.Persistence.EntityFramework.Model;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class QuestMonsterKillRequirementStateEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // foreignKeyCount and unnamedIndexCount match the single foreign key built by
            // CreateForeignKey1 and the single index on CharacterQuestStateId.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirementState",
                typeof(QuestMonsterKillRequirementState),
                baseEntityType,
                propertyCount: 4,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // The factory's generator assigns Id on add while it equals the sentinel. Changing Id
            // once it has been saved throws.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(System.Guid),
                propertyInfo: typeof(QuestMonsterKillRequirementState).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(QuestMonsterKillRequirementState).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // This is a shadow property: with no property or field to bind, EF Core keeps the
            // value in its own tracking state. Because it is nullable, the relationship to
            // CharacterQuestState is optional in the model.
            var characterQuestStateId = runtimeEntityType.AddProperty(
                "CharacterQuestStateId",
                typeof(System.Guid?),
                propertyInfo: null,
                fieldInfo: null,
                nullable: true);
            characterQuestStateId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // KillCount is found on the DataModel type that declares it, and 0 counts as unset.
            var killCount = runtimeEntityType.AddProperty(
                "KillCount",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState).GetProperty("KillCount", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState).GetField("<KillCount>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            killCount.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // RequirementId is a plain nullable column here; the only foreign key this class
            // builds is on CharacterQuestStateId.
            var requirementId = runtimeEntityType.AddProperty(
                "RequirementId",
                typeof(System.Guid?),
                propertyInfo: typeof(QuestMonsterKillRequirementState).GetProperty("RequirementId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(QuestMonsterKillRequirementState).GetField("<RequirementId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            requirementId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // This index covers the column that loading RawRequirementStates and cascading deletes
            // query by, so finding all requirement states of one quest state does not scan the
            // table.
            var index = runtimeEntityType.AddIndex(
                new[] { characterQuestStateId });

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // FindKey looks up the principal's key on Id, so the principal's primary key must
            // already be set. Cascade means that deleting a CharacterQuestState also deletes its
            // rows in this table.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterQuestStateId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // The navigation is declared on the principal side only (onDependent false), as a
            // collection bound to CharacterQuestState's property and backing field. eagerLoaded
            // false means it is filled only when requested, for example with Include.
            var rawRequirementStates = principalEntityType.AddNavigation("RawRequirementStates",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<QuestMonsterKillRequirementState>),
                propertyInfo: typeof(CharacterQuestState).GetProperty("RawRequirementStates", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CharacterQuestState).GetField("<RawRequirementStates>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query and view entries keep this a plain table mapping in the
            // data schema.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "QuestMonsterKillRequirementState");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
