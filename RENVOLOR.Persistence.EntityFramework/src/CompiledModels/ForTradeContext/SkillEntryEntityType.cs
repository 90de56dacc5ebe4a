/*
 * Registers the SkillEntry type in the EF Core runtime model in three steps. Create adds four
 * properties, the Id primary key and an index on CharacterId. CreateForeignKey1 links CharacterId
 * to the Id key of the principal type and gives that type the RawLearnedSkills collection.
 * CreateAnnotations maps the type to the SkillEntry table in the data schema. CreateForeignKey1
 * looks up properties and keys by name, so both entity types must already be created when it runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework.Model;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public partial class SkillEntryEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts match what this class adds: four properties, one foreign key, one unnamed
            // index and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.SkillEntry",
                typeof(SkillEntry),
                baseEntityType,
                propertyCount: 4,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is generated on add: while a new entity's Id still equals the sentinel, EF fills
            // it from the generator that GuidV7ValueGeneratorFactory creates, before the insert.
            // After save, Throw makes EF reject any change to the key.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(SkillEntry).GetProperty("Id", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(SkillEntry).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterId is given no CLR property or field, so it is a shadow property whose
            // value EF keeps in its change tracker. Null means the entry belongs to no character.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid?),
                nullable: true);
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Level binds to the field named level, so EF reads and writes that field rather than
            // going through the setter. It is a non-nullable int column.
            runtimeEntityType.
                AddProperty("Level", typeof(int), propertyInfo: typeof(RENVOLOR.DataModel.Entities.SkillEntry).GetProperty("Level", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance), fieldInfo: typeof(RENVOLOR.DataModel.Entities.SkillEntry).GetField("level", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance), sentinel: 0).
                AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // SkillId is an optional Guid column, and this class declares no foreign key for it.
            runtimeEntityType.
                AddProperty("SkillId", typeof(Guid?), propertyInfo: typeof(SkillEntry).GetProperty("SkillId", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance), fieldInfo: typeof(SkillEntry).GetField("<SkillId>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance), nullable: true).
                AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The index on CharacterId serves lookups of a character's entries through the foreign
            // key created below.
            var index = runtimeEntityType.AddIndex(
                new[] { characterId });

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // The principal must already have a key on its Id property. Cascade deletes a
            // character's entries along with it, and unique false lets one character own many
            // entries.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false);

            // With onDependent false, the navigation is placed on the principal:
            // Character.RawLearnedSkills holds the entries. No navigation back to the character is
            // added to SkillEntry here.
            var rawLearnedSkills = principalEntityType.AddNavigation("RawLearnedSkills",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<SkillEntry>),
                propertyInfo: typeof(Character).GetProperty("RawLearnedSkills", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(Character).GetField("<RawLearnedSkills>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance));

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // These entries are stored in the data schema, while SkillCharacterClass uses config.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "SkillEntry");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
            // This is an optional partial hook, and the annotations above stay as set when it has
            // no implementation.
            Customize(runtimeEntityType);
        }
        static partial void Customize(RuntimeEntityType runtimeEntityType);
    }
}
