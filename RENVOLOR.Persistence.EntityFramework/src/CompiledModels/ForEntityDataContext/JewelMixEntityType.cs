/*
 * Describes the JewelMix entity to Entity Framework Core's runtime model and maps it to
 * PostgreSQL. Create runs first: it registers the five scalar properties, the Id primary key and
 * one index per foreign-key column. The CreateForeignKey methods run after that, because they find
 * those properties by name on the declaring type and the Id key on each principal type. They link
 * the entity to a game configuration and to two item definitions. CreateAnnotations then maps the
 * entity to the JewelMix table in the config schema.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    using System;
    using System.Reflection;
    using RENVOLOR.Persistence.EntityFramework.Model;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.ChangeTracking;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

    [EntityFrameworkInternal]
    public class JewelMixEntityType
    {
        /// <summary>
        /// Returns an entity type that has properties, key and indexes but no relationships yet;
        /// baseEntityType stays null unless an inheritance parent is passed in.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the runtime collections and have to match what is added below. There
            // are five properties, three indexes and one key. The navigation count of two covers
            // RawMixedJewel and RawSingleJewel, which are added on this type later. RawJewelMixes
            // is added on GameConfiguration.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.JewelMix",
                typeof(JewelMix),
                baseEntityType,
                propertyCount: 5,
                navigationCount: 2,
                foreignKeyCount: 3,
                unnamedIndexCount: 3,
                keyCount: 1);

            // On add, the generator created by the factory supplies the Id whenever the current
            // value equals the sentinel. PreferField makes EF read and write the backing field
            // rather than the property. Throw makes a change to Id after saving fail.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(JewelMix).GetProperty("Id", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(JewelMix).GetField("<Id>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // None keeps PostgreSQL from treating Id as an identity or serial column, so the key
            // value comes only from the client-side generator.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // There is no CLR property or field behind GameConfigurationId, so it is a shadow
            // property and only the change tracker holds its value.
            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(Guid?),
                propertyInfo: null,
                fieldInfo: null,
                nullable: true);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var mixedJewelId = runtimeEntityType.AddProperty(
                "MixedJewelId",
                typeof(Guid?),
                propertyInfo: typeof(JewelMix).GetProperty("MixedJewelId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(JewelMix).GetField("<MixedJewelId>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                nullable: true);
            mixedJewelId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // DeclaredOnly limits the reflection lookup to members declared directly on the type
            // searched. That is why Number is looked up on the DataModel.Configuration JewelMix
            // type and not on the persistence JewelMix. Because it is a non-nullable byte, 0 is
            // its default.
            var number = runtimeEntityType.AddProperty(
                "Number",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.JewelMix).GetProperty("Number", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.JewelMix).GetField("<Number>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                nullable: false,
                sentinel: (byte)0);
            number.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var singleJewelId = runtimeEntityType.AddProperty(
                "SingleJewelId",
                typeof(Guid?),
                propertyInfo: typeof(JewelMix).GetProperty("SingleJewelId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(JewelMix).GetField("<SingleJewelId>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                nullable: true);
            singleJewelId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key is a single column, Id. CreateForeignKey methods on other entity types can
            // find it with FindKey on Id.
            var key = runtimeEntityType.AddKey(
                [id]);
            runtimeEntityType.SetPrimaryKey(key);

            // These are the three unnamed indexes, one for each foreign-key column, so joins and
            // deletes on GameConfigurationId, MixedJewelId and SingleJewelId can use an index.
            var index = runtimeEntityType.AddIndex(
                [gameConfigurationId]);

            var index0 = runtimeEntityType.AddIndex(
                [mixedJewelId]);

            var index1 = runtimeEntityType.AddIndex(
                [singleJewelId]);

            return runtimeEntityType;
        }

        /// <summary>
        /// Links JewelMix.GameConfigurationId to the principal's Id key. It is not unique, so one
        /// configuration can own many mixes. Cascade deletes the mixes when their configuration is
        /// deleted.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false);

            // The navigation is placed on the principal side only, as the RawJewelMixes collection
            // on GameConfiguration. JewelMix gets no reference back to its configuration.
            var rawJewelMixes = principalEntityType.AddNavigation("RawJewelMixes",
                runtimeForeignKey,
                onDependent: false,
                typeof(System.Collections.Generic.ICollection<JewelMix>),
                propertyInfo: typeof(GameConfiguration).GetProperty("RawJewelMixes", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GameConfiguration).GetField("<RawJewelMixes>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links MixedJewelId to the principal's Id. With ClientSetNull, EF sets MixedJewelId to
        /// null on tracked JewelMix rows when the referenced item is deleted.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MixedJewelId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull,
                unique: false);

            // This reference navigation lives on the dependent. With no backing field given, EF
            // goes through the RawMixedJewel property.
            var rawMixedJewel = declaringEntityType.AddNavigation("RawMixedJewel",
                runtimeForeignKey,
                onDependent: true,
                typeof(ItemDefinition),
                propertyInfo: typeof(JewelMix).GetProperty("RawMixedJewel", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Follows the same pattern as CreateForeignKey2, but for SingleJewelId and its
        /// RawSingleJewel navigation, with the same ClientSetNull delete rule.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SingleJewelId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull,
                unique: false);

            var rawSingleJewel = declaringEntityType.AddNavigation("RawSingleJewel",
                runtimeForeignKey,
                onDependent: true,
                typeof(ItemDefinition),
                propertyInfo: typeof(JewelMix).GetProperty("RawSingleJewel", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Fixes the relational mapping to the table config.JewelMix.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // A null function name, SQL query and view mean the entity is mapped only to the table
            // set below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "JewelMix");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
