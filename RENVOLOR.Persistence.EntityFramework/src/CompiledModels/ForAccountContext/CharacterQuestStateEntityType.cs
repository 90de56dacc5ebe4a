/*
 * Tells Entity Framework Core's compiled model how per-character quest state maps to PostgreSQL,
 * so the model need not be built at runtime. Create registers the entity with its six properties,
 * a primary key on Id and an index on CharacterId. CreateForeignKey1 then ties CharacterId to the
 * principal's Id and adds the RawQuestStates collection to Character. CreateAnnotations sets the
 * schema and table. CreateForeignKey1 looks members up by name, so Create must already have run
 * for both this type and the principal.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.ValueGeneration;
using RENVOLOR.Persistence.EntityFramework.Model;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class CharacterQuestStateEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the runtime type's storage in advance: propertyCount matches the six
            // AddProperty calls below, and keyCount, unnamedIndexCount and foreignKeyCount each
            // match the one key, index or foreign key added for this type.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState",
                typeof(CharacterQuestState),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyCount: 6,
                navigationCount: 1,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Ids are made on the client when an entity is added, by a version 7 Guid generator,
            // which yields time-ordered values; an Id still equal to the sentinel counts as unset.
            // Changing Id after it has been saved throws.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(CharacterQuestState).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CharacterQuestState).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // None tells Npgsql not to make this an identity or serial column, so the database
            // supplies no value; the same annotation on the other properties has the same effect.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var activeQuestId = runtimeEntityType.AddProperty(
                "ActiveQuestId",
                typeof(Guid?),
                propertyInfo: typeof(CharacterQuestState).GetProperty("ActiveQuestId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CharacterQuestState).GetField("<ActiveQuestId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance),
                nullable: true);
            activeQuestId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // With no property or field info, CharacterId is a shadow property: it exists in EF's
            // change tracker and in the table, but not on the class, and is filled from the
            // relationship set up in CreateForeignKey1.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid?),
                nullable: true);
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ClientActionPerformed and Group are bound through reflection on
            // RENVOLOR.DataModel.Entities.CharacterQuestState rather than the Model type used for
            // the other properties; with DeclaredOnly, GetProperty finds the member only when that
            // type itself declares it.
            var clientActionPerformed = runtimeEntityType.AddProperty(
                "ClientActionPerformed",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CharacterQuestState).GetProperty("ClientActionPerformed", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CharacterQuestState).GetField("<ClientActionPerformed>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance),
                sentinel: false);
            clientActionPerformed.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var group = runtimeEntityType.AddProperty(
                "Group",
                typeof(short),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CharacterQuestState).GetProperty("Group", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CharacterQuestState).GetField("<Group>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance),
                sentinel: (short)0);
            group.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var lastFinishedQuestId = runtimeEntityType.AddProperty(
                "LastFinishedQuestId",
                typeof(Guid?),
                propertyInfo: typeof(CharacterQuestState).GetProperty("LastFinishedQuestId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CharacterQuestState).GetField("<LastFinishedQuestId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance),
                nullable: true);
            lastFinishedQuestId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Indexes the foreign key column, so a character's quest states can be found without
            // scanning the whole table.
            var index = runtimeEntityType.AddIndex(
                new[] { characterId });

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // The null-forgiving operators assume both lookups succeed, finding members that each
            // type's Create added. Cascade means deleting a Character also deletes its quest state
            // rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // onDependent false places the navigation on Character, as a collection of its quest
            // states; no navigation back to Character is added on this type.
            var rawQuestStates = principalEntityType.AddNavigation("RawQuestStates",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<CharacterQuestState>),
                propertyInfo: typeof(Character).GetProperty("RawQuestStates", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<RawQuestStates>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query and view annotations leave the table set below as the
            // entity's only mapping, so reads and writes go to data.CharacterQuestState.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CharacterQuestState");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
