/*
 * Registers MasterSkillDefinitionSkill with the Entity Framework Core runtime model as a pairing
 * of a MasterSkillDefinitionId and a SkillId. Create adds both Guid properties and makes them,
 * together, the primary key. CreateAnnotations maps the type to table MasterSkillDefinitionSkill
 * in the "config" schema. This type declares no foreign keys or navigations, so each row consists
 * of its two key values only.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class MasterSkillDefinitionSkillEntityType
    {
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyCount: 2,
                keyCount: 1);

            // No ValueGenerated setting is given, so code must assign MasterSkillDefinitionId
            // before saving. Because it is part of the key, PropertySaveBehavior.Throw makes any
            // change after saving raise an exception.
            var masterSkillDefinitionId = runtimeEntityType.AddProperty(
                "MasterSkillDefinitionId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill).GetProperty("MasterSkillDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill).GetField("<MasterSkillDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            masterSkillDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // SkillId follows the same rules: it is set by code, it is not generated by the
            // database, and it cannot be changed once saved.
            var skillId = runtimeEntityType.AddProperty(
                "SkillId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill).GetProperty("SkillId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill).GetField("<SkillId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            skillId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The composite key orders MasterSkillDefinitionId first and SkillId second. Each pair
            // can be stored only once, while either ID can repeat alongside different partners.
            // For example, definition A can appear with skills X and Y, but A with X cannot appear
            // twice.
            var key = runtimeEntityType.AddKey(
                new[] { masterSkillDefinitionId, skillId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        /// <summary>
        /// The type is mapped to table MasterSkillDefinitionSkill in schema "config", unlike
        /// LetterHeader, which is in "data". The null view, function and SQL query entries leave
        /// the table as its only mapping.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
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
