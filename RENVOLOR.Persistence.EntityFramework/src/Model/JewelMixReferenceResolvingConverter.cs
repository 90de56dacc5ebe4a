#nullable enable
using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;






namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class JewelMixReferenceResolvingConverter : ReferenceResolvingConverterBase<JewelMix>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
        new("Id", typeof(System.Guid), false),
        new("SingleJewelId", typeof(System.Guid?), false),
        new("RawSingleJewel", typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition), false),
        new("SingleJewel", typeof(RENVOLOR.DataModel.Configuration.Items.ItemDefinition), false),
        new("MixedJewelId", typeof(System.Guid?), false),
        new("RawMixedJewel", typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition), false),
        new("MixedJewel", typeof(RENVOLOR.DataModel.Configuration.Items.ItemDefinition), false),
        new("Number", typeof(byte), false)
    };

    public JewelMixReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        JewelMix target,
        JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var value0 = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = value0;
                return;
            case 1:
                var value1 = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (value1.HasValue) { target.SingleJewelId = value1; }
                return;
            case 2:
                var value2 = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition?>(ref reader, options);
                if (value2 is not null) { target.RawSingleJewel = value2; }
                return;
            case 3:
                var value3 = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?>(ref reader, options);
                if (value3 is not null) { target.SingleJewel = value3; }
                return;
            case 4:
                var value4 = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (value4.HasValue) { target.MixedJewelId = value4; }
                return;
            case 5:
                var value5 = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition?>(ref reader, options);
                if (value5 is not null) { target.RawMixedJewel = value5; }
                return;
            case 6:
                var value6 = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?>(ref reader, options);
                if (value6 is not null) { target.MixedJewel = value6; }
                return;
            case 7:
                var value7 = ReadValue<global::System.Byte>(ref reader, options);
                target.Number = value7;
                return;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }


    protected override void ReadCollectionItem(
        int index,
        ref Utf8JsonReader reader,
        JewelMix target,
        JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }

}
