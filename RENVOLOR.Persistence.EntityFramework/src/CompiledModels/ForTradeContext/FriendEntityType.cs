/*
 * Describes the Friend entity to EF Core at runtime. Create registers five properties, with a Guid
 * Id as the primary key and a second unique key on the CharacterId and FriendId pair.
 * CreateAnnotations maps the type to the Friend table in the friend schema. Of the five
 * properties, only the two boolean flags, Accepted and RequestOpen, may change after the row is
 * saved, while the three Guids are fixed once stored. CreateAnnotations works on the entity type
 * returned by Create, so it runs afterward.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public partial class FriendEntityType
    {
        /// <summary>
        /// Adds the type sized for five properties and two keys, matching the AddProperty and
        /// AddKey calls below. Each property is bound to its public property and to its
        /// auto-property backing field.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.Friend",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.Friend),
                baseEntityType,
                sharedClrType: false,
                propertyCount: 5,
                keyCount: 2);

            // Id is marked as generated on add, so its value is produced when a new Friend is
            // added. The Npgsql strategy None keeps the column from being an identity column, and
            // Throw forbids changing Id after the entity is saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(Friend).GetProperty("Id", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance),
                fieldInfo: typeof(Friend).GetField("<Id>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // PreferField makes EF read and write the backing field rather than the property
            // accessor. Save for both before-save and after-save means the flag is written on
            // insert and on every later update, so a change such as accepting a request is
            // persisted.
            var accepted = runtimeEntityType.AddProperty(
                "Accepted",
                typeof(bool),
                propertyInfo: typeof(Friend).GetProperty("Accepted", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance),
                fieldInfo: typeof(Friend).GetField("<Accepted>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            accepted.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterId throws if it is modified after save, because it is part of the alternate
            // key below, which must stay stable.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid),
                propertyInfo: typeof(Friend).GetProperty("CharacterId", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance),
                fieldInfo: typeof(Friend).GetField("<CharacterId>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // FriendId has the same fixed-after-save rule as CharacterId for the same reason: it
            // completes the alternate key.
            var friendId = runtimeEntityType.AddProperty(
                "FriendId",
                typeof(Guid),
                propertyInfo: typeof(Friend).GetProperty("FriendId", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance),
                fieldInfo: typeof(Friend).GetField("<FriendId>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            friendId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // RequestOpen uses the same settings as Accepted: field access, and it is saved on
            // both insert and update.
            var requestOpen = runtimeEntityType.AddProperty(
                "RequestOpen",
                typeof(bool),
                propertyInfo: typeof(Friend).GetProperty("RequestOpen", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance),
                fieldInfo: typeof(Friend).GetField("<RequestOpen>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            requestOpen.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Id alone is the primary key, so it is the identity EF uses to track and update a
            // Friend row.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // This alternate key makes each (CharacterId, FriendId) pair unique across rows. For
            // example, (A, B) may exist only once, but (B, A) counts as a different pair, so one
            // row per direction is allowed.
            runtimeEntityType.AddKey(
                new[] { characterId, friendId });

            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The type maps to the Friend table in the friend schema. The null function, query and
            // view annotations keep it a plain table mapping.
            runtimeEntityType.AddAnnotation("Relational:Schema", "friend");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "Friend");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
            // Customize is a partial method with no body here; without an implementation elsewhere
            // in the class, the call does nothing.
            Customize(runtimeEntityType);
        }

        static partial void Customize(RuntimeEntityType runtimeEntityType);
    }
}
