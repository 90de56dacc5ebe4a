/*
 * Describes the ItemDropItemGroup entity to Entity Framework Core as runtime metadata on a
 * RuntimeModel, covering its columns, key, indexes, relationships and table mapping. Create
 * registers the seventeen scalar properties, the primary key on Id and two indexes, and must run
 * first, because CreateForeignKey1 and CreateForeignKey2 look those properties up by name. The
 * foreign-key methods also need the principal entity types already created with their Id keys, so
 * they can link ItemDefinitionId and MonsterId to them and attach navigations. CreateAnnotations
 * places the type in the PostgreSQL schema config. Scalar members are reached through reflection
 * on whichever class declares them.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// The attribute marks the class as EF Core infrastructure rather than application API; every
    /// member is static, so no instance is ever needed.
    /// </summary>
    [EntityFrameworkInternal]
    public class ItemDropItemGroupEntityType
    {
        /// <summary>
        /// Builds and returns the entity type so the caller can hand it to the foreign-key methods
        /// and CreateAnnotations; a null baseEntityType means the type is a root with no mapped
        /// base type.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts presize the type's storage: 17 matches the AddProperty calls below, the
            // two foreign keys are added by CreateForeignKey1 and CreateForeignKey2, the two
            // unnamed indexes cover ItemDefinitionId and MonsterId, and the one key is Id.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyCount: 17,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // The primary key gets its value on add from the factory's generator, and
            // PropertySaveBehavior.Throw makes EF raise an exception if Id is changed on an entity
            // that is already saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // No identity or serial column is requested in PostgreSQL, so the key value comes only
            // from the client-side generator set above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Reflection targets the class named here because DeclaredOnly skips inherited
            // members; if the Chance property moved to another class, GetProperty and GetField
            // would return null for this lookup.
            var chance = runtimeEntityType.AddProperty(
                "Chance",
                typeof(double),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("Chance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<Chance>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0.0);
            // The same None annotation follows every property in this method, so none of these
            // columns uses a database-side generation strategy.
            chance.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // LocalizedString is not a provider type, so this non-nullable property cannot be
            // stored without the converter set just below.
            var description = runtimeEntityType.AddProperty(
                "Description",
                typeof(global::RENVOLOR.Interfaces.LocalizedString),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("Description", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<Description>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            // For example, a LocalizedString whose Value is null is written as an empty string
            // rather than NULL, and a stored "abc" is read back as new LocalizedString("abc").
            description.SetValueConverter(new ValueConverter<global::RENVOLOR.Interfaces.LocalizedString, string>(
                value => value.Value ?? string.Empty,
                value => new global::RENVOLOR.Interfaces.LocalizedString(value)));
            // The sentinel is given as a provider-side string and relies on the converter above to
            // turn it into a LocalizedString.
            description.SetSentinelFromProviderValue("");
            description.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // DropEffect is declared on the configuration ItemDropItemGroup class, not on
            // DropItemGroup; with no converter set, the enum is stored by its underlying numeric
            // value.
            var dropEffect = runtimeEntityType.AddProperty(
                "DropEffect",
                typeof(global::RENVOLOR.DataModel.Configuration.ItemDropEffect),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup).GetProperty("DropEffect", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup).GetField("<DropEffect>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            // The sentinel is the enum value whose provider value is 0, which EF treats as the
            // property's unset value.
            dropEffect.SetSentinelFromProviderValue(0);
            dropEffect.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Being float?, a null here is stored as SQL NULL, unlike Chance, which is a
            // non-nullable double.
            var excellentOptionsAddChance = runtimeEntityType.AddProperty(
                "ExcellentOptionsAddChance",
                typeof(float?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("ExcellentOptionsAddChance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<ExcellentOptionsAddChance>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            excellentOptionsAddChance.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Nullable int, so an unset maximum persists as NULL instead of a number.
            var excellentOptionsMaximumOptionsPerItem = runtimeEntityType.AddProperty(
                "ExcellentOptionsMaximumOptionsPerItem",
                typeof(int?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("ExcellentOptionsMaximumOptionsPerItem", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<ExcellentOptionsMaximumOptionsPerItem>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            excellentOptionsMaximumOptionsPerItem.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // With no property or field info this is a shadow property: its value lives only in
            // EF's change tracker and is the dependent side of CreateForeignKey1.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid?),
                propertyInfo: null,
                fieldInfo: null,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Nullable byte, so values are limited to 0 through 255 or NULL.
            var itemLevel = runtimeEntityType.AddProperty(
                "ItemLevel",
                typeof(byte?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("ItemLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<ItemLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            itemLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Unlike DropEffect, ItemType is declared on DropItemGroup; it is non-nullable and
            // stored as its underlying number.
            var itemType = runtimeEntityType.AddProperty(
                "ItemType",
                typeof(global::RENVOLOR.DataModel.Configuration.SpecialItemType),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("ItemType", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<ItemType>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            // As with DropEffect, the unset value is the enum member whose provider value is 0.
            itemType.SetSentinelFromProviderValue(0);
            itemType.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A non-nullable byte, so levels range from 0 through 255, and the sentinel is the CLR
            // default (byte)0.
            var maximumLevel = runtimeEntityType.AddProperty(
                "MaximumLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup).GetProperty("MaximumLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup).GetField("<MaximumLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            maximumLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // This and MinimumMonsterLevel are nullable, while MaximumLevel and MinimumLevel are
            // not; nothing in this metadata checks that a minimum is at most its maximum.
            var maximumMonsterLevel = runtimeEntityType.AddProperty(
                "MaximumMonsterLevel",
                typeof(byte?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("MaximumMonsterLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<MaximumMonsterLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            maximumMonsterLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Declared on the configuration ItemDropItemGroup class, like MaximumLevel, so both
            // are looked up there.
            var minimumLevel = runtimeEntityType.AddProperty(
                "MinimumLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup).GetProperty("MinimumLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup).GetField("<MinimumLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            minimumLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Nullable byte, stored as NULL when no minimum monster level is set.
            var minimumMonsterLevel = runtimeEntityType.AddProperty(
                "MinimumMonsterLevel",
                typeof(byte?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetProperty("MinimumMonsterLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup).GetField("<MinimumMonsterLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            minimumMonsterLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A non-nullable int column whose sentinel is the CLR default 0.
            var moneyAmount = runtimeEntityType.AddProperty(
                "MoneyAmount",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup).GetProperty("MoneyAmount", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup).GetField("<MoneyAmount>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            moneyAmount.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Unlike ItemDefinitionId, this foreign key has a real CLR property on the persistence
            // ItemDropItemGroup class, so code can read it directly; CreateForeignKey2 finds it by
            // the name "MonsterId".
            var monsterId = runtimeEntityType.AddProperty(
                "MonsterId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup).GetProperty("MonsterId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup).GetField("<MonsterId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            monsterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Held as a short, so values outside -32768 through 32767 cannot be stored in this
            // column.
            var requiredCharacterLevel = runtimeEntityType.AddProperty(
                "RequiredCharacterLevel",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup).GetProperty("RequiredCharacterLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup).GetField("<RequiredCharacterLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (short)0);
            requiredCharacterLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A non-nullable byte with sentinel (byte)0, declared on the configuration
            // ItemDropItemGroup class.
            var sourceItemLevel = runtimeEntityType.AddProperty(
                "SourceItemLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup).GetProperty("SourceItemLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup).GetField("<SourceItemLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            sourceItemLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key holds only the Id property built above; CreateForeignKey methods on other
            // types find it through FindKey with that same property.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            // Marking this key as primary makes Id the identity EF uses for tracking and for
            // foreign keys pointing at this type.
            runtimeEntityType.SetPrimaryKey(key);

            // An unnamed index on the shadow ItemDefinitionId column supports lookups along the
            // relationship added in CreateForeignKey1.
            var index = runtimeEntityType.AddIndex(
                new[] { itemDefinitionId });

            // The second unnamed index, on MonsterId, serves the relationship added in
            // CreateForeignKey2.
            var index0 = runtimeEntityType.AddIndex(
                new[] { monsterId });

            // Foreign keys and annotations are added later by the other methods, so the type
            // returned here is not yet fully described.
            return runtimeEntityType;
        }

        /// <summary>
        /// Requires Create to have run on both types, since it resolves ItemDefinitionId on this
        /// type and the Id key on the principal by name; a missing property makes FindProperty
        /// return null.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Cascade deletes the dependent groups when their principal is deleted, and unique:
            // false lets one principal own many groups.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false);

            // The navigation lives on the principal as an ICollection of groups (onDependent:
            // false), read through the RawDropItems backing field; the group side has no
            // navigation back, only the shadow key.
            var rawDropItems = principalEntityType.AddNavigation("RawDropItems",
                runtimeForeignKey,
                onDependent: false,
                typeof(System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition).GetProperty("RawDropItems", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition).GetField("<RawDropItems>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField);

            // Returns the foreign key so the caller can keep or inspect it; the navigation is
            // already attached to the principal at this point.
            return runtimeForeignKey;
        }

        /// <summary>
        /// Like CreateForeignKey1, this needs the MonsterId property from Create and an Id key
        /// already present on the principal type.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // With ClientSetNull, deleting a tracked principal makes EF set MonsterId to null on
            // tracked dependents instead of deleting them, which works because MonsterId is
            // nullable.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MonsterId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            // This navigation sits on the dependent (onDependent: true) as a single
            // MonsterDefinition reference; with no field info it is read and written through the
            // RawMonster property despite PreferField.
            var rawMonster = declaringEntityType.AddNavigation("RawMonster",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup).GetProperty("RawMonster", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                PropertyAccessMode.PreferField);

            // Unlike CreateForeignKey1, no collection is added on the principal, so this
            // relationship is reachable only from the group side.
            return runtimeForeignKey;
        }

        /// <summary>
        /// Supplies the relational mapping, meant to be applied to the entity type returned by
        /// Create.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query and view annotations mean the type maps only to the table
            // named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Places the table in the PostgreSQL schema config rather than the default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // The table name is set explicitly here, so renaming the CLR class does not change the
            // table it maps to.
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemDropItemGroup");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
