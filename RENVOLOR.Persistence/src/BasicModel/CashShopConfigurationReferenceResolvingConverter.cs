using RENVOLOR.Persistence.Json;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;


namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CashShopConfigurationReferenceResolvingConverter
    : ReferenceResolvingConverterBase<CashShopConfiguration>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(System.Guid), false),
        new("packages", typeof(CashShopPackage), true),
        new("ScriptSaleZone", typeof(short), false),
        new("ScriptYear", typeof(short), false),
        new("ScriptYearId", typeof(short), false),
        new("BannerSaleZone", typeof(short), false),
        new("BannerYear", typeof(short), false),
        new("BannerYearId", typeof(short), false),
    ];

    public CashShopConfigurationReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref System.Text.Json.Utf8JsonReader reader, CashShopConfiguration target,
        System.Text.Json.JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                {
                    var value_0 = ReadValue<System.Guid>(ref reader, options);
                    target.Id = value_0;
                    break;
                }
            case 2:
                {
                    var value_2 = ReadValue<short>(ref reader, options);
                    target.ScriptSaleZone = value_2;
                    break;
                }
            case 3:
                {
                    var value_3 = ReadValue<short>(ref reader, options);
                    target.ScriptYear = value_3;
                    break;
                }
            case 4:
                {
                    var value_4 = ReadValue<short>(ref reader, options);
                    target.ScriptYearId = value_4;
                    break;
                }
            case 5:
                {
                    var value_5 = ReadValue<short>(ref reader, options);
                    target.BannerSaleZone = value_5;
                    break;
                }
            case 6:
                {
                    var value_6 = ReadValue<short>(ref reader, options);
                    target.BannerYear = value_6;
                    break;
                }
            case 7:
                {
                    var value_7 = ReadValue<short>(ref reader, options);
                    target.BannerYearId = value_7;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
    protected override void ReadCollectionItem(int index, ref System.Text.Json.Utf8JsonReader reader, CashShopConfiguration target,
        System.Text.Json.JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
                {
                    var value_1 = ReadValue<CashShopPackage>(ref reader, options);
                    if (value_1 is null)
                        break;
                    var targetCollection_0 = target.RawPackages;
                    if (targetCollection_0.Contains(value_1))
                        break;
                    targetCollection_0.Add(value_1);
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
