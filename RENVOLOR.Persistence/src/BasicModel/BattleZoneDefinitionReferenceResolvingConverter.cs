using RENVOLOR.Persistence.Json;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;


namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class BattleZoneDefinitionReferenceResolvingConverter
    : ReferenceResolvingConverterBase<BattleZoneDefinition>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(System.Guid), false),
        new("ground", typeof(Rectangle), false),
        new("leftGoal", typeof(Rectangle), false),
        new("rightGoal", typeof(Rectangle), false),
        new("Type", typeof(RENVOLOR.DataModel.Configuration.BattleType), false),
        new("LeftTeamSpawnPointX", typeof(byte?), false),
        new("LeftTeamSpawnPointY", typeof(byte), false),
        new("RightTeamSpawnPointX", typeof(byte?), false),
        new("RightTeamSpawnPointY", typeof(byte), false),
    ];

    public BattleZoneDefinitionReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref System.Text.Json.Utf8JsonReader reader, BattleZoneDefinition target,
        System.Text.Json.JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                {
                    var value_0 = ReadValue<System.Guid>(ref reader, options);
                    target.Id = value_0;
                    break;
                }
            case 1:
                {
                    var value_1 = ReadValue<Rectangle>(ref reader, options);
                    if (value_1 is not null)
                        target.RawGround = value_1;
                    break;
                }
            case 2:
                {
                    var value_2 = ReadValue<Rectangle>(ref reader, options);
                    if (value_2 is not null)
                        target.RawLeftGoal = value_2;
                    break;
                }
            case 3:
                {
                    var value_3 = ReadValue<Rectangle>(ref reader, options);
                    if (value_3 is not null)
                        target.RawRightGoal = value_3;
                    break;
                }
            case 4:
                {
                    var value_4 = ReadValue<RENVOLOR.DataModel.Configuration.BattleType>(ref reader, options);
                    target.Type = value_4;
                    break;
                }
            case 5:
                {
                    var value_5 = ReadValue<byte?>(ref reader, options);
                    if (value_5 is not null)
                        target.LeftTeamSpawnPointX = value_5;
                    break;
                }
            case 6:
                {
                    var value_6 = ReadValue<byte>(ref reader, options);
                    target.LeftTeamSpawnPointY = value_6;
                    break;
                }
            case 7:
                {
                    var value_7 = ReadValue<byte?>(ref reader, options);
                    if (value_7 is not null)
                        target.RightTeamSpawnPointX = value_7;
                    break;
                }
            case 8:
                {
                    var value_8 = ReadValue<byte>(ref reader, options);
                    target.RightTeamSpawnPointY = value_8;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
    protected override void ReadCollectionItem(int index, ref System.Text.Json.Utf8JsonReader reader, BattleZoneDefinition target,
        System.Text.Json.JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
