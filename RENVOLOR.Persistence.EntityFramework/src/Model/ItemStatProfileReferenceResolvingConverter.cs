#nullable enable
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Text.Json;
using RENVOLOR.Persistence.Json;






namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemStatProfileReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemStatProfile>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
        new("Id", typeof(System.Guid), false),
        new("RawStatTerms", typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemStatTerms), true),
        new("RawRequirementFormulas", typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemRequirementFormula), true),
        new("Name", typeof(string), false),
        new("LevelPerItemLevel", typeof(int?), false),
        new("ExcellentLevelAdd", typeof(int?), false),
        new("StrengthPerOptionLevel", typeof(int?), false)
    };

    public ItemStatProfileReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        ItemStatProfile target,
        JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var value0 = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = value0;
                return;
            case 3:
                var value3 = ReadValue<global::System.String?>(ref reader, options);
                if (value3 is not null) { target.Name = value3; }
                return;
            case 4:
                var value4 = ReadValue<global::System.Nullable<global::System.Int32>>(ref reader, options);
                if (value4.HasValue) { target.LevelPerItemLevel = value4; }
                return;
            case 5:
                var value5 = ReadValue<global::System.Nullable<global::System.Int32>>(ref reader, options);
                if (value5.HasValue) { target.ExcellentLevelAdd = value5; }
                return;
            case 6:
                var value6 = ReadValue<global::System.Nullable<global::System.Int32>>(ref reader, options);
                if (value6.HasValue) { target.StrengthPerOptionLevel = value6; }
                return;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }


    protected override void ReadCollectionItem(
        int index,
        ref Utf8JsonReader reader,
        ItemStatProfile target,
        JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
            {
                var itemValue1 = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemStatTerms?>(ref reader, options);
                if (itemValue1 is not null)
                {
                    var collection1 = target.RawStatTerms;
                    if (!collection1.Contains(itemValue1))
                    {
                        collection1.Add(itemValue1);
                    }
                }
                return;
            }
            case 2:
            {
                var itemValue2 = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemRequirementFormula?>(ref reader, options);
                if (itemValue2 is not null)
                {
                    var collection2 = target.RawRequirementFormulas;
                    if (!collection2.Contains(itemValue2))
                    {
                        collection2.Add(itemValue2);
                    }
                }
                return;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

}
