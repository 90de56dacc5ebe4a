/*
 * Builds Entity Framework Core runtime metadata for the CharacterDropItemGroup join entity, which
 * pairs a Character with a DropItemGroup through a composite key of both Guid ids. Create
 * registers the entity, its two key properties, the primary key and an index. CreateForeignKey1
 * and CreateForeignKey2 then link each key column to its principal's "Id" key and add the
 * navigations. CreateAnnotations maps the entity to a PostgreSQL table. The foreign key methods
 * look up properties by name, so Create must already have run on the declaring type, and each
 * principal type must already have its "Id" property and key.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Metadata.Internal;
    using Microsoft.EntityFrameworkCore.Storage;
    using Microsoft.EntityFrameworkCore.Storage.Json;
    using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
    using Microsoft.EntityFrameworkCore.ChangeTracking;

    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class CharacterDropItemGroupEntityType
    {
        /// <summary>
        /// The counts presize the entity's storage. They match the two properties, one key and one
        /// index added here, plus the two foreign keys and two dependent-side navigations added by
        /// the foreign key methods.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 1,
                keyCount: 1);

            // The value is never generated, so callers must set it before insert. Because the
            // property is part of the primary key, afterSaveBehavior Throw makes any change to it
            // after saving raise an error instead of being persisted.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup).GetProperty("CharacterId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup).GetField("<CharacterId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));

            // Tells the PostgreSQL provider not to make this an identity or serial column,
            // consistent with ValueGenerated.Never above.
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", (object)global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Configured exactly like CharacterId: required, never generated, and fixed once
            // saved.
            var dropItemGroupId = runtimeEntityType.AddProperty(
                "DropItemGroupId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup).GetProperty("DropItemGroupId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup).GetField("<DropItemGroupId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));

            dropItemGroupId.AddAnnotation("Npgsql:ValueGenerationStrategy", (object)global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The composite key allows each character and group pair only once. For example, (C1,
            // G1) and (C1, G2) can coexist, but a second (C1, G1) is a duplicate key.
            var key = runtimeEntityType.AddKey(
                new[] { characterId, dropItemGroupId });
            runtimeEntityType.SetPrimaryKey(key);

            // The primary key leads with CharacterId, so it cannot serve lookups by group alone.
            // This separate index covers DropItemGroupId, the column used by the second foreign
            // key.
            var index = runtimeEntityType.AddIndex(
                new[] { dropItemGroupId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links CharacterId to the Character's "Id" key. Because the key is required with cascade
        /// delete, deleting a Character also deletes all of its link rows.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            // The dependent-side reference from a link row to its Character, read and written
            // through the compiler-generated backing field.
            var character = declaringEntityType.AddNavigation("Character",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup).GetProperty("Character", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup).GetField("<Character>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // The inverse collection on Character, holding every link row that points at that
            // character.
            var joinedDropItemGroups = principalEntityType.AddNavigation("JoinedDropItemGroups",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character).GetProperty("JoinedDropItemGroups", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character).GetField("<JoinedDropItemGroups>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links DropItemGroupId to the DropItemGroup's "Id" key, also required with cascade
        /// delete. Unlike the first key, only the dependent-side navigation is added, so no
        /// collection from DropItemGroup back to these rows is configured here.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("DropItemGroupId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            var dropItemGroup = declaringEntityType.AddNavigation("DropItemGroup",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup).GetProperty("DropItemGroup", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup).GetField("<DropItemGroup>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Null function, SQL query and view settings leave the entity mapped only to the table
        /// "CharacterDropItemGroup" in schema "data".
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CharacterDropItemGroup");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
