using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CastleSiegeConfigurationReferenceResolvingConverter : ReferenceResolvingConverterBase<CastleSiegeConfiguration>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
        new ReferenceResolvingProperty("RawStateSchedule", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeStateScheduleEntry), true),
        new ReferenceResolvingProperty("RawNpcDefinitions", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcDefinition), true),
        new ReferenceResolvingProperty("RawGateDefenseUpgrades", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition), true),
        new ReferenceResolvingProperty("RawGateLifeUpgrades", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition), true),
        new ReferenceResolvingProperty("RawStatueDefenseUpgrades", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition), true),
        new ReferenceResolvingProperty("RawStatueLifeUpgrades", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition), true),
        new ReferenceResolvingProperty("RawStatueRegenUpgrades", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition), true),
        new ReferenceResolvingProperty("RawAttackMachineZones", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition), true),
        new ReferenceResolvingProperty("RawDefenseMachineZones", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition), true),
        new ReferenceResolvingProperty("SignOfLordItemDefinitionId", typeof(global::System.Guid?), false),
        new ReferenceResolvingProperty("RawSignOfLordItemDefinition", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition), false),
        new ReferenceResolvingProperty("SignOfLordItemDefinition", typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition), false),
        new ReferenceResolvingProperty("CastleSiegeMapDefinitionId", typeof(global::System.Guid?), false),
        new ReferenceResolvingProperty("RawCastleSiegeMapDefinition", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition), false),
        new ReferenceResolvingProperty("CastleSiegeMapDefinition", typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition), false),
        new ReferenceResolvingProperty("LandOfTrialsMapDefinitionId", typeof(global::System.Guid?), false),
        new ReferenceResolvingProperty("RawLandOfTrialsMapDefinition", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition), false),
        new ReferenceResolvingProperty("LandOfTrialsMapDefinition", typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition), false),
        new ReferenceResolvingProperty("RewardItemDefinitionId", typeof(global::System.Guid?), false),
        new ReferenceResolvingProperty("RawRewardItemDefinition", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition), false),
        new ReferenceResolvingProperty("RewardItemDefinition", typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition), false),
        new ReferenceResolvingProperty("DefenseRespawnAreaId", typeof(global::System.Guid?), false),
        new ReferenceResolvingProperty("RawDefenseRespawnArea", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition), false),
        new ReferenceResolvingProperty("DefenseRespawnArea", typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition), false),
        new ReferenceResolvingProperty("AttackRespawnAreaId", typeof(global::System.Guid?), false),
        new ReferenceResolvingProperty("RawAttackRespawnArea", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition), false),
        new ReferenceResolvingProperty("AttackRespawnArea", typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition), false),
        new ReferenceResolvingProperty("Enabled", typeof(bool), false),
        new ReferenceResolvingProperty("CrownHoldTimeSeconds", typeof(int), false),
        new ReferenceResolvingProperty("RegisterMinLevel", typeof(int), false),
        new ReferenceResolvingProperty("RegisterMinMembers", typeof(int), false),
        new ReferenceResolvingProperty("SignOfLordItemLevel", typeof(byte), false),
        new ReferenceResolvingProperty("ParticipantRewardMinSeconds", typeof(int), false),
        new ReferenceResolvingProperty("MaxAttackingGuilds", typeof(int), false),
        new ReferenceResolvingProperty("GuildScoreCastleSiege", typeof(int), false),
        new ReferenceResolvingProperty("GuildScoreCastleSiegeMembers", typeof(int), false),
        new ReferenceResolvingProperty("GateBuyPrice", typeof(int), false),
        new ReferenceResolvingProperty("StatueBuyPrice", typeof(int), false),
        new ReferenceResolvingProperty("GateRepairCostPerHealthPoint", typeof(int), false),
        new ReferenceResolvingProperty("StatueRepairCostPerHealthPoint", typeof(int), false),
        new ReferenceResolvingProperty("RepairCostPerUpgradeLevel", typeof(int), false),
    };

    public CastleSiegeConfigurationReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CastleSiegeConfiguration target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = value;
                break;
            }

            case 10:
            {
                var value = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (value.HasValue)
                {
                    target.SignOfLordItemDefinitionId = value;
                    return;
                }

                break;
            }

            case 11:
            {
                var value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition>(ref reader, options);
                if (value != null)
                {
                    target.RawSignOfLordItemDefinition = value;
                    return;
                }

                break;
            }

            case 12:
            {
                var value = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition>(ref reader, options);
                if (value != null)
                {
                    target.SignOfLordItemDefinition = value;
                    return;
                }

                break;
            }

            case 13:
            {
                var value = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (value.HasValue)
                {
                    target.CastleSiegeMapDefinitionId = value;
                    return;
                }

                break;
            }

            case 14:
            {
                var value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition>(ref reader, options);
                if (value != null)
                {
                    target.RawCastleSiegeMapDefinition = value;
                    return;
                }

                break;
            }

            case 15:
            {
                var value = ReadValue<global::RENVOLOR.DataModel.Configuration.GameMapDefinition>(ref reader, options);
                if (value != null)
                {
                    target.CastleSiegeMapDefinition = value;
                    return;
                }

                break;
            }

            case 16:
            {
                var value = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (value.HasValue)
                {
                    target.LandOfTrialsMapDefinitionId = value;
                    return;
                }

                break;
            }

            case 17:
            {
                var value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition>(ref reader, options);
                if (value != null)
                {
                    target.RawLandOfTrialsMapDefinition = value;
                    return;
                }

                break;
            }

            case 18:
            {
                var value = ReadValue<global::RENVOLOR.DataModel.Configuration.GameMapDefinition>(ref reader, options);
                if (value != null)
                {
                    target.LandOfTrialsMapDefinition = value;
                    return;
                }

                break;
            }

            case 19:
            {
                var value = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (value.HasValue)
                {
                    target.RewardItemDefinitionId = value;
                    return;
                }

                break;
            }

            case 20:
            {
                var value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition>(ref reader, options);
                if (value != null)
                {
                    target.RawRewardItemDefinition = value;
                    return;
                }

                break;
            }

            case 21:
            {
                var value = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition>(ref reader, options);
                if (value != null)
                {
                    target.RewardItemDefinition = value;
                    return;
                }

                break;
            }

            case 22:
            {
                var value = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (value.HasValue)
                {
                    target.DefenseRespawnAreaId = value;
                    return;
                }

                break;
            }

            case 23:
            {
                var value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition>(ref reader, options);
                if (value != null)
                {
                    target.RawDefenseRespawnArea = value;
                    return;
                }

                break;
            }

            case 24:
            {
                var value = ReadValue<global::RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition>(ref reader, options);
                if (value != null)
                {
                    target.DefenseRespawnArea = value;
                    return;
                }

                break;
            }

            case 25:
            {
                var value = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (value.HasValue)
                {
                    target.AttackRespawnAreaId = value;
                    return;
                }

                break;
            }

            case 26:
            {
                var value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition>(ref reader, options);
                if (value != null)
                {
                    target.RawAttackRespawnArea = value;
                    return;
                }

                break;
            }

            case 27:
            {
                var value = ReadValue<global::RENVOLOR.DataModel.Configuration.CastleSiegeZoneDefinition>(ref reader, options);
                if (value != null)
                {
                    target.AttackRespawnArea = value;
                    return;
                }

                break;
            }

            case 28:
            {
                var value = ReadValue<global::System.Boolean>(ref reader, options);
                target.Enabled = value;
                break;
            }

            case 29:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.CrownHoldTimeSeconds = value;
                break;
            }

            case 30:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.RegisterMinLevel = value;
                break;
            }

            case 31:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.RegisterMinMembers = value;
                break;
            }

            case 32:
            {
                var value = ReadValue<global::System.Byte>(ref reader, options);
                target.SignOfLordItemLevel = value;
                break;
            }

            case 33:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.ParticipantRewardMinSeconds = value;
                break;
            }

            case 34:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.MaxAttackingGuilds = value;
                break;
            }

            case 35:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.GuildScoreCastleSiege = value;
                break;
            }

            case 36:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.GuildScoreCastleSiegeMembers = value;
                break;
            }

            case 37:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.GateBuyPrice = value;
                break;
            }

            case 38:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.StatueBuyPrice = value;
                break;
            }

            case 39:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.GateRepairCostPerHealthPoint = value;
                break;
            }

            case 40:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.StatueRepairCostPerHealthPoint = value;
                break;
            }

            case 41:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.RepairCostPerUpgradeLevel = value;
                break;
            }

            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, CastleSiegeConfiguration target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
            {
                var item = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeStateScheduleEntry>(ref reader, options);
                if (item != null)
                {
                    var collection = target.RawStateSchedule;
                    if (!collection.Contains(item))
                    {
                        collection.Add(item);
                    }
                }

                break;
            }

            case 2:
            {
                var item = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcDefinition>(ref reader, options);
                if (item != null)
                {
                    var collection = target.RawNpcDefinitions;
                    if (!collection.Contains(item))
                    {
                        collection.Add(item);
                    }
                }

                break;
            }

            case 3:
            {
                var item = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition>(ref reader, options);
                if (item != null)
                {
                    var collection = target.RawGateDefenseUpgrades;
                    if (!collection.Contains(item))
                    {
                        collection.Add(item);
                    }
                }

                break;
            }

            case 4:
            {
                var item = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition>(ref reader, options);
                if (item != null)
                {
                    var collection = target.RawGateLifeUpgrades;
                    if (!collection.Contains(item))
                    {
                        collection.Add(item);
                    }
                }

                break;
            }

            case 5:
            {
                var item = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition>(ref reader, options);
                if (item != null)
                {
                    var collection = target.RawStatueDefenseUpgrades;
                    if (!collection.Contains(item))
                    {
                        collection.Add(item);
                    }
                }

                break;
            }

            case 6:
            {
                var item = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition>(ref reader, options);
                if (item != null)
                {
                    var collection = target.RawStatueLifeUpgrades;
                    if (!collection.Contains(item))
                    {
                        collection.Add(item);
                    }
                }

                break;
            }

            case 7:
            {
                var item = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition>(ref reader, options);
                if (item != null)
                {
                    var collection = target.RawStatueRegenUpgrades;
                    if (!collection.Contains(item))
                    {
                        collection.Add(item);
                    }
                }

                break;
            }

            case 8:
            {
                var item = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition>(ref reader, options);
                if (item != null)
                {
                    var collection = target.RawAttackMachineZones;
                    if (!collection.Contains(item))
                    {
                        collection.Add(item);
                    }
                }

                break;
            }

            case 9:
            {
                var item = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition>(ref reader, options);
                if (item != null)
                {
                    var collection = target.RawDefenseMachineZones;
                    if (!collection.Contains(item))
                    {
                        collection.Add(item);
                    }
                }

                break;
            }

            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
