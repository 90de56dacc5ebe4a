using System;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MiniGameTerrainChangeReferenceResolvingConverter : ReferenceResolvingConverterBase<MiniGameTerrainChange>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("TerrainAttribute", typeof(TerrainAttributeType), false),
        new ReferenceResolvingProperty("SetTerrainAttribute", typeof(bool), false),
        new ReferenceResolvingProperty("IsClientUpdateRequired", typeof(bool), false),
        new ReferenceResolvingProperty("StartX", typeof(byte), false),
        new ReferenceResolvingProperty("StartY", typeof(byte), false),
        new ReferenceResolvingProperty("EndX", typeof(byte), false),
        new ReferenceResolvingProperty("EndY", typeof(byte), false),
    };

    public MiniGameTerrainChangeReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MiniGameTerrainChange target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var id = ReadValue<Guid>(ref reader, options);
                target.Id = id;
                return;
            case 1:
                var terrainAttribute = ReadValue<TerrainAttributeType>(ref reader, options);
                target.TerrainAttribute = terrainAttribute;
                return;
            case 2:
                var setTerrainAttribute = ReadValue<bool>(ref reader, options);
                target.SetTerrainAttribute = setTerrainAttribute;
                return;
            case 3:
                var isClientUpdateRequired = ReadValue<bool>(ref reader, options);
                target.IsClientUpdateRequired = isClientUpdateRequired;
                return;
            case 4:
                var startX = ReadValue<byte>(ref reader, options);
                target.StartX = startX;
                return;
            case 5:
                var startY = ReadValue<byte>(ref reader, options);
                target.StartY = startY;
                return;
            case 6:
                var endX = ReadValue<byte>(ref reader, options);
                target.EndX = endX;
                return;
            case 7:
                var endY = ReadValue<byte>(ref reader, options);
                target.EndY = endY;
                return;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MiniGameTerrainChange target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
