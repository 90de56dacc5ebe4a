#nullable enable

using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;
using Nito.AsyncEx;
using Microsoft.EntityFrameworkCore;
using Npgsql;

namespace RENVOLOR.Persistence.EntityFramework.Model
{
    [global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class RectangleReferenceResolvingConverter : ReferenceResolvingConverterBase<Rectangle>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
        {
            new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
            new ReferenceResolvingProperty("X1", typeof(byte), false),
            new ReferenceResolvingProperty("Y1", typeof(byte), false),
            new ReferenceResolvingProperty("X2", typeof(byte), false),
            new ReferenceResolvingProperty("Y2", typeof(byte), false)
        };

        public RectangleReferenceResolvingConverter(Type[] ignoredTypes)
            : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, Rectangle target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0:
                {
                    var value = ReadValue<System.Guid>(ref reader, options);

                    target.Id = value;
                    return;
                }

                case 1:
                {
                    var value = ReadValue<byte>(ref reader, options);

                    target.X1 = value;
                    return;
                }

                case 2:
                {
                    var value = ReadValue<byte>(ref reader, options);

                    target.Y1 = value;
                    return;
                }

                case 3:
                {
                    var value = ReadValue<byte>(ref reader, options);

                    target.X2 = value;
                    return;
                }

                case 4:
                {
                    var value = ReadValue<byte>(ref reader, options);

                    target.Y2 = value;
                    return;
                }

                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, Rectangle target, JsonSerializerOptions options)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
