/*
 * Registers the Character entity in an Entity Framework Core compiled runtime model for PostgreSQL
 * through Npgsql, so this mapping is read from code rather than built by convention. Create adds
 * one runtime entity type with 25 scalar properties. Each property is tied to a CLR property and
 * its auto-property backing field. Create then sets Id as the primary key, adds a unique index on
 * Name and returns the type. CreateAnnotations then attaches the schema and table mapping to that
 * same object. Every property gets Npgsql value-generation strategy None, so no column is mapped
 * as an identity or serial column.
 */
using System;
using System.Reflection;
using RENVOLOR.DataModel.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForMiniGameRankingEntryTypedContext
{
    /// <summary>
    /// Marks the class as EF Core infrastructure; it has only static members, which build metadata
    /// for one entity type.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class CharacterEntityType
    {
        /// <summary>
        /// Builds metadata in a fixed order: the entity type, then each property, then the key,
        /// which needs the id property object, and finally the index, which needs name.
        /// baseEntityType is passed straight through; with null the type has no parent in an
        /// inheritance hierarchy.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts passed here match what follows: 25 AddProperty calls, no foreign keys,
            // one unnamed index and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.Character",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.Character),
                baseEntityType,
                indexerPropertyInfo: null,
                propertyCount: 25,
                foreignKeyCount: 0,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is the only generated property. On add, if its value still equals the sentinel
            // (the default Guid), EF calls the version 7 GUID generator on the client.
            // PropertySaveBehavior.Throw makes any change to Id after the entity has been saved
            // raise an exception instead of being written.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(Character).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps Npgsql from treating the key as an identity or serial column, so
            // the value comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // No nullable flag is passed here, unlike CurrentMapId and InventoryId, so the model
            // marks this Guid? column as required even though the CLR type allows null.
            var characterClassId = runtimeEntityType.AddProperty(
                "CharacterClassId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Character).GetProperty("CharacterClassId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Character).GetField("<CharacterClassId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);
            characterClassId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // PreferField makes EF read and write the compiler-generated backing field named in
            // fieldInfo, bypassing the property accessors. This applies here and to every property
            // added after this one.
            var characterSlot = runtimeEntityType.AddProperty(
                "CharacterSlot",
                typeof(byte),
                propertyInfo: typeof(Character).GetProperty("CharacterSlot", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<CharacterSlot>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: (byte)0);
            characterSlot.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterStatus is an enum; its sentinel is set below in provider terms instead of
            // being passed as an enum value.
            var characterStatus = runtimeEntityType.AddProperty(
                "CharacterStatus",
                typeof(CharacterStatus),
                propertyInfo: typeof(Character).GetProperty("CharacterStatus", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<CharacterStatus>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);
            // The sentinel comes from the store value 0, converted back to the enum, so whichever
            // member maps to 0 is the value EF treats as not set. The literal is an int, whereas
            // Pose uses a byte literal.
            characterStatus.SetSentinelFromProviderValue(0);
            characterStatus.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The sentinel equals default(DateTime): year 1, midnight, with
            // DateTimeKind.Unspecified.
            var createDate = runtimeEntityType.AddProperty(
                "CreateDate",
                typeof(DateTime),
                propertyInfo: typeof(Character).GetProperty("CreateDate", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<CreateDate>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));
            createDate.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Optional map reference: nullable true lets the column hold null, and null is already
            // the CLR default for Guid?, so no sentinel is given.
            var currentMapId = runtimeEntityType.AddProperty(
                "CurrentMapId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Character).GetProperty("CurrentMapId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Character).GetField("<CurrentMapId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            currentMapId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The sentinel literal is 0L so that it has the property's CLR type, long.
            var experience = runtimeEntityType.AddProperty(
                "Experience",
                typeof(long),
                propertyInfo: typeof(Character).GetProperty("Experience", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<Experience>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0L);
            experience.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Plain int counters such as this one use their CLR default, 0, as the sentinel.
            var inventoryExtensions = runtimeEntityType.AddProperty(
                "InventoryExtensions",
                typeof(int),
                propertyInfo: typeof(Character).GetProperty("InventoryExtensions", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<InventoryExtensions>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            inventoryExtensions.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var inventoryId = runtimeEntityType.AddProperty(
                "InventoryId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Character).GetProperty("InventoryId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Character).GetField("<InventoryId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            inventoryId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The bool sentinel is false, its CLR default.
            var isStoreOpened = runtimeEntityType.AddProperty(
                "IsStoreOpened",
                typeof(bool),
                propertyInfo: typeof(Character).GetProperty("IsStoreOpened", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<IsStoreOpened>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false);
            isStoreOpened.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A byte array maps to a single binary column (bytea in PostgreSQL). nullable true
            // allows a character with no stored configuration.
            var keyConfiguration = runtimeEntityType.AddProperty(
                "KeyConfiguration",
                typeof(byte[]),
                propertyInfo: typeof(Character).GetProperty("KeyConfiguration", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<KeyConfiguration>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            keyConfiguration.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var levelUpPoints = runtimeEntityType.AddProperty(
                "LevelUpPoints",
                typeof(int),
                propertyInfo: typeof(Character).GetProperty("LevelUpPoints", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<LevelUpPoints>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            levelUpPoints.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Mirrors Experience: a long with sentinel 0L.
            var masterExperience = runtimeEntityType.AddProperty(
                "MasterExperience",
                typeof(long),
                propertyInfo: typeof(Character).GetProperty("MasterExperience", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<MasterExperience>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0L);
            masterExperience.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var masterLevelUpPoints = runtimeEntityType.AddProperty(
                "MasterLevelUpPoints",
                typeof(int),
                propertyInfo: typeof(Character).GetProperty("MasterLevelUpPoints", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<MasterLevelUpPoints>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            masterLevelUpPoints.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Same mapping as KeyConfiguration: an optional byte array stored in one binary
            // column.
            var muHelperConfiguration = runtimeEntityType.AddProperty(
                "MuHelperConfiguration",
                typeof(byte[]),
                propertyInfo: typeof(Character).GetProperty("MuHelperConfiguration", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<MuHelperConfiguration>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            muHelperConfiguration.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Name is required, since no nullable flag is passed, and limited to 10 characters,
            // which becomes the column's length limit. It is also the only column of the unique
            // index built near the end of Create.
            var name = runtimeEntityType.AddProperty(
                "Name",
                typeof(string),
                propertyInfo: typeof(Character).GetProperty("Name", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<Name>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                maxLength: 10);
            name.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var playerKillCount = runtimeEntityType.AddProperty(
                "PlayerKillCount",
                typeof(int),
                propertyInfo: typeof(Character).GetProperty("PlayerKillCount", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<PlayerKillCount>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            playerKillCount.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Pose is another enum that is converted to a column value.
            var pose = runtimeEntityType.AddProperty(
                "Pose",
                typeof(CharacterPose),
                propertyInfo: typeof(Character).GetProperty("Pose", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<Pose>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);
            // Here the sentinel literal is a byte, unlike the int literals used for
            // CharacterStatus and State.
            pose.SetSentinelFromProviderValue((byte)0);
            pose.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Map coordinates are single bytes, so each ranges from 0 to 255, and 0 is the
            // sentinel.
            var positionX = runtimeEntityType.AddProperty(
                "PositionX",
                typeof(byte),
                propertyInfo: typeof(Character).GetProperty("PositionX", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<PositionX>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: (byte)0);
            positionX.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var positionY = runtimeEntityType.AddProperty(
                "PositionY",
                typeof(byte),
                propertyInfo: typeof(Character).GetProperty("PositionY", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<PositionY>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: (byte)0);
            positionY.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var state = runtimeEntityType.AddProperty(
                "State",
                typeof(HeroState),
                propertyInfo: typeof(Character).GetProperty("State", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<State>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);
            // State uses the same int-valued provider sentinel as CharacterStatus: the enum member
            // stored as 0 counts as not set.
            state.SetSentinelFromProviderValue(0);
            state.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var stateRemainingSeconds = runtimeEntityType.AddProperty(
                "StateRemainingSeconds",
                typeof(int),
                propertyInfo: typeof(Character).GetProperty("StateRemainingSeconds", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<StateRemainingSeconds>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            stateRemainingSeconds.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // StoreName is optional and, unlike Name, has no length limit set here.
            var storeName = runtimeEntityType.AddProperty(
                "StoreName",
                typeof(string),
                propertyInfo: typeof(Character).GetProperty("StoreName", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<StoreName>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            storeName.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var usedFruitPoints = runtimeEntityType.AddProperty(
                "UsedFruitPoints",
                typeof(int),
                propertyInfo: typeof(Character).GetProperty("UsedFruitPoints", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<UsedFruitPoints>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            usedFruitPoints.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // UsedNegFruitPoints is the 25th and last property, which matches propertyCount in
            // AddEntityType.
            var usedNegFruitPoints = runtimeEntityType.AddProperty(
                "UsedNegFruitPoints",
                typeof(int),
                propertyInfo: typeof(Character).GetProperty("UsedNegFruitPoints", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Character).GetField("<UsedNegFruitPoints>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            usedNegFruitPoints.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key is built from the id property object created above, so Id must already be
            // added before this call.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            // AddKey only registers the key; SetPrimaryKey makes it the key EF uses for identity
            // tracking and the table's primary key.
            runtimeEntityType.SetPrimaryKey(key);

            // This is a unique index on Name alone, so the database rejects an insert or update
            // that would give two characters the same name. It is the single unnamed index counted
            // in AddEntityType.
            var index = runtimeEntityType.AddIndex(
                new[] { name },
                unique: true);

            // Returns the fully populated type so it can be handed to CreateAnnotations.
            return runtimeEntityType;
        }

        /// <summary>
        /// Adds the relational annotations to an entity type produced by Create. It touches no
        /// properties, keys or indexes.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query, view and view schema annotations mean the type maps to
            // none of those, which leaves the table below as its only mapping.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Places the table in the PostgreSQL schema data, so generated SQL names it
            // data."Character" rather than using the default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // The table name is Character, the same as the CLR class name.
            runtimeEntityType.AddAnnotation("Relational:TableName", "Character");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
