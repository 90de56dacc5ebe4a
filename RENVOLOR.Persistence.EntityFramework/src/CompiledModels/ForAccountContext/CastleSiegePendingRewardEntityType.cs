/*
 * Builds the runtime metadata that maps pending castle siege rewards to a PostgreSQL table. Create
 * registers three Guid properties, the primary key on Id and an index on CharacterId.
 * CreateForeignKey1 then ties CharacterId to the principal's Id, and CreateAnnotations sets the
 * table mapping. The foreign key step looks up properties and the principal key by name, so both
 * entity types must already have been created by their Create methods.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    using System;
    using System.Reflection;
    using RENVOLOR.DataModel.Entities;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.ChangeTracking;
    using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Metadata.Internal;
    using Microsoft.EntityFrameworkCore.Storage.Json;
    using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
    using Microsoft.EntityFrameworkCore.ValueGeneration;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

    [EntityFrameworkInternal]
    public class CastleSiegePendingRewardEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the entity's internal collections up front and match what this class
            // adds: three properties, one foreign key, one unnamed index and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegePendingReward",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegePendingReward),
                baseEntityType,
                propertyCount: 3,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);
            
            // Id is filled in on insert by a generator of version 7 GUIDs, which are ordered by
            // creation time. Changing Id after the row is saved throws.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(System.Guid),
                propertyInfo: typeof(CastleSiegePendingReward).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegePendingReward).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new System.Guid("00000000-0000-0000-0000-000000000000"));

            // Strategy None keeps PostgreSQL from generating this column, so its values come from
            // the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterId is set by the caller and, unlike Id, may be changed and saved again
            // after insert.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(System.Guid),
                propertyInfo: typeof(CastleSiegePendingReward).GetProperty("CharacterId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegePendingReward).GetField("<CharacterId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new System.Guid("00000000-0000-0000-0000-000000000000"));

            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The model declares no foreign key for ItemDefinitionId, so it is stored as a plain
            // value.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(System.Guid),
                propertyInfo: typeof(CastleSiegePendingReward).GetProperty("ItemDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegePendingReward).GetField("<ItemDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new System.Guid("00000000-0000-0000-0000-000000000000"));

            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Id alone is the primary key, so one character may hold several pending rewards, even
            // for the same item definition.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            var index = runtimeEntityType.AddIndex(
                new[] { characterId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Required and cascading: every reward needs an existing character and is deleted along
        /// with it, while non-unique allows many rewards per character. No navigation is added, so
        /// neither side can reach the other through a property.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false,
                required: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Leaving function, SQL query and view null maps the type only to the
        /// CastleSiegePendingReward table in the data schema.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegePendingReward");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
