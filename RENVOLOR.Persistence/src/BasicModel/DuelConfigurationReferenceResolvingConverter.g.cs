using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class DuelConfigurationReferenceResolvingConverter
    : ReferenceResolvingConverterBase<DuelConfiguration>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
new ReferenceResolvingProperty("duelAreas", typeof(DuelArea), true),
new ReferenceResolvingProperty("exit", typeof(ExitGate), false),
new ReferenceResolvingProperty("MaximumScore", typeof(int), false),
new ReferenceResolvingProperty("EntranceFee", typeof(int), false),
new ReferenceResolvingProperty("MinimumCharacterLevel", typeof(int), false),
new ReferenceResolvingProperty("MaximumSpectatorsPerDuelRoom", typeof(int), false)
    };

    public DuelConfigurationReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, DuelConfiguration target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value_Id = ReadValue<System.Guid>(ref reader, options);
                target.Id = value_Id;
                break;
            }
            case 2:
            {
                var value_RawExit = ReadValue<ExitGate>(ref reader, options);
                if (value_RawExit is not null)
                {
                    target.RawExit = value_RawExit;
                }
                break;
            }
            case 3:
            {
                var value_MaximumScore = ReadValue<int>(ref reader, options);
                target.MaximumScore = value_MaximumScore;
                break;
            }
            case 4:
            {
                var value_EntranceFee = ReadValue<int>(ref reader, options);
                target.EntranceFee = value_EntranceFee;
                break;
            }
            case 5:
            {
                var value_MinimumCharacterLevel = ReadValue<int>(ref reader, options);
                target.MinimumCharacterLevel = value_MinimumCharacterLevel;
                break;
            }
            case 6:
            {
                var value_MaximumSpectatorsPerDuelRoom = ReadValue<int>(ref reader, options);
                target.MaximumSpectatorsPerDuelRoom = value_MaximumSpectatorsPerDuelRoom;
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, DuelConfiguration target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
            {
                var value_RawDuelAreas = ReadValue<DuelArea>(ref reader, options);
                if (value_RawDuelAreas is not null)
                {
                    var collection = target.RawDuelAreas;
                    if (!collection.Contains(value_RawDuelAreas))
                    {
                        collection.Add(value_RawDuelAreas);
                    }
                }
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
