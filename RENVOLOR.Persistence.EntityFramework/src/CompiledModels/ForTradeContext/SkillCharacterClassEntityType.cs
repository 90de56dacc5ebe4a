/*
 * Registers the SkillCharacterClass type in the EF Core runtime model. Create adds two Guid
 * properties, SkillId and CharacterClassId, and makes the pair the primary key. CreateAnnotations
 * then maps the type to a table in the config schema. Call Create first, because CreateAnnotations
 * only annotates the RuntimeEntityType that Create returns.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework.Model;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public partial class SkillCharacterClassEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the type for the two properties and one key added below, so they
            // should change together with those calls.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.SkillCharacterClass",
                typeof(SkillCharacterClass),
                baseEntityType,
                propertyCount: 2,
                keyCount: 1);

            // Both key parts bind to the auto-property backing field, so EF sets them without the
            // setter. Throw makes EF reject a changed value once the row is saved.
            var skillId = runtimeEntityType.AddProperty(
                "SkillId",
                typeof(Guid),
                propertyInfo: typeof(SkillCharacterClass).GetProperty("SkillId", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(SkillCharacterClass).GetField("<SkillId>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // None keeps Npgsql from making this an identity column, so the application must
            // supply the value.
            skillId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var characterClassId = runtimeEntityType.AddProperty(
                "CharacterClassId",
                typeof(Guid),
                propertyInfo: typeof(SkillCharacterClass).GetProperty("CharacterClassId", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(SkillCharacterClass).GetField("<CharacterClassId>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            characterClassId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The composite key lets one skill link to many classes but stores each (SkillId,
            // CharacterClassId) pair once.
            var key = runtimeEntityType.AddKey(new[] { skillId, characterClassId });
            runtimeEntityType.SetPrimaryKey(key);
            
            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, query and view entries leave the type mapped only to the table
            // named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "SkillCharacterClass");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
            // Customize is a partial method, so with no implementing declaration this call does
            // nothing.
            Customize(runtimeEntityType);
        }
        static partial void Customize(RuntimeEntityType runtimeEntityType);
    }
}
