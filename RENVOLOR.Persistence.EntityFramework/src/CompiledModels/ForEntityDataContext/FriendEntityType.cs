/*
 * Builds the runtime EF Core metadata for the Friend entity. Create registers the entity type with
 * five scalar properties, a primary key on Id and a second key on the CharacterId and FriendId
 * pair. CreateAnnotations then maps that type to a table. CreateAnnotations takes the type that
 * Create returns, so Create must run first. Change tracking uses snapshots, so EF detects edits by
 * comparing values with copies it took when it loaded or attached the entity.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore.Query.Internal;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class FriendEntityType
    {
        /// <summary>
        /// The counts passed to AddEntityType match what this method adds: five AddProperty calls,
        /// two AddKey calls, and no navigations, complex properties or indexes. A null
        /// baseEntityType registers the type with no base type.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.Friend",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Friend),
                baseEntityType,
                changeTrackingStrategy: ChangeTrackingStrategy.Snapshot,
                discriminatorProperty: null,
                propertyCount: 5,
                navigationCount: 0,
                complexPropertyCount: 0,
                namedIndexCount: 0,
                unnamedIndexCount: 0,
                keyCount: 2);

            // Id can't be changed once saved, because afterSaveBehavior Throw makes EF throw on
            // such an update. PreferField makes EF read and write the auto-property's backing
            // field, found by its "<Id>k__BackingField" name, instead of calling the property
            // accessors.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Interfaces.Friend).GetProperty("Id", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.Interfaces.Friend).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                nullable: false,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // The Npgsql strategy None sets up no identity or serial column, even though Id is
            // marked ValueGenerated.OnAdd.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Accepted sets no afterSaveBehavior, so unlike the Guid properties it can be updated
            // after the row is saved.
            var accepted = runtimeEntityType.AddProperty(
                "Accepted",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.Interfaces.Friend).GetProperty("Accepted", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.Interfaces.Friend).GetField("<Accepted>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                nullable: false,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false);
            accepted.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterId is part of the alternate key below and throws if changed after save, so
            // an existing row's pair stays fixed.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Interfaces.Friend).GetProperty("CharacterId", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.Interfaces.Friend).GetField("<CharacterId>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                nullable: false,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // FriendId follows the same rules as CharacterId and is the second column of the
            // alternate key.
            var friendId = runtimeEntityType.AddProperty(
                "FriendId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Interfaces.Friend).GetProperty("FriendId", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.Interfaces.Friend).GetField("<FriendId>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                nullable: false,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            friendId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // RequestOpen is another non-nullable flag that stays updatable after save, like
            // Accepted.
            var requestOpen = runtimeEntityType.AddProperty(
                "RequestOpen",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.Interfaces.Friend).GetProperty("RequestOpen", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.Interfaces.Friend).GetField("<RequestOpen>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
                nullable: false,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false);
            requestOpen.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // SetPrimaryKey makes the Id key the one EF uses for identity resolution and change
            // tracking.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // key0 is never used again, but AddKey has already registered the key on the entity
            // type. As an alternate key, it requires each (CharacterId, FriendId) pair to be
            // unique. The pair is ordered, so (A, B) and (B, A) count as different keys and can
            // both exist.
            var key0 = runtimeEntityType.AddKey(
                new[] { characterId, friendId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Maps the type to table "Friend" in schema "friend". The null function, SQL query and
        /// view annotations mean the type is mapped only to that table.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "friend");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "Friend");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
