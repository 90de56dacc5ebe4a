#nullable enable
using System;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel
{
    [System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class CastleSiegeConfigurationReferenceResolvingConverter : ReferenceResolvingConverterBase<CastleSiegeConfiguration>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
        [
            new ReferenceResolvingProperty("Id", typeof(Guid), false),
            new ReferenceResolvingProperty("stateSchedule", typeof(CastleSiegeStateScheduleEntry), true),
            new ReferenceResolvingProperty("npcDefinitions", typeof(CastleSiegeNpcDefinition), true),
            new ReferenceResolvingProperty("gateDefenseUpgrades", typeof(CastleSiegeUpgradeDefinition), true),
            new ReferenceResolvingProperty("gateLifeUpgrades", typeof(CastleSiegeUpgradeDefinition), true),
            new ReferenceResolvingProperty("statueDefenseUpgrades", typeof(CastleSiegeUpgradeDefinition), true),
            new ReferenceResolvingProperty("statueLifeUpgrades", typeof(CastleSiegeUpgradeDefinition), true),
            new ReferenceResolvingProperty("statueRegenUpgrades", typeof(CastleSiegeUpgradeDefinition), true),
            new ReferenceResolvingProperty("attackMachineZones", typeof(CastleSiegeZoneDefinition), true),
            new ReferenceResolvingProperty("defenseMachineZones", typeof(CastleSiegeZoneDefinition), true),
            new ReferenceResolvingProperty("signOfLordItemDefinition", typeof(ItemDefinition), false),
            new ReferenceResolvingProperty("castleSiegeMapDefinition", typeof(GameMapDefinition), false),
            new ReferenceResolvingProperty("landOfTrialsMapDefinition", typeof(GameMapDefinition), false),
            new ReferenceResolvingProperty("rewardItemDefinition", typeof(ItemDefinition), false),
            new ReferenceResolvingProperty("defenseRespawnArea", typeof(CastleSiegeZoneDefinition), false),
            new ReferenceResolvingProperty("attackRespawnArea", typeof(CastleSiegeZoneDefinition), false),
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
        ];

        public CastleSiegeConfigurationReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) { }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CastleSiegeConfiguration target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0: // Id (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<Guid>(ref reader, options);
                        target.Id = value;
                        break;
                    }
                case 10: // signOfLordItemDefinition (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<ItemDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            target.RawSignOfLordItemDefinition = value;
                        }
                        break;
                    }
                case 11: // castleSiegeMapDefinition (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<GameMapDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            target.RawCastleSiegeMapDefinition = value;
                        }
                        break;
                    }
                case 12: // landOfTrialsMapDefinition (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<GameMapDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            target.RawLandOfTrialsMapDefinition = value;
                        }
                        break;
                    }
                case 13: // rewardItemDefinition (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<ItemDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            target.RawRewardItemDefinition = value;
                        }
                        break;
                    }
                case 14: // defenseRespawnArea (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<CastleSiegeZoneDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            target.RawDefenseRespawnArea = value;
                        }
                        break;
                    }
                case 15: // attackRespawnArea (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<CastleSiegeZoneDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            target.RawAttackRespawnArea = value;
                        }
                        break;
                    }
                case 16: // Enabled (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<bool>(ref reader, options);
                        target.Enabled = value;
                        break;
                    }
                case 17: // CrownHoldTimeSeconds (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.CrownHoldTimeSeconds = value;
                        break;
                    }
                case 18: // RegisterMinLevel (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.RegisterMinLevel = value;
                        break;
                    }
                case 19: // RegisterMinMembers (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.RegisterMinMembers = value;
                        break;
                    }
                case 20: // SignOfLordItemLevel (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<byte>(ref reader, options);
                        target.SignOfLordItemLevel = value;
                        break;
                    }
                case 21: // ParticipantRewardMinSeconds (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.ParticipantRewardMinSeconds = value;
                        break;
                    }
                case 22: // MaxAttackingGuilds (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.MaxAttackingGuilds = value;
                        break;
                    }
                case 23: // GuildScoreCastleSiege (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.GuildScoreCastleSiege = value;
                        break;
                    }
                case 24: // GuildScoreCastleSiegeMembers (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.GuildScoreCastleSiegeMembers = value;
                        break;
                    }
                case 25: // GateBuyPrice (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.GateBuyPrice = value;
                        break;
                    }
                case 26: // StatueBuyPrice (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.StatueBuyPrice = value;
                        break;
                    }
                case 27: // GateRepairCostPerHealthPoint (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.GateRepairCostPerHealthPoint = value;
                        break;
                    }
                case 28: // StatueRepairCostPerHealthPoint (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.StatueRepairCostPerHealthPoint = value;
                        break;
                    }
                case 29: // RepairCostPerUpgradeLevel (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<int>(ref reader, options);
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
                case 1: // stateSchedule (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<CastleSiegeStateScheduleEntry>(ref reader, options);
                        if (value is not null)
                        {
                            var collection = target.RawStateSchedule;
                            if (!collection.Contains(value))
                            {
                                collection.Add(value);
                            }
                        }
                        break;
                    }
                case 2: // npcDefinitions (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<CastleSiegeNpcDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            var collection = target.RawNpcDefinitions;
                            if (!collection.Contains(value))
                            {
                                collection.Add(value);
                            }
                        }
                        break;
                    }
                case 3: // gateDefenseUpgrades (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<CastleSiegeUpgradeDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            var collection = target.RawGateDefenseUpgrades;
                            if (!collection.Contains(value))
                            {
                                collection.Add(value);
                            }
                        }
                        break;
                    }
                case 4: // gateLifeUpgrades (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<CastleSiegeUpgradeDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            var collection = target.RawGateLifeUpgrades;
                            if (!collection.Contains(value))
                            {
                                collection.Add(value);
                            }
                        }
                        break;
                    }
                case 5: // statueDefenseUpgrades (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<CastleSiegeUpgradeDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            var collection = target.RawStatueDefenseUpgrades;
                            if (!collection.Contains(value))
                            {
                                collection.Add(value);
                            }
                        }
                        break;
                    }
                case 6: // statueLifeUpgrades (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<CastleSiegeUpgradeDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            var collection = target.RawStatueLifeUpgrades;
                            if (!collection.Contains(value))
                            {
                                collection.Add(value);
                            }
                        }
                        break;
                    }
                case 7: // statueRegenUpgrades (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<CastleSiegeUpgradeDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            var collection = target.RawStatueRegenUpgrades;
                            if (!collection.Contains(value))
                            {
                                collection.Add(value);
                            }
                        }
                        break;
                    }
                case 8: // attackMachineZones (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<CastleSiegeZoneDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            var collection = target.RawAttackMachineZones;
                            if (!collection.Contains(value))
                            {
                                collection.Add(value);
                            }
                        }
                        break;
                    }
                case 9: // defenseMachineZones (declared in CastleSiegeConfiguration)
                    {
                        var value = ReadValue<CastleSiegeZoneDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            var collection = target.RawDefenseMachineZones;
                            if (!collection.Contains(value))
                            {
                                collection.Add(value);
                            }
                        }
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }
    }
}
