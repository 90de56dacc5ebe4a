/*
 * Builds the runtime Entity Framework Core metadata for the persistence CharacterQuestState type:
 * its columns, primary key, index, its link to Character, and its table mapping. Create registers
 * the entity type on the RuntimeModel and returns it. CreateForeignKey1 takes that type together
 * with the Character type. It can only run once Character exists and has a key on Id, because it
 * looks that key up. CreateAnnotations then maps the type to the CharacterQuestState table in the
 * data schema.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public class CharacterQuestStateEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts passed here size the type's metadata ahead of time. propertyCount 6
            // matches the six AddProperty calls below, and keyCount 1 and unnamedIndexCount 1
            // match the single AddKey and AddIndex calls.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState),
                baseEntityType,
                propertyCount: 6,
                navigationCount: 1,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is filled in on the client when an entity is added with Id still equal to the
            // sentinel Guid.Empty; the value then comes from the GuidV7 generator factory.
            // PropertySaveBehavior.Throw makes changing Id after it has been saved an error.
            var iD = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None tells the Npgsql provider not to set up database-side generation for
            // this column, so the value comes from the client generator above.
            iD.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // ActiveQuestId is a nullable Guid column. In this file no foreign key or index is
            // declared on it.
            var activeQuestId = runtimeEntityType.AddProperty(
                "ActiveQuestId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetProperty("ActiveQuestId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetField("<ActiveQuestId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            activeQuestId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // CharacterId has no propertyInfo or fieldInfo, so it is a shadow property. Its value
            // is kept by the change tracker rather than by a member of the entity class. It is
            // nullable, which fits the optional foreign key in CreateForeignKey1.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid?),
                nullable: true);
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // DeclaredOnly finds only members declared on the named type. That is why
            // ClientActionPerformed and Group are looked up on
            // RENVOLOR.DataModel.Entities.CharacterQuestState, while the other members are looked
            // up on the Persistence model type.
            var clientActionPerformed = runtimeEntityType.AddProperty(
                "ClientActionPerformed",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CharacterQuestState).GetProperty("ClientActionPerformed", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CharacterQuestState).GetField("<ClientActionPerformed>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            clientActionPerformed.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Group is stored as a short, and its sentinel is 0, the CLR default.
            var group = runtimeEntityType.AddProperty(
                "Group",
                typeof(short),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CharacterQuestState).GetProperty("Group", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CharacterQuestState).GetField("<Group>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (short)0);
            group.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // LastFinishedQuestId is another optional Guid column. Like ActiveQuestId, it has no
            // key or index here.
            var lastFinishedQuestId = runtimeEntityType.AddProperty(
                "LastFinishedQuestId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetProperty("LastFinishedQuestId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetField("<LastFinishedQuestId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            lastFinishedQuestId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone, and it must be registered before SetPrimaryKey can
            // reference it.
            var key = runtimeEntityType.AddKey(
                new[] { iD });
            runtimeEntityType.SetPrimaryKey(key);

            // This is a non-unique index on CharacterId, the same column the foreign key in
            // CreateForeignKey1 is built on.
            var characterId0 = runtimeEntityType.AddIndex(
                new[] { characterId });
            return runtimeEntityType;
        }

        /// <summary>
        /// The principal type is expected to already have a key over its Id property, because
        /// FindKey is used to look it up rather than create it.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // required false lets a quest state have no character. Cascade means that deleting a
            // Character also deletes the quest states that point to it. unique false allows many
            // quest states per character.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false,
                required: false);

            // onDependent false puts this navigation on the principal side:
            // Character.RawQuestStates is a collection holding the quest states whose CharacterId
            // matches.
            var rawQuestStates = principalEntityType.AddNavigation("RawQuestStates",
                runtimeForeignKey,
                onDependent: false,
                typeof(System.Collections.Generic.ICollection<RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState>),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Character).GetProperty("RawQuestStates", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Character).GetField("<RawQuestStates>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            return runtimeForeignKey;
        }

        /// <summary>
        /// This must run after Create, since it annotates the entity type that Create returned.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // FunctionName, SqlQuery, ViewName and ViewSchema are set to null, so the type is
            // mapped only to the table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // With the schema set to "data", the table is addressed as data.CharacterQuestState.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CharacterQuestState");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
