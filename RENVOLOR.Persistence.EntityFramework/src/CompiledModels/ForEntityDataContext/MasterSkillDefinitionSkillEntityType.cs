/*
 * Builds the runtime EF Core metadata for MasterSkillDefinitionSkill, a join row linking a
 * MasterSkillDefinition to a Skill through a composite key of both Guids. Create registers the two
 * properties, the key and an index on SkillId. CreateForeignKey1 and CreateForeignKey2 then look
 * those properties up by name to attach two required, cascading relationships. CreateAnnotations
 * maps the type to the config.MasterSkillDefinitionSkill table. The foreign key methods need
 * Create to have run on this type first, and each principal type must already have an Id key,
 * because every lookup is by string name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class MasterSkillDefinitionSkillEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // The counts describe what this type declares across all its methods:
            // MasterSkillDefinitionId and SkillId, the MasterSkillDefinition and Skill
            // navigations, two foreign keys, one index and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 1,
                keyCount: 1);

            // First key part. PreferField makes EF read and write the auto-property backing field
            // found by reflection instead of calling the accessors. Throw after save means
            // changing it on a saved row raises an exception rather than rewriting the key.
            var masterSkillDefinitionId = runtimeEntityType.AddProperty(
                "MasterSkillDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill).GetProperty("MasterSkillDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill).GetField("<MasterSkillDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                afterSaveBehavior: PropertySaveBehavior.Throw);
            // None stops Npgsql from making this an identity column, so the value always comes
            // from the application through the foreign key.
            masterSkillDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Second key part, set up the same way; CreateForeignKey2 also uses it as the foreign
            // key to Skill.
            var skillId = runtimeEntityType.AddProperty(
                "SkillId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill).GetProperty("SkillId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill).GetField("<SkillId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                afterSaveBehavior: PropertySaveBehavior.Throw);
            skillId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Because the pair is the key, a definition can list a given skill at most once;
            // adding the same two Guids twice fails.
            var key = runtimeEntityType.AddKey(
                new[] { masterSkillDefinitionId, skillId });
            runtimeEntityType.SetPrimaryKey(key);

            // The key leads with MasterSkillDefinitionId, so it cannot serve lookups by SkillId
            // alone, such as cascading a Skill delete; this index covers that column.
            var index = runtimeEntityType.AddIndex(
                new[] { skillId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Required plus Cascade: every row must point at an existing definition, and deleting that
        /// definition deletes its rows. The relationship gets navigations on both ends, so EF can
        /// fix up either side when the other is tracked.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MasterSkillDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            var masterSkillDefinition = declaringEntityType.AddNavigation("MasterSkillDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinition),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill).GetProperty("MasterSkillDefinition", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill).GetField("<MasterSkillDefinition>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            // onDependent false puts this collection on MasterSkillDefinition; it holds join rows,
            // not Skill objects.
            var joinedRequiredMasterSkills = principalEntityType.AddNavigation("JoinedRequiredMasterSkills",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill>),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinition).GetProperty("JoinedRequiredMasterSkills", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinition).GetField("<JoinedRequiredMasterSkills>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same required, cascading pattern for SkillId against Skill.Id, but this method gives
        /// Skill no inverse navigation.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SkillId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            var skill = declaringEntityType.AddNavigation("Skill",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.Skill),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill).GetProperty("Skill", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill).GetField("<Skill>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// The null function, SQL query and view entries leave the type mapped only to its table.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "MasterSkillDefinitionSkill");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
