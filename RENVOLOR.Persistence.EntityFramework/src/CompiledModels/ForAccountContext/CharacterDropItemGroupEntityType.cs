/*
 * Builds the runtime metadata for the join rows between characters and drop item groups, stored in
 * the data.CharacterDropItemGroup table. Create registers the two Guid columns and makes them
 * together the primary key. CreateForeignKey1 links CharacterId to the character's Id and adds
 * navigations in both directions, and CreateAnnotations sets the table mapping. CreateForeignKey1
 * finds properties and keys by name, so both entity types must be created before it runs.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using RENVOLOR.Persistence.EntityFramework.Model;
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
    public class CharacterDropItemGroupEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts cover two properties, one navigation on this side, one foreign key and
            // one key; no index is declared here.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 1,
                foreignKeyCount: 1,
                keyCount: 1);
            
            // Neither key column is generated, so the caller must set both before insert. Because
            // they form the key, changing either after saving throws.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(System.Guid),
                propertyInfo: typeof(CharacterDropItemGroup).GetProperty("CharacterId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CharacterDropItemGroup).GetField("<CharacterId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new System.Guid("00000000-0000-0000-0000-000000000000"));

            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The model declares no foreign key for DropItemGroupId, so only the character side of
            // the pair is linked.
            var dropItemGroupId = runtimeEntityType.AddProperty(
                "DropItemGroupId",
                typeof(System.Guid),
                propertyInfo: typeof(CharacterDropItemGroup).GetProperty("DropItemGroupId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CharacterDropItemGroup).GetField("<DropItemGroupId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new System.Guid("00000000-0000-0000-0000-000000000000"));

            dropItemGroupId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The composite key makes each character and drop item group pair unique, so adding
            // the same group twice for one character conflicts on the key.
            var key = runtimeEntityType.AddKey(
                new[] { characterId, dropItemGroupId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Required and cascading: a join row needs an existing character and is deleted along
            // with it, while non-unique lets one character join many groups.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false,
                required: true);

            // Character is the reference from the join row to its owner. PreferField makes EF Core
            // read and write the backing field rather than the property, and the reference is
            // loaded lazily, not eagerly.
            var characterNavigation = declaringEntityType.AddNavigation("Character",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character),
                propertyInfo: typeof(CharacterDropItemGroup).GetProperty("Character", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CharacterDropItemGroup).GetField("<Character>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            // JoinedDropItemGroups is the inverse collection on Character. It is built on the same
            // foreign key, so EF Core treats it and Character as the two ends of one relationship.
            var joinedDropItemGroupsNavigation = principalEntityType.AddNavigation("JoinedDropItemGroups",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character).GetProperty("JoinedDropItemGroups", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character).GetField("<JoinedDropItemGroups>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Leaving function, SQL query and view null maps the type only to the
            // CharacterDropItemGroup table in the data schema.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CharacterDropItemGroup");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
