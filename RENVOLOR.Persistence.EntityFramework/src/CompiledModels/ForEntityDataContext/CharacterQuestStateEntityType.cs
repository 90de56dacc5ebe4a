/*
 * Builds the runtime Entity Framework Core metadata for the CharacterQuestState entity, stored in
 * PostgreSQL through Npgsql. Create registers the entity type with its six properties, the Id
 * primary key and one index per foreign-key column, then returns the type. The three
 * CreateForeignKey methods run after that and find those properties by name to link the type to
 * quest definitions and characters. Each foreign key also gets a navigation: two single-quest
 * references on this type and a quest-state collection on the character side. CreateAnnotations
 * maps the type to its table in the data schema.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class CharacterQuestStateEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts given here cover the six properties, one key and three indexes added
            // below, plus the three foreign keys that the CreateForeignKey methods add later.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState),
                baseEntityType,
                propertyCount: 6,
                navigationCount: 3,
                foreignKeyCount: 3,
                unnamedIndexCount: 3,
                keyCount: 1);

            // Id gets a value on insert from GuidV7ValueGeneratorFactory, not from the database.
            // PreferField makes EF read and write the auto-property backing field directly,
            // bypassing the setter. Because afterSaveBehavior is Throw, changing Id on an entity
            // that is already saved raises an exception on SaveChanges.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // The None strategy stops Npgsql from adding its own database-side generation, so the
            // Guid generator above stays the only source of Id values. Every property in this file
            // carries the same annotation.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable Guid, so the active-quest relationship is optional, and a quest state with
            // no active quest stores null.
            var activeQuestId = runtimeEntityType.AddProperty(
                "ActiveQuestId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetProperty("ActiveQuestId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetField("<ActiveQuestId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            activeQuestId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // With no propertyInfo and no fieldInfo, CharacterId is a shadow property. Its value
            // lives only in EF's change tracker and the table column, so code can reach it only
            // through the EF entry API or queries, never through a CLR member.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid?),
                propertyInfo: null,
                fieldInfo: null,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // This property is reflected from RENVOLOR.DataModel.Entities.CharacterQuestState
            // rather than the persistence model. DeclaredOnly lookups find it only on the type
            // that declares it.
            var clientActionPerformed = runtimeEntityType.AddProperty(
                "ClientActionPerformed",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CharacterQuestState).GetProperty("ClientActionPerformed", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CharacterQuestState).GetField("<ClientActionPerformed>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: false);
            clientActionPerformed.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Non-nullable short column. Like ClientActionPerformed above, it is backed by a
            // member declared on the DataModel type, and its sentinel is that type's default
            // value.
            var group = runtimeEntityType.AddProperty(
                "Group",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CharacterQuestState).GetProperty("Group", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CharacterQuestState).GetField("<Group>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (short)0);
            group.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Second optional quest reference. It is shaped like ActiveQuestId and gets its own
            // index and foreign key below.
            var lastFinishedQuestId = runtimeEntityType.AddProperty(
                "LastFinishedQuestId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetProperty("LastFinishedQuestId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetField("<LastFinishedQuestId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            lastFinishedQuestId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The single-column key on Id is the only key. The CreateForeignKey methods of other
            // entity types need it to exist before they can find it with FindKey.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each foreign-key column gets its own unnamed index, so lookups and joins from a
            // quest or character to its quest states do not scan the table.
            var index = runtimeEntityType.AddIndex(
                new[] { activeQuestId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { characterId });

            var index1 = runtimeEntityType.AddIndex(
                new[] { lastFinishedQuestId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links ActiveQuestId to the principal's Id key. Create must already have run on this
        /// type, and the principal's Id key must already exist, because the lookups use the
        /// null-forgiving operator and do not check for a missing match. With ClientSetNull,
        /// deleting a tracked quest definition sets ActiveQuestId to null on loaded quest states,
        /// and the database does not cascade the delete.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ActiveQuestId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            // onDependent is true, so the navigation sits on the quest state. With no fieldInfo,
            // EF reaches RawActiveQuest through its public property.
            declaringEntityType.AddNavigation("RawActiveQuest",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetProperty("RawActiveQuest", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links the CharacterId shadow property to the character's Id. With Cascade, deleting a
        /// character also deletes its quest states.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // This navigation is added to the principal, so principalEntityType must be the
            // Character type. The property and backing field are looked up on that class. The
            // collection has RawQuestStates as its backing field, so EF can fill it without
            // calling a setter.
            principalEntityType.AddNavigation("RawQuestStates",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character).GetProperty("RawQuestStates", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character).GetField("<RawQuestStates>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same shape as CreateForeignKey1, but for LastFinishedQuestId. Finished and active quests
        /// point to the same principal key through separate columns, with separate navigations.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("LastFinishedQuestId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            // Registers RawLastFinishedQuest on the dependent through its public property only, as
            // with RawActiveQuest.
            declaringEntityType.AddNavigation("RawLastFinishedQuest",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState).GetProperty("RawLastFinishedQuest", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to the CharacterQuestState table in the data schema. The null function,
        /// SQL query and view annotations leave the table as its only mapping, so queries and saves
        /// both go to data.CharacterQuestState.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CharacterQuestState");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
