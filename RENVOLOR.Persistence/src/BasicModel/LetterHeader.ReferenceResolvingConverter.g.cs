#nullable enable
namespace RENVOLOR.Persistence.BasicModel
{
    [global::System.CodeDom.Compiler.GeneratedCode(@"RENVOLOR.Persistence.Generators", @"1.0")]
    internal sealed class LetterHeaderReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.LetterHeader>
    { 
        private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new[] {
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Id", typeof(global::System.Guid), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"SenderName", typeof(string), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"ReceiverName", typeof(string), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Subject", typeof(string), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"LetterDate", typeof(global::System.DateTime), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"ReadFlag", typeof(bool), false)};
    
        public LetterHeaderReferenceResolvingConverter(global::System.Type[] ignoredTypes)
            : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(
            int index,
            ref global::System.Text.Json.Utf8JsonReader reader,
            global::RENVOLOR.Persistence.BasicModel.LetterHeader target,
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
                    global::System.String? value = ReadValue<global::System.String?>(ref reader, options);
                    if (value is not null) {
                        target.SenderName = value;
                        return;
                    }
                    break;
                }
                case 2:
                {
                    global::System.String? value = ReadValue<global::System.String?>(ref reader, options);
                    if (value is not null) {
                        target.ReceiverName = value;
                        return;
                    }
                    break;
                }
                case 3:
                {
                    global::System.String? value = ReadValue<global::System.String?>(ref reader, options);
                    if (value is not null) {
                        target.Subject = value;
                        return;
                    }
                    break;
                }
                case 4:
                {
                    global::System.DateTime value = ReadValue<global::System.DateTime>(ref reader, options);
                    target.LetterDate = value;
                    return;
                }
                case 5:
                {
                    global::System.Boolean value = ReadValue<global::System.Boolean>(ref reader, options);
                    target.ReadFlag = value;
                    return;
                }
                default:
                    throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(
            int index,
            ref global::System.Text.Json.Utf8JsonReader reader,
            global::RENVOLOR.Persistence.BasicModel.LetterHeader target,
            global::System.Text.Json.JsonSerializerOptions options)
        {
            throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
