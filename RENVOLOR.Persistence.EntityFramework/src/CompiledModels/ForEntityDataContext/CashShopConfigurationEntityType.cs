/*
 * Builds the runtime Entity Framework Core metadata for the cash shop configuration entity and
 * maps it to a PostgreSQL table through Npgsql. Create registers the entity type on the given
 * model with a Guid key and six short columns. CreateAnnotations then attaches the relational
 * mapping to the type that Create returned. So Create must run first, and its result is what the
 * model passes to CreateAnnotations.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext;

[EntityFrameworkInternal]
public class CashShopConfigurationEntityType
{
    /// <summary>
    /// Returns the registered entity type so that the caller can add annotations to it and use it
    /// as a base type. When baseEntityType is null, the entity is registered without a base type.
    /// </summary>
    public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
    {
        // The seven properties and one key declared here match the seven AddProperty calls and the
        // single AddKey call below. If a property or key is added or removed, these counts should
        // be changed with it.
        var runtimeEntityType = model.AddEntityType(
            "RENVOLOR.Persistence.EntityFramework.Model.CashShopConfiguration",
            typeof(RENVOLOR.Persistence.EntityFramework.Model.CashShopConfiguration),
            baseEntityType,
            propertyCount: 7,
            foreignKeyCount: 0,
            unnamedIndexCount: 0,
            keyCount: 1);

        // The Id is set on the client when an entity is added, using the factory's generator.
        // Because afterSaveBehavior is Throw, changing Id after the entity has been saved raises
        // an error instead of being written.
        var id = runtimeEntityType.AddProperty(
            "Id",
            typeof(Guid),
            propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CashShopConfiguration).GetProperty("Id", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CashShopConfiguration).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            valueGenerated: ValueGenerated.OnAdd,
            afterSaveBehavior: PropertySaveBehavior.Throw,
            valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
            sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
        // A strategy of None tells Npgsql not to create the Id in the database, which leaves
        // generation to the client-side factory above.
        id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

        // The six short properties are read from the DataModel configuration type rather than from
        // the mapped type. With DeclaredOnly, the reflection lookup finds them only if that type
        // itself declares them. Each property reads and writes through the auto-property's backing
        // field.
        var bannerSaleZone = runtimeEntityType.AddProperty(
            "BannerSaleZone",
            typeof(short),
            propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CashShopConfiguration).GetProperty("BannerSaleZone", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CashShopConfiguration).GetField("<BannerSaleZone>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            sentinel: (short)0);
        // A strategy of None means the database does not generate this column; the same holds for
        // the other short columns below.
        bannerSaleZone.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

        var bannerYear = runtimeEntityType.AddProperty(
            "BannerYear",
            typeof(short),
            propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CashShopConfiguration).GetProperty("BannerYear", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CashShopConfiguration).GetField("<BannerYear>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            sentinel: (short)0);
        bannerYear.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

        var bannerYearId = runtimeEntityType.AddProperty(
            "BannerYearId",
            typeof(short),
            propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CashShopConfiguration).GetProperty("BannerYearId", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CashShopConfiguration).GetField("<BannerYearId>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            sentinel: (short)0);
        bannerYearId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

        var scriptSaleZone = runtimeEntityType.AddProperty(
            "ScriptSaleZone",
            typeof(short),
            propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CashShopConfiguration).GetProperty("ScriptSaleZone", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CashShopConfiguration).GetField("<ScriptSaleZone>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            sentinel: (short)0);
        scriptSaleZone.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

        var scriptYear = runtimeEntityType.AddProperty(
            "ScriptYear",
            typeof(short),
            propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CashShopConfiguration).GetProperty("ScriptYear", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CashShopConfiguration).GetField("<ScriptYear>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            sentinel: (short)0);
        scriptYear.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

        var scriptYearId = runtimeEntityType.AddProperty(
            "ScriptYearId",
            typeof(short),
            propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CashShopConfiguration).GetProperty("ScriptYearId", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CashShopConfiguration).GetField("<ScriptYearId>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance),
            sentinel: (short)0);
        scriptYearId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

        // The key must exist on the entity type before SetPrimaryKey can mark it. Here it consists
        // only of Id.
        var key = runtimeEntityType.AddKey(
            new[] { id });
        runtimeEntityType.SetPrimaryKey(key);

        return runtimeEntityType;
    }

    /// <summary>
    /// Maps the entity to the CashShopConfiguration table in the config schema. The function, SQL
    /// query and view annotations are set to null, so the entity is mapped only to the table and
    /// not to any function, raw query or view.
    /// </summary>
    public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
    {
        runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
        runtimeEntityType.AddAnnotation("Relational:Schema", "config");
        runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
        runtimeEntityType.AddAnnotation("Relational:TableName", "CashShopConfiguration");
        runtimeEntityType.AddAnnotation("Relational:ViewName", null);
        runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
    }
}
