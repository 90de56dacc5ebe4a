/*
 * Builds the Entity Framework Core runtime metadata for the Friend entity, which has five
 * properties, a Guid primary key Id, and an alternate key over CharacterId and FriendId. Create
 * adds the type and its properties to the RuntimeModel and then declares both keys.
 * CreateAnnotations needs the entity type that Create returns, and it maps that type to the Friend
 * table in the friend schema. The alternate key makes each CharacterId and FriendId pair unique,
 * so saving a second row with the same pair fails; the reversed pair is a different key value.
 */
using System;
using System.Reflection;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class FriendEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The declared counts of 5 properties and 2 keys match the five AddProperty calls and
            // the two AddKey calls below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.Friend",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.Friend),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyCount: 5,
                namedIndexCount: 0,
                keyCount: 2);

            // Unlike the other Guid properties, Id uses ValueGenerated.OnAdd, so EF supplies a
            // value when a Friend is added with Id still unset. The Throw setting forbids changing
            // Id after the row is saved.
            var Id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(Friend).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(Friend).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            Id.SetAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Accepted and RequestOpen pass no value-generation or save behaviour, so they take
            // the defaults and can still be updated after insert.
            var Accepted = runtimeEntityType.AddProperty(
                "Accepted",
                typeof(bool),
                propertyInfo: typeof(Friend).GetProperty("Accepted", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(Friend).GetField("<Accepted>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: false,
                sentinel: false);
            Accepted.SetAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterId and FriendId are never generated, so the code must set both before
            // insert. Because they form the alternate key, neither can be changed once the row is
            // saved.
            var CharacterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid),
                propertyInfo: typeof(Friend).GetProperty("CharacterId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(Friend).GetField("<CharacterId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            CharacterId.SetAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var FriendId = runtimeEntityType.AddProperty(
                "FriendId",
                typeof(Guid),
                propertyInfo: typeof(Friend).GetProperty("FriendId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(Friend).GetField("<FriendId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            FriendId.SetAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var RequestOpen = runtimeEntityType.AddProperty(
                "RequestOpen",
                typeof(bool),
                propertyInfo: typeof(Friend).GetProperty("RequestOpen", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(Friend).GetField("<RequestOpen>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: false,
                sentinel: false);
            RequestOpen.SetAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Only Id becomes the primary key, so rows are identified and change-tracked by Id
            // rather than by the pair of ids.
            var key = runtimeEntityType.AddKey(
                new[] { Id });
            runtimeEntityType.SetPrimaryKey(key);
            // This second key is an alternate key: it is not the primary key, but it still
            // requires every CharacterId and FriendId combination to be unique and non-null.
            var key0 = runtimeEntityType.AddKey(
                new[] { CharacterId, FriendId });

            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Only Schema and TableName get values here. The null function, query and view
            // annotations mean the entity reads from and writes to the friend.Friend table.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "friend");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "Friend");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
