#nullable enable
namespace RENVOLOR.Persistence.BasicModel
{
    [global::System.CodeDom.Compiler.GeneratedCode(@"RENVOLOR.Persistence.Generators", @"1.0")]
    internal sealed class JewelMixReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.JewelMix>
    { 
        private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new[] {
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Id", typeof(global::System.Guid), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"singleJewel", typeof(global::RENVOLOR.Persistence.BasicModel.ItemDefinition), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"mixedJewel", typeof(global::RENVOLOR.Persistence.BasicModel.ItemDefinition), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Number", typeof(byte), false)};
    
        public JewelMixReferenceResolvingConverter(global::System.Type[] ignoredTypes)
            : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(
            int index,
            ref global::System.Text.Json.Utf8JsonReader reader,
            global::RENVOLOR.Persistence.BasicModel.JewelMix target,
            global::System.Text.Json.JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0:
                {
                    global::System.Guid value = ReadValue<global::System.Guid>(ref reader, options);
                    target.Id = value;
                    return;
                }
                case 1:
                {
                    global::RENVOLOR.Persistence.BasicModel.ItemDefinition? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.ItemDefinition?>(ref reader, options);
                    if (value is not null) {
                        target.RawSingleJewel = value;
                        return;
                    }
                    break;
                }
                case 2:
                {
                    global::RENVOLOR.Persistence.BasicModel.ItemDefinition? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.ItemDefinition?>(ref reader, options);
                    if (value is not null) {
                        target.RawMixedJewel = value;
                        return;
                    }
                    break;
                }
                case 3:
                {
                    global::System.Byte value = ReadValue<global::System.Byte>(ref reader, options);
                    target.Number = value;
                    return;
                }
                default:
                    throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(
            int index,
            ref global::System.Text.Json.Utf8JsonReader reader,
            global::RENVOLOR.Persistence.BasicModel.JewelMix target,
            global::System.Text.Json.JsonSerializerOptions options)
        {
            throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
