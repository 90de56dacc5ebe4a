/*
 * Builds EF Core runtime metadata for a crafting-settings entity, so the model is read from these
 * calls instead of being worked out from the entity classes. Create adds the entity type, its
 * seventeen scalar properties and a Guid primary key to the given RuntimeModel, and then returns
 * that type. CreateAnnotations then maps the type to a PostgreSQL table through the Npgsql
 * provider. The two methods share only the RuntimeEntityType that Create returns, so
 * CreateAnnotations needs the object Create produced. Each property is bound by reflection to a
 * CLR property and its backing field. Each also has a sentinel value, which EF treats as "not
 * set".
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework.Model;
using ItemCrafting = RENVOLOR.DataModel.Configuration.ItemCrafting;
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// The attribute marks the class as EF Core internal API. EF's analyzer flags any use of such
    /// types from ordinary application code.
    /// </summary>
    [EntityFrameworkInternal]
    public class SimpleCraftingSettingsEntityType
    {
        /// <summary>
        /// Registers the entity on the model and returns it. baseEntityType is passed straight
        /// through, so the null default makes this a root type with no inheritance parent in the
        /// metadata.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts describe what the type holds: seventeen AddProperty calls and one key
            // follow, with no foreign keys or unnamed indexes added. The full type-name string is
            // the metadata name by which EF looks up the entity.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.SimpleCraftingSettings",
                typeof(SimpleCraftingSettings),
                baseEntityType,
                propertyCount: 17,
                navigationCount: 2,
                foreignKeyCount: 0,
                unnamedIndexCount: 0,
                keyCount: 1);

            // Id is the only property looked up on the persistence-layer type; every other
            // property is resolved on ItemCrafting.SimpleCraftingSettings. Each lookup uses
            // DeclaredOnly, so it must name the type that declares the member, or GetProperty and
            // GetField return null. On insert, while Id still equals the sentinel Guid.Empty, EF
            // takes a new value from the generator that GuidV7ValueGeneratorFactory creates. After
            // a save, changing Id throws because of PropertySaveBehavior.Throw.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(SimpleCraftingSettings).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(SimpleCraftingSettings).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // The None strategy stops Npgsql from adding any database-side generation for this
            // column, so new keys come only from the client-side generator set up above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Byte percentages can hold 0 to 255; this metadata adds no narrower range. The
            // (byte)0 sentinel is the type's default, and the property is not value-generated, so
            // the sentinel starts no generation.
            var maximumSuccessPercent = runtimeEntityType.AddProperty(
                "MaximumSuccessPercent",
                typeof(byte),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("MaximumSuccessPercent", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<MaximumSuccessPercent>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            // Every property in this type gets the same None strategy. Their values are written
            // exactly as held on the object, never produced by an identity or serial column.
            maximumSuccessPercent.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Money and the other int properties are 32-bit. Their sentinel 0 equals default(int),
            // so when EF checks whether a value was set, a real amount of zero looks the same as
            // an unset one.
            var money = runtimeEntityType.AddProperty(
                "Money",
                typeof(int),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("Money", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<Money>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            money.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Stored as a plain int column with the same zero sentinel as Money. EF applies no
            // relation between this value and the percentage properties.
            var moneyPerFinalSuccessPercentage = runtimeEntityType.AddProperty(
                "MoneyPerFinalSuccessPercentage",
                typeof(int),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("MoneyPerFinalSuccessPercentage", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<MoneyPerFinalSuccessPercentage>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            moneyPerFinalSuccessPercentage.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // For the bool property the sentinel is false, the CLR default. A stored false is
            // therefore the value EF counts as unset.
            var multipleAllowed = runtimeEntityType.AddProperty(
                "MultipleAllowed",
                typeof(bool),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("MultipleAllowed", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<MultipleAllowed>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            multipleAllowed.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Another plain int with sentinel 0. Its meaning lies in whatever code reads the
            // settings, not in this mapping.
            var npcPriceDivisor = runtimeEntityType.AddProperty(
                "NpcPriceDivisor",
                typeof(int),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("NpcPriceDivisor", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<NpcPriceDivisor>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            npcPriceDivisor.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The chance properties here and below are bytes with sentinel (byte)0. Each maps to
            // its own column and is not checked against the others.
            var resultItemExcellentOptionChance = runtimeEntityType.AddProperty(
                "ResultItemExcellentOptionChance",
                typeof(byte),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("ResultItemExcellentOptionChance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<ResultItemExcellentOptionChance>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            resultItemExcellentOptionChance.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var resultItemLuckOptionChance = runtimeEntityType.AddProperty(
                "ResultItemLuckOptionChance",
                typeof(byte),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("ResultItemLuckOptionChance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<ResultItemLuckOptionChance>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            resultItemLuckOptionChance.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Bound like the chance properties, but it holds a count rather than a percentage. The
            // byte type caps it at 255.
            var resultItemMaxExcOptionCount = runtimeEntityType.AddProperty(
                "ResultItemMaxExcOptionCount",
                typeof(byte),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("ResultItemMaxExcOptionCount", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<ResultItemMaxExcOptionCount>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            resultItemMaxExcOptionCount.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The enum property starts with a null sentinel here because its real sentinel is set
            // from the store side on the next line.
            var resultItemSelect = runtimeEntityType.AddProperty(
                "ResultItemSelect",
                typeof(ItemCrafting.ResultItemSelection),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("ResultItemSelect", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<ResultItemSelect>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: null);
            // The sentinel is given as provider value 0. EF converts that store value back through
            // the property's type mapping to get the CLR sentinel, so whichever enum value maps to
            // 0 in the database is treated as unset.
            resultItemSelect.SetSentinelFromProviderValue(0);
            // Annotated last, after the sentinel, in the same way as the other properties.
            resultItemSelect.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var resultItemSkillChance = runtimeEntityType.AddProperty(
                "ResultItemSkillChance",
                typeof(byte),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("ResultItemSkillChance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<ResultItemSkillChance>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            resultItemSkillChance.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // SuccessPercent and MaximumSuccessPercent are separate byte columns. This metadata
            // does not enforce any ordering between them.
            var successPercent = runtimeEntityType.AddProperty(
                "SuccessPercent",
                typeof(byte),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("SuccessPercent", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<SuccessPercent>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            successPercent.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The four success-addition properties below are ints rather than bytes. A single
            // value can therefore go beyond 255 or be negative.
            var successPercentageAdditionForAncientItem = runtimeEntityType.AddProperty(
                "SuccessPercentageAdditionForAncientItem",
                typeof(int),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("SuccessPercentageAdditionForAncientItem", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<SuccessPercentageAdditionForAncientItem>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            successPercentageAdditionForAncientItem.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var successPercentageAdditionForExcellentItem = runtimeEntityType.AddProperty(
                "SuccessPercentageAdditionForExcellentItem",
                typeof(int),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("SuccessPercentageAdditionForExcellentItem", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<SuccessPercentageAdditionForExcellentItem>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            successPercentageAdditionForExcellentItem.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var successPercentageAdditionForGuardianItem = runtimeEntityType.AddProperty(
                "SuccessPercentageAdditionForGuardianItem",
                typeof(int),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("SuccessPercentageAdditionForGuardianItem", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<SuccessPercentageAdditionForGuardianItem>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            successPercentageAdditionForGuardianItem.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var successPercentageAdditionForLuck = runtimeEntityType.AddProperty(
                "SuccessPercentageAdditionForLuck",
                typeof(int),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("SuccessPercentageAdditionForLuck", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<SuccessPercentageAdditionForLuck>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            successPercentageAdditionForLuck.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var successPercentageAdditionForSocketItem = runtimeEntityType.AddProperty(
                "SuccessPercentageAdditionForSocketItem",
                typeof(int),
                propertyInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetProperty("SuccessPercentageAdditionForSocketItem", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemCrafting.SimpleCraftingSettings).GetField("<SuccessPercentageAdditionForSocketItem>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            successPercentageAdditionForSocketItem.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Builds a single-column key from the Id property object created above. This matches
            // keyCount 1 in the AddEntityType call.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            // Making this key primary means EF identifies tracked instances by Id. Attaching two
            // instances with the same Id to one context fails.
            runtimeEntityType.SetPrimaryKey(key);

            // Returned so the caller can pass the same object to CreateAnnotations.
            return runtimeEntityType;
        }

        /// <summary>
        /// Adds the relational mapping. It expects the entity type that Create returned for the
        /// same model.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL-query, view and view-schema annotations mean the entity maps
            // only to a table. It is not mapped to a table-valued function, a raw query or a view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Places the table in the "config" schema, so queries address it as
            // "config"."SimpleCraftingSettings" rather than the default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // The table name matches the entity's short class name. Renaming either one without
            // the other points EF at a different table.
            runtimeEntityType.AddAnnotation("Relational:TableName", "SimpleCraftingSettings");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
