using RENVOLOR.AttributeSystem.AttributeInitialization;
using RENVOLOR.AttributeSystem.AttributeModifiers;
using RENVOLOR.AttributeSystem.AttributeRelationships;
using RENVOLOR.AttributeSystem.Definitions;
using RENVOLOR.AttributeSystem.Elements;
using RENVOLOR.AttributeSystem.Operands;
using RENVOLOR.AttributeSystem.Statistics.GrowthTables;
using RENVOLOR.AttributeSystem.Statistics.Primitives;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.BreedingProgram;
using RENVOLOR.DataModel.Configuration.Castles;
using RENVOLOR.DataModel.Configuration.Characters.Material;
using RENVOLOR.DataModel.Configuration.Commands;
using RENVOLOR.DataModel.Configuration.CommerceSystem;
using RENVOLOR.DataModel.Configuration.Data;
using RENVOLOR.DataModel.Configuration.Events;
using RENVOLOR.DataModel.Configuration.Events.Common;
using RENVOLOR.DataModel.Configuration.Events.DevilSquare;
using RENVOLOR.DataModel.Configuration.Events.DevilSquare.Storage;
using RENVOLOR.DataModel.Configuration.Events.Draco;
using RENVOLOR.DataModel.Configuration.Events.SquareOfAndri;
using RENVOLOR.DataModel.Configuration.Events.SquareOfAndri.GroundAttributeModifierProvider;
using RENVOLOR.DataModel.Configuration.Events.Withering;
using RENVOLOR.DataModel.Configuration.Events.Worms;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.ItemCrafting.ItemModification;
using RENVOLOR.DataModel.Configuration.ItemRepair;
using RENVOLOR.DataModel.Configuration.Logging;
using RENVOLOR.DataModel.Configuration.Logging.Base;
using RENVOLOR.DataModel.Configuration.Logging.EventArgs;
using RENVOLOR.DataModel.Configuration.Logging.Logging;
using RENVOLOR.DataModel.Configuration.Logging.WebApplication;
using RENVOLOR.DataModel.Configuration.PointShopSystem;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.DataModel.Data;
using RENVOLOR.DataModel.Main;
using RENVOLOR.DataModel.Main.Common;
using RENVOLOR.DataModel.Main.Manager.Account;
using RENVOLOR.DataModel.Main.Manager.Character;
using RENVOLOR.DataModel.Main.Manager.MainManager;
using RENVOLOR.DataModel.Main.MuServerContext;
using RENVOLOR.DataModel.Main.ShopManager;
using RENVOLOR.DataModel.Main.WorldSystem;
using RENVOLOR.DataModel.Main.WorldSystem.CharacterSystem;
using RENVOLOR.DataModel.Main.WorldSystem.MonsterSystem;
using RENVOLOR.DataModel.Main.WorldSystem.MonsterSystem.BossSystem;
using RENVOLOR.DataModel.Main.WorldSystem.MonsterSystem.EventSpawn;
using RENVOLOR.Persistence.Json;
using RENVOLOR.PlugIns;
using System.Buffers;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class RectangleReferenceResolvingConverter
    : ReferenceResolvingConverterBase<Rectangle>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("X1", typeof(byte), false),
        new("Y1", typeof(byte), false),
        new("X2", typeof(byte), false),
        new("Y2", typeof(byte), false),
    ];

    public RectangleReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
{
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        Rectangle target,
        JsonSerializerOptions options
    )
    {
        switch (index)
        {
            case 0:
            {
                Guid object0 = ReadValue<Guid>(
                    ref reader,
                    options
                );

                target.Id = object0;

                break;
            }
            case 1:
            {
                byte object1 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.X1 = object1;

                break;
            }
            case 2:
            {
                byte object2 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.Y1 = object2;

                break;
            }
            case 3:
            {
                byte object3 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.X2 = object3;

                break;
            }
            case 4:
            {
                byte object4 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.Y2 = object4;

                break;
            }
            default:
                throw new ArgumentOutOfRangeException(
                    nameof(index),
                    index,
                    null
                );
        }
    }

    protected override void ReadCollectionItem(
        int index,
        ref Utf8JsonReader reader,
        Rectangle target,
        JsonSerializerOptions options
    )
    {
        throw new ArgumentOutOfRangeException(
            nameof(index),
            index,
            null
        );
    }
}
