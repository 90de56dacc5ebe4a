#nullable enable
using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;






namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemStatTermsReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemStatTerms>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
        new("Id", typeof(System.Guid), false),
        new("AttributeId", typeof(System.Guid?), false),
        new("RawAttribute", typeof(RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition), false),
        new("Attribute", typeof(RENVOLOR.AttributeSystem.AttributeDefinition), false),
        new("TableId", typeof(System.Guid?), false),
        new("RawTable", typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemLevelBonusTable), false),
        new("Table", typeof(RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable), false),
        new("TableState", typeof(RENVOLOR.DataModel.Configuration.Items.ItemStatTermState), false),
        new("ExcellentState", typeof(RENVOLOR.DataModel.Configuration.Items.ItemStatTermState), false),
        new("ExcellentTimes", typeof(int), false),
        new("ExcellentAdd", typeof(int), false),
        new("ExcellentDropLevelDivisor", typeof(int), false),
        new("AncientState", typeof(RENVOLOR.DataModel.Configuration.Items.ItemStatTermState), false),
        new("AncientTimes", typeof(int), false),
        new("AncientAdd", typeof(int), false),
        new("AncientDropLevelDivisor", typeof(int), false),
        new("AncientAfterLevelBonus", typeof(bool), false),
        new("PerLevelAfterHalving", typeof(int?), false)
    };

    public ItemStatTermsReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        ItemStatTerms target,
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
                if (value1.HasValue) { target.AttributeId = value1; }
                return;
            case 2:
                var value2 = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition?>(ref reader, options);
                if (value2 is not null) { target.RawAttribute = value2; }
                return;
            case 3:
                var value3 = ReadValue<global::RENVOLOR.AttributeSystem.AttributeDefinition?>(ref reader, options);
                if (value3 is not null) { target.Attribute = value3; }
                return;
            case 4:
                var value4 = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (value4.HasValue) { target.TableId = value4; }
                return;
            case 5:
                var value5 = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemLevelBonusTable?>(ref reader, options);
                if (value5 is not null) { target.RawTable = value5; }
                return;
            case 6:
                var value6 = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable?>(ref reader, options);
                if (value6 is not null) { target.Table = value6; }
                return;
            case 7:
                var value7 = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemStatTermState>(ref reader, options);
                target.TableState = value7;
                return;
            case 8:
                var value8 = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemStatTermState>(ref reader, options);
                target.ExcellentState = value8;
                return;
            case 9:
                var value9 = ReadValue<global::System.Int32>(ref reader, options);
                target.ExcellentTimes = value9;
                return;
            case 10:
                var value10 = ReadValue<global::System.Int32>(ref reader, options);
                target.ExcellentAdd = value10;
                return;
            case 11:
                var value11 = ReadValue<global::System.Int32>(ref reader, options);
                target.ExcellentDropLevelDivisor = value11;
                return;
            case 12:
                var value12 = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemStatTermState>(ref reader, options);
                target.AncientState = value12;
                return;
            case 13:
                var value13 = ReadValue<global::System.Int32>(ref reader, options);
                target.AncientTimes = value13;
                return;
            case 14:
                var value14 = ReadValue<global::System.Int32>(ref reader, options);
                target.AncientAdd = value14;
                return;
            case 15:
                var value15 = ReadValue<global::System.Int32>(ref reader, options);
                target.AncientDropLevelDivisor = value15;
                return;
            case 16:
                var value16 = ReadValue<global::System.Boolean>(ref reader, options);
                target.AncientAfterLevelBonus = value16;
                return;
            case 17:
                var value17 = ReadValue<global::System.Nullable<global::System.Int32>>(ref reader, options);
                if (value17.HasValue) { target.PerLevelAfterHalving = value17; }
                return;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }


    protected override void ReadCollectionItem(
        int index,
        ref Utf8JsonReader reader,
        ItemStatTerms target,
        JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }

}
