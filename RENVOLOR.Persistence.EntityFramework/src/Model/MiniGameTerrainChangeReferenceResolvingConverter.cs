using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;
using System.CodeDom.Compiler;
using System.Text.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model
{
    [GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class MiniGameTerrainChangeReferenceResolvingConverter : ReferenceResolvingConverterBase<MiniGameTerrainChange>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
        {
            new ReferenceResolvingProperty(@"Id", typeof(Guid), false),
            new ReferenceResolvingProperty(@"TerrainAttribute", typeof(TerrainAttributeType), false),
            new ReferenceResolvingProperty(@"SetTerrainAttribute", typeof(bool), false),
            new ReferenceResolvingProperty(@"IsClientUpdateRequired", typeof(bool), false),
            new ReferenceResolvingProperty(@"StartX", typeof(byte), false),
            new ReferenceResolvingProperty(@"StartY", typeof(byte), false),
            new ReferenceResolvingProperty(@"EndX", typeof(byte), false),
            new ReferenceResolvingProperty(@"EndY", typeof(byte), false),
        };

        public MiniGameTerrainChangeReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MiniGameTerrainChange target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0:
                {
                    Guid value = ReadValue<Guid>(ref reader, options);
                    target.Id = value;
                    return;
                }
                case 1:
                {
                    TerrainAttributeType value = ReadValue<TerrainAttributeType>(ref reader, options);
                    target.TerrainAttribute = value;
                    return;
                }
                case 2:
                {
                    bool value = ReadValue<bool>(ref reader, options);
                    target.SetTerrainAttribute = value;
                    return;
                }
                case 3:
                {
                    bool value = ReadValue<bool>(ref reader, options);
                    target.IsClientUpdateRequired = value;
                    return;
                }
                case 4:
                {
                    byte value = ReadValue<byte>(ref reader, options);
                    target.StartX = value;
                    return;
                }
                case 5:
                {
                    byte value = ReadValue<byte>(ref reader, options);
                    target.StartY = value;
                    return;
                }
                case 6:
                {
                    byte value = ReadValue<byte>(ref reader, options);
                    target.EndX = value;
                    return;
                }
                case 7:
                {
                    byte value = ReadValue<byte>(ref reader, options);
                    target.EndY = value;
                    return;
                }
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MiniGameTerrainChange target, JsonSerializerOptions options)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
