using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;
using System.CodeDom.Compiler;
using System.Text.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model
{
    [GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class MiniGameRewardReferenceResolvingConverter : ReferenceResolvingConverterBase<MiniGameReward>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
        {
            new ReferenceResolvingProperty(@"Id", typeof(Guid), false),
            new ReferenceResolvingProperty(@"ItemRewardId", typeof(Guid?), false),
            new ReferenceResolvingProperty(@"RawItemReward", typeof(DropItemGroup), false),
            new ReferenceResolvingProperty(@"ItemReward", typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup), false),
            new ReferenceResolvingProperty(@"RequiredKillId", typeof(Guid?), false),
            new ReferenceResolvingProperty(@"RawRequiredKill", typeof(MonsterDefinition), false),
            new ReferenceResolvingProperty(@"RequiredKill", typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition), false),
            new ReferenceResolvingProperty(@"Rank", typeof(int?), false),
            new ReferenceResolvingProperty(@"RewardType", typeof(MiniGameRewardType), false),
            new ReferenceResolvingProperty(@"RewardAmount", typeof(int), false),
            new ReferenceResolvingProperty(@"RequiredSuccess", typeof(MiniGameSuccessFlags), false),
        };

        public MiniGameRewardReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MiniGameReward target, JsonSerializerOptions options)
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
                    Guid? value = ReadValue<Guid?>(ref reader, options);
                    if (value.HasValue)
                    {
                        target.ItemRewardId = value.Value;
                    }
                    return;
                }
                case 2:
                {
                    DropItemGroup value = ReadValue<DropItemGroup>(ref reader, options);
                    if (value != null)
                    {
                        target.RawItemReward = value;
                    }
                    return;
                }
                case 3:
                {
                    global::RENVOLOR.DataModel.Configuration.DropItemGroup value = ReadValue<global::RENVOLOR.DataModel.Configuration.DropItemGroup>(ref reader, options);
                    if (value != null)
                    {
                        target.ItemReward = value;
                    }
                    return;
                }
                case 4:
                {
                    Guid? value = ReadValue<Guid?>(ref reader, options);
                    if (value.HasValue)
                    {
                        target.RequiredKillId = value.Value;
                    }
                    return;
                }
                case 5:
                {
                    MonsterDefinition value = ReadValue<MonsterDefinition>(ref reader, options);
                    if (value != null)
                    {
                        target.RawRequiredKill = value;
                    }
                    return;
                }
                case 6:
                {
                    global::RENVOLOR.DataModel.Configuration.MonsterDefinition value = ReadValue<global::RENVOLOR.DataModel.Configuration.MonsterDefinition>(ref reader, options);
                    if (value != null)
                    {
                        target.RequiredKill = value;
                    }
                    return;
                }
                case 7:
                {
                    int? value = ReadValue<int?>(ref reader, options);
                    if (value.HasValue)
                    {
                        target.Rank = value.Value;
                    }
                    return;
                }
                case 8:
                {
                    MiniGameRewardType value = ReadValue<MiniGameRewardType>(ref reader, options);
                    target.RewardType = value;
                    return;
                }
                case 9:
                {
                    int value = ReadValue<int>(ref reader, options);
                    target.RewardAmount = value;
                    return;
                }
                case 10:
                {
                    MiniGameSuccessFlags value = ReadValue<MiniGameSuccessFlags>(ref reader, options);
                    target.RequiredSuccess = value;
                    return;
                }
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MiniGameReward target, JsonSerializerOptions options)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
