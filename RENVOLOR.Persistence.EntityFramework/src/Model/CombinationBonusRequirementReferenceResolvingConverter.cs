#nullable enable
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CombinationBonusRequirementReferenceResolvingConverter : ReferenceResolvingConverterBase<CombinationBonusRequirement>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("OptionTypeId", typeof(Guid?), false),
        new ReferenceResolvingProperty("RawOptionType", typeof(ItemOptionType), false),
        new ReferenceResolvingProperty("OptionType", typeof(DataModel.Configuration.Items.ItemOptionType), false),
        new ReferenceResolvingProperty("SubOptionType", typeof(int), false),
        new ReferenceResolvingProperty("MinimumCount", typeof(int), false)
    ];

    public CombinationBonusRequirementReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CombinationBonusRequirement target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var Id = ReadValue<Guid>(ref reader, options);
                target.Id = Id;
                break;
            case 1:
                var OptionTypeId = ReadValue<Guid?>(ref reader, options);
                if (OptionTypeId.HasValue)
                {
                  target.OptionTypeId = OptionTypeId.Value;
                }
                break;
            case 2:
                var RawOptionType = ReadValue<ItemOptionType>(ref reader, options);
                if (RawOptionType is not null)
                {
                  target.RawOptionType = RawOptionType;
                }
                break;
            case 3:
                var OptionType = ReadValue<DataModel.Configuration.Items.ItemOptionType>(ref reader, options);
                if (OptionType is not null)
                {
                  target.OptionType = OptionType;
                }
                break;
            case 4:
                var SubOptionType = ReadValue<int>(ref reader, options);
                target.SubOptionType = SubOptionType;
                break;
            case 5:
                var MinimumCount = ReadValue<int>(ref reader, options);
                target.MinimumCount = MinimumCount;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, CombinationBonusRequirement target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
