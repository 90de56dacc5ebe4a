/*
 * Describes to EF Core, at runtime, the shape of one pending-reward row: three Guid properties, a
 * primary key on Id and an index on CharacterId. Create registers the entity type on a
 * RuntimeModel and returns it. CreateAnnotations must then be called on that result to map it to
 * table "CastleSiegePendingReward" in schema "data". The owning context model calls both methods
 * in that order before it finalizes the model. Every property is read and written through its
 * auto-property backing field, found by reflection, rather than through its setter.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForCastleSiegePendingRewardTypedContext
{
    [EntityFrameworkInternal]
    public class CastleSiegePendingRewardEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // These counts describe what is added below: three AddProperty calls, one unnamed
            // index and one key. They are kept in step with those calls, so adding or removing a
            // member means changing the matching count.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegePendingReward",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegePendingReward),
                baseEntityType,
                propertyCount: 3,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is the key. On add, while it still holds its sentinel, a generator from
            // GuidV7ValueGeneratorFactory fills it on the client. PropertySaveBehavior.Throw makes
            // EF Core reject any change to it once the row has been saved. PreferField routes
            // reads and writes through the backing field.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegePendingReward).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegePendingReward).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                propertyAccessMode: PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                nullable: false,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None overrides the model-wide IdentityByDefaultColumn default for this
            // column, so the database does not generate it and the value comes from the
            // client-side generator instead.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterId has no generator, and its after-save behavior Save lets later updates
            // change it.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegePendingReward).GetProperty("CharacterId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegePendingReward).GetField("<CharacterId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ItemDefinitionId is configured like CharacterId. No foreign key or navigation is
            // declared, so in this model EF Core relates it to no other entity.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegePendingReward).GetProperty("ItemDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CastleSiegePendingReward).GetField("<ItemDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The single-column key on Id is what change tracking uses to tell instances apart.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The index is unnamed and not unique, so one character may have several pending
            // rewards, and lookups filtered by CharacterId can use it.
            var index = runtimeEntityType.AddIndex(
                new[] { characterId });

            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query, view and view-schema annotations state that this type
            // maps only to a table.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // Queries and saves target data.CastleSiegePendingReward.
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegePendingReward");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
