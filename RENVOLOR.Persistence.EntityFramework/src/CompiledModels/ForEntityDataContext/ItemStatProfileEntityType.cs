/*
 * Describes the ItemStatProfile entity to Entity Framework Core as runtime model metadata mapped
 * to PostgreSQL through Npgsql. Create registers the entity's six properties, its primary key and
 * a unique index. CreateForeignKey1 then links the GameConfigurationId column to a principal
 * entity and adds that principal's RawItemStatProfiles collection. CreateAnnotations maps the
 * entity to a table. CreateForeignKey1 finds GameConfigurationId by name, so Create must run on
 * the same entity type first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class ItemStatProfileEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the entity type's member storage up front, and they should match the
            // members added below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemStatProfile",
                typeof(ItemStatProfile),
                baseEntityType,
                propertyCount: 6,
                navigationCount: 2,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Throw makes EF reject any change to Id once the row is saved. A key equal to the
            // sentinel counts as unset, so on add the factory's generator supplies the value in
            // the client.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(ItemStatProfile).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemStatProfile).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // None keeps Npgsql from giving the column an identity or serial default, which leaves
            // value creation to the generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // DeclaredOnly limits each reflection lookup to members declared on the type named, so
            // every lookup names the type that holds that property.
            var excellentLevelAdd = runtimeEntityType.AddProperty(
                "ExcellentLevelAdd",
                typeof(int?),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemStatProfile).GetProperty("ExcellentLevelAdd", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemStatProfile).GetField("<ExcellentLevelAdd>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            excellentLevelAdd.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Without a propertyInfo or fieldInfo this is a shadow property: EF keeps its value in
            // change tracking rather than in a CLR member. It holds the foreign key that
            // CreateForeignKey1 looks up by name.
            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(Guid?),
                nullable: true);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var levelPerItemLevel = runtimeEntityType.AddProperty(
                "LevelPerItemLevel",
                typeof(int?),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemStatProfile).GetProperty("LevelPerItemLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemStatProfile).GetField("<LevelPerItemLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            levelPerItemLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Name is the only column here that is not nullable besides the key, and it takes part
            // in the unique index below.
            var name = runtimeEntityType.AddProperty(
                "Name",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemStatProfile).GetProperty("Name", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemStatProfile).GetField("<Name>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: false);
            name.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var strengthPerOptionLevel = runtimeEntityType.AddProperty(
                "StrengthPerOptionLevel",
                typeof(int?),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemStatProfile).GetProperty("StrengthPerOptionLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemStatProfile).GetField("<StrengthPerOptionLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            strengthPerOptionLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Names must be unique within one configuration. Two profiles named "X" under the same
            // GameConfigurationId conflict, while the same name under two different configurations
            // is allowed. PostgreSQL treats NULLs as distinct by default, so rows with a null
            // GameConfigurationId do not collide with each other.
            runtimeEntityType.AddIndex(
                new[] { gameConfigurationId, name },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Both entity types must already exist. The principal must also have a key on its Id
        /// property, or FindKey finds nothing to reference.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // The key is optional (required: false), so a profile can exist without a
            // configuration. Cascade makes deleting a configuration also delete its profiles, and
            // unique: false allows many profiles per configuration.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false,
                required: false,
                requiredDependent: false,
                ownership: false);

            // The only navigation added here is the collection on the principal side (onDependent:
            // false). It is bound to GameConfiguration's RawItemStatProfiles member and its
            // backing field.
            var rawItemStatProfiles = principalEntityType.AddNavigation("RawItemStatProfiles",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<ItemStatProfile>),
                propertyInfo: typeof(GameConfiguration).GetProperty("RawItemStatProfiles", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GameConfiguration).GetField("<RawItemStatProfiles>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null entries clear function, SQL query and view mappings. This leaves the entity
            // mapped only to the config.ItemStatProfile table.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemStatProfile");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
