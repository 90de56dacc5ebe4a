#nullable enable
namespace RENVOLOR.Persistence.BasicModel
{
    [global::System.CodeDom.Compiler.GeneratedCode(@"RENVOLOR.Persistence.Generators", @"1.0")]
    internal sealed class LetterBodyReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.LetterBody>
    { 
        private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new[] {
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"header", typeof(global::RENVOLOR.Persistence.BasicModel.LetterHeader), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"senderAppearance", typeof(global::RENVOLOR.Persistence.BasicModel.AppearanceData), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Id", typeof(global::System.Guid), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Message", typeof(string), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Rotation", typeof(byte), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Animation", typeof(byte), false)};
    
        public LetterBodyReferenceResolvingConverter(global::System.Type[] ignoredTypes)
            : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(
            int index,
            ref global::System.Text.Json.Utf8JsonReader reader,
            global::RENVOLOR.Persistence.BasicModel.LetterBody target,
            global::System.Text.Json.JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0:
                {
                    global::RENVOLOR.Persistence.BasicModel.LetterHeader? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.LetterHeader?>(ref reader, options);
                    if (value is not null) {
                        target.RawHeader = value;
                        return;
                    }
                    break;
                }
                case 1:
                {
                    global::RENVOLOR.Persistence.BasicModel.AppearanceData? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.AppearanceData?>(ref reader, options);
                    if (value is not null) {
                        target.RawSenderAppearance = value;
                        return;
                    }
                    break;
                }
                case 2:
                {
                    global::System.Guid value = ReadValue<global::System.Guid>(ref reader, options);
                    target.Id = value;
                    return;
                }
                case 3:
                {
                    global::System.String? value = ReadValue<global::System.String?>(ref reader, options);
                    if (value is not null) {
                        target.Message = value;
                        return;
                    }
                    break;
                }
                case 4:
                {
                    global::System.Byte value = ReadValue<global::System.Byte>(ref reader, options);
                    target.Rotation = value;
                    return;
                }
                case 5:
                {
                    global::System.Byte value = ReadValue<global::System.Byte>(ref reader, options);
                    target.Animation = value;
                    return;
                }
                default:
                    throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(
            int index,
            ref global::System.Text.Json.Utf8JsonReader reader,
            global::RENVOLOR.Persistence.BasicModel.LetterBody target,
            global::System.Text.Json.JsonSerializerOptions options)
        {
            throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
