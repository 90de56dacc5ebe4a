/*
 * Converts persistence-side entity and configuration objects into their BasicModel counterparts,
 * one Convert overload per source type. Every overload follows the same steps: look the source up
 * in the shared _converted map, return the earlier result if found, otherwise create the target,
 * register it, and then copy fields. Because the new instance is registered before any nested
 * conversion runs, a reference that leads back to a source already in progress resolves to that
 * same instance. Nested references and collection elements go through ConvertObject, and its
 * result is cast to the declared type of the target property. Collections are copied element by
 * element in enumeration order and are skipped when null.
 */
namespace RENVOLOR.Persistence.EntityFramework.Model;

internal sealed partial class BasicModelConverter
{
    /// <summary>
    /// Copies ten plain values and no object references, so the result never depends on other
    /// conversions. The cache check still means two calls with the same source yield one shared
    /// instance.
    /// </summary>
    private BasicModel.AccountExternalLink Convert(DataModel.Entities.AccountExternalLink source)
    {
        // A hit returns the instance built by an earlier call for this source. The cast assumes
        // the entry stored under this key was created by this overload.
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.AccountExternalLink)o;
        }

        var converted = new BasicModel.AccountExternalLink();
        // Registering before the field copy is what stops reentry. Any lookup of this source
        // during nested conversions finds this partly filled object instead of starting a second
        // one. The earlier TryGetValue check also keeps Add from seeing a duplicate key.
        _converted.Add(source, converted);

        converted.Id = source.Id;
        converted.AccountId = source.AccountId;
        converted.Provider = source.Provider;
        converted.ExternalUserId = source.ExternalUserId;
        converted.ExternalUserName = source.ExternalUserName;
        converted.CharacterName = source.CharacterName;
        converted.LinkedAt = source.LinkedAt;
        converted.Notifications = source.Notifications;
        converted.CodeHash = source.CodeHash;
        converted.CodeExpiresAt = source.CodeExpiresAt;
        return converted;
    }

    /// <summary>
    /// Converts a character's appearance, including its class reference and each equipped item
    /// appearance.
    /// </summary>
    private BasicModel.AppearanceData Convert(DataModel.Entities.AppearanceData source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.AppearanceData)o;
        }

        var converted = new BasicModel.AppearanceData();
        _converted.Add(source, converted);

        // Configuration-side objects obtain their identifier through GetId(), while the entity
        // types in this file copy a stored Id property directly.
        converted.Id = source.GetId();
        // The cast targets the DataModel type because the property is declared with that type,
        // even though the object behind it comes from ConvertObject.
        converted.CharacterClass = (DataModel.Configuration.CharacterClass)ConvertObject(source.CharacterClass);
        converted.CharacterStatus = source.CharacterStatus;
        converted.Pose = source.Pose;
        // When the source collection is null, the target collection keeps whatever its constructor
        // gave it. Otherwise each element is converted and appended in source order, so three
        // equipped items produce three additions.
        if (source.EquippedItems != null)
        {
            foreach (var collectionElement in source.EquippedItems)
            {
                converted.EquippedItems.Add((DataModel.Entities.ItemAppearance)ConvertObject(collectionElement));
            }
        }

        converted.FullAncientSetEquipped = source.FullAncientSetEquipped;
        return converted;
    }

    /// <summary>
    /// Flat copy of targeting and hit-count settings. No validation is applied, so a minimum
    /// greater than its maximum is carried over unchanged.
    /// </summary>
    private BasicModel.AreaSkillSettings Convert(DataModel.Configuration.AreaSkillSettings source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.AreaSkillSettings)o;
        }

        var converted = new BasicModel.AreaSkillSettings();
        _converted.Add(source, converted);

        converted.Id = source.GetId();
        converted.UseFrustumFilter = source.UseFrustumFilter;
        converted.FrustumStartWidth = source.FrustumStartWidth;
        converted.FrustumEndWidth = source.FrustumEndWidth;
        converted.FrustumDistance = source.FrustumDistance;
        converted.UseTargetAreaFilter = source.UseTargetAreaFilter;
        converted.TargetAreaDiameter = source.TargetAreaDiameter;
        converted.UseDeferredHits = source.UseDeferredHits;
        converted.DelayPerOneDistance = source.DelayPerOneDistance;
        converted.DelayBetweenHits = source.DelayBetweenHits;
        converted.MinimumNumberOfHitsPerTarget = source.MinimumNumberOfHitsPerTarget;
        converted.MaximumNumberOfHitsPerTarget = source.MaximumNumberOfHitsPerTarget;
        converted.MinimumNumberOfHitsPerAttack = source.MinimumNumberOfHitsPerAttack;
        converted.MaximumNumberOfHitsPerAttack = source.MaximumNumberOfHitsPerAttack;
        converted.HitChancePerDistanceMultiplier = source.HitChancePerDistanceMultiplier;
        converted.ProjectileCount = source.ProjectileCount;
        converted.EffectRange = source.EffectRange;
        return converted;
    }

    /// <summary>
    /// Copies an asset operation record field by field. PendingKey and PendingCount pass through as
    /// plain values and are never resolved to objects.
    /// </summary>
    private BasicModel.AssetOperation Convert(DataModel.Entities.AssetOperation source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.AssetOperation)o;
        }

        var converted = new BasicModel.AssetOperation();
        _converted.Add(source, converted);

        converted.Id = source.Id;
        converted.AccountId = source.AccountId;
        converted.Kind = source.Kind;
        converted.PayloadHash = source.PayloadHash;
        converted.Detail = source.Detail;
        converted.PendingKey = source.PendingKey;
        converted.PendingCount = source.PendingCount;
        converted.Source = source.Source;
        converted.CreatedAt = source.CreatedAt;
        return converted;
    }

    /// <summary>
    /// The target type takes id, designation and description in its constructor, so those values
    /// are passed first. The same three values are then assigned again below, together with
    /// MaximumValue.
    /// </summary>
    private BasicModel.AttributeDefinition Convert(AttributeSystem.AttributeDefinition source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.AttributeDefinition)o;
        }

        var converted = new BasicModel.AttributeDefinition(source.Id, source.Designation, source.Description);
        _converted.Add(source, converted);

        // These assignments repeat the constructor arguments with identical values. They keep this
        // overload in the same shape as the others and have no effect on the result.
        converted.Id = source.Id;
        converted.Designation = source.Designation;
        converted.Description = source.Description;
        converted.MaximumValue = source.MaximumValue;
        return converted;
    }

    /// <summary>
    /// Converts a relationship that links a target attribute to an input attribute, with an
    /// optional operand attribute.
    /// </summary>
    private BasicModel.AttributeRelationship Convert(AttributeSystem.AttributeRelationship source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.AttributeRelationship)o;
        }

        // The constructor receives the source's own attribute references, not converted ones. The
        // object is therefore only consistent after the assignments below replace them.
        var converted = new BasicModel.AttributeRelationship(
                source.TargetAttribute,
                source.InputOperand,
                source.InputAttribute,
                source.AggregateType);
        _converted.Add(source, converted);

        converted.Id = source.GetId();
        // Each attribute reference is replaced by its converted form. If target and input are the
        // same source definition, the map ensures both properties end up holding one converted
        // instance.
        converted.TargetAttribute = (AttributeSystem.AttributeDefinition)ConvertObject(source.TargetAttribute);
        converted.InputAttribute = (AttributeSystem.AttributeDefinition)ConvertObject(source.InputAttribute);
        // OperandAttribute is not a constructor parameter, so this assignment is the only place it
        // gets set.
        converted.OperandAttribute = (AttributeSystem.AttributeDefinition)ConvertObject(source.OperandAttribute);
        converted.InputOperator = source.InputOperator;
        converted.InputOperand = source.InputOperand;
        converted.AggregateType = source.AggregateType;
        return converted;
    }

    /// <summary>
    /// Converts an item's attribute requirement. The attribute goes through ConvertObject, and the
    /// minimum value and minimum item level are copied as numbers.
    /// </summary>
    private BasicModel.AttributeRequirement Convert(DataModel.Configuration.Items.AttributeRequirement source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.AttributeRequirement)o;
        }

        var converted = new BasicModel.AttributeRequirement();
        _converted.Add(source, converted);

        converted.Id = source.GetId();
        converted.Attribute = (AttributeSystem.AttributeDefinition)ConvertObject(source.Attribute);
        converted.MinimumValue = source.MinimumValue;
        converted.MinimumItemLevel = source.MinimumItemLevel;
        return converted;
    }

    /// <summary>
    /// Copies four spawn coordinates as raw numbers and converts the three rectangles as objects.
    /// Ground, LeftGoal and RightGoal are converted independently of each other.
    /// </summary>
    private BasicModel.BattleZoneDefinition Convert(DataModel.Configuration.BattleZoneDefinition source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.BattleZoneDefinition)o;
        }

        var converted = new BasicModel.BattleZoneDefinition();
        _converted.Add(source, converted);

        converted.Id = source.GetId();
        converted.Type = source.Type;
        converted.LeftTeamSpawnPointX = source.LeftTeamSpawnPointX;
        converted.LeftTeamSpawnPointY = source.LeftTeamSpawnPointY;
        converted.RightTeamSpawnPointX = source.RightTeamSpawnPointX;
        converted.RightTeamSpawnPointY = source.RightTeamSpawnPointY;
        converted.Ground = (DataModel.Configuration.Rectangle)ConvertObject(source.Ground);
        converted.LeftGoal = (DataModel.Configuration.Rectangle)ConvertObject(source.LeftGoal);
        converted.RightGoal = (DataModel.Configuration.Rectangle)ConvertObject(source.RightGoal);
        return converted;
    }

    /// <summary>
    /// A buff is a magic effect reference plus a level range. Both bounds are copied without
    /// checking their order.
    /// </summary>
    private BasicModel.Buff Convert(DataModel.Configuration.Buff source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.Buff)o;
        }

        var converted = new BasicModel.Buff();
        _converted.Add(source, converted);

        converted.Id = source.GetId();
        converted.MagicEffectDefinition = (DataModel.Configuration.MagicEffectDefinition)ConvertObject(source.MagicEffectDefinition);
        converted.MinimumLevel = source.MinimumLevel;
        converted.MaximumLevel = source.MaximumLevel;
        return converted;
    }

    /// <summary>
    /// Copies a coin grant record. CreatedAt and AppliedAt are copied as separate values, and
    /// nothing here derives one from the other.
    /// </summary>
    private BasicModel.CashShopCoinGrant Convert(DataModel.Entities.CashShopCoinGrant source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.CashShopCoinGrant)o;
        }

        var converted = new BasicModel.CashShopCoinGrant();
        _converted.Add(source, converted);

        converted.Id = source.Id;
        converted.AccountId = source.AccountId;
        converted.CoinType = source.CoinType;
        converted.Amount = source.Amount;
        converted.Reason = source.Reason;
        converted.GrantedBy = source.GrantedBy;
        converted.Reference = source.Reference;
        converted.CreatedAt = source.CreatedAt;
        converted.AppliedAt = source.AppliedAt;
        return converted;
    }

    /// <summary>
    /// Starts a conversion chain that runs from configuration to its packages, then to their
    /// products, then to item definitions. Each level is reached through ConvertObject.
    /// </summary>
    private BasicModel.CashShopConfiguration Convert(DataModel.Configuration.CashShopConfiguration source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.CashShopConfiguration)o;
        }

        var converted = new BasicModel.CashShopConfiguration();
        _converted.Add(source, converted);

        converted.Id = source.GetId();
        converted.ScriptSaleZone = source.ScriptSaleZone;
        converted.ScriptYear = source.ScriptYear;
        converted.ScriptYearId = source.ScriptYearId;
        converted.BannerSaleZone = source.BannerSaleZone;
        converted.BannerYear = source.BannerYear;
        converted.BannerYearId = source.BannerYearId;
        // With two packages of three products each, this loop converts two packages, and each of
        // those package conversions converts its own three products.
        if (source.Packages != null)
        {
            foreach (var collectionElement in source.Packages)
            {
                converted.Packages.Add((DataModel.Configuration.CashShopPackage)ConvertObject(collectionElement));
            }
        }

        return converted;
    }

    /// <summary>
    /// A second call to this overload with a package already converted returns the first result.
    /// Its Products list is then not appended to a second time.
    /// </summary>
    private BasicModel.CashShopPackage Convert(DataModel.Configuration.CashShopPackage source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.CashShopPackage)o;
        }

        var converted = new BasicModel.CashShopPackage();
        _converted.Add(source, converted);

        converted.Id = source.GetId();
        converted.PackageSequence = source.PackageSequence;
        converted.Name = source.Name;
        converted.Price = source.Price;
        converted.CoinType = source.CoinType;
        converted.IsForSale = source.IsForSale;
        converted.IsGiftable = source.IsGiftable;
        converted.IsBundle = source.IsBundle;
        // Each product is appended in source order. A null Products collection leaves the target
        // collection as constructed.
        if (source.Products != null)
        {
            foreach (var collectionElement in source.Products)
            {
                converted.Products.Add((DataModel.Configuration.CashShopProduct)ConvertObject(collectionElement));
            }
        }

        return converted;
    }

    /// <summary>
    /// Shared item definitions matter here. Because the map is keyed by source, two products that
    /// reference the same item definition receive the same converted definition.
    /// </summary>
    private BasicModel.CashShopProduct Convert(DataModel.Configuration.CashShopProduct source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.CashShopProduct)o;
        }

        var converted = new BasicModel.CashShopProduct();
        _converted.Add(source, converted);

        converted.Id = source.GetId();
        converted.ProductSequence = source.ProductSequence;
        converted.PriceSequence = source.PriceSequence;
        converted.Price = source.Price;
        converted.ItemDefinition = (DataModel.Configuration.Items.ItemDefinition)ConvertObject(source.ItemDefinition);
        converted.ItemLevel = source.ItemLevel;
        converted.Quantity = source.Quantity;
        converted.Duration = source.Duration;
        return converted;
    }

    /// <summary>
    /// A stored item refers to its product only through the ProductSequence and PriceSequence
    /// numbers. No object reference is converted, so the result does not depend on the product
    /// conversions.
    /// </summary>
    private BasicModel.CashShopStorageItem Convert(DataModel.Entities.CashShopStorageItem source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.CashShopStorageItem)o;
        }

        var converted = new BasicModel.CashShopStorageItem();
        _converted.Add(source, converted);

        converted.Id = source.Id;
        converted.AccountId = source.AccountId;
        converted.ProductSequence = source.ProductSequence;
        converted.PriceSequence = source.PriceSequence;
        converted.IsGift = source.IsGift;
        converted.GiftSenderName = source.GiftSenderName;
        converted.GiftMessage = source.GiftMessage;
        converted.AddedAt = source.AddedAt;
        return converted;
    }

    /// <summary>
    /// Converts persisted siege state. Scalar tax and tribute values are copied first, then the NPC
    /// state list and the guild list are converted.
    /// </summary>
    private BasicModel.CastleSiegeData Convert(DataModel.Entities.CastleSiegeData source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.CastleSiegeData)o;
        }

        var converted = new BasicModel.CastleSiegeData();
        _converted.Add(source, converted);

        converted.Id = source.Id;
        converted.OwnerGuildId = source.OwnerGuildId;
        converted.IsOccupied = source.IsOccupied;
        converted.TaxChaos = source.TaxChaos;
        converted.TaxStore = source.TaxStore;
        converted.TaxHunt = source.TaxHunt;
        converted.IsHuntZoneEnabled = source.IsHuntZoneEnabled;
        converted.TributeMoney = source.TributeMoney;
        if (source.NpcStates != null)
        {
            foreach (var collectionElement in source.NpcStates)
            {
                converted.NpcStates.Add((DataModel.Entities.CastleSiegeNpcState)ConvertObject(collectionElement));
            }
        }

        // Guilds are handled separately from NpcStates, with their own null check, so a null
        // NpcStates list does not prevent the guilds from being copied.
        if (source.Guilds != null)
        {
            foreach (var collectionElement in source.Guilds)
            {
                converted.Guilds.Add((DataModel.Entities.CastleSiegeGuild)ConvertObject(collectionElement));
            }
        }

        return converted;
    }

    /// <summary>
    /// A flat copy of one guild's side, score and alliance flag. GuildId and GuildName are copied
    /// as values and not linked to any guild object.
    /// </summary>
    private BasicModel.CastleSiegeGuild Convert(DataModel.Entities.CastleSiegeGuild source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.CastleSiegeGuild)o;
        }

        var converted = new BasicModel.CastleSiegeGuild();
        _converted.Add(source, converted);

        converted.Id = source.Id;
        converted.GuildId = source.GuildId;
        converted.GuildName = source.GuildName;
        converted.Side = source.Side;
        converted.Score = source.Score;
        converted.IsAllianceMaster = source.IsAllianceMaster;
        return converted;
    }

    /// <summary>
    /// The largest conversion in this file, covering scalar settings, item and map references,
    /// eight collections and two respawn zones. Its cost grows with every nested definition it
    /// reaches.
    /// </summary>
    private BasicModel.CastleSiegeConfiguration Convert(DataModel.Configuration.CastleSiegeConfiguration source)
    {
        if (_converted.TryGetValue(source, out var o))
        {
            return (BasicModel.CastleSiegeConfiguration)o;
        }

        var converted = new BasicModel.CastleSiegeConfiguration();
        _converted.Add(source, converted);

        converted.Id = source.GetId();
        converted.Enabled = source.Enabled;
        converted.CrownHoldTimeSeconds = source.CrownHoldTimeSeconds;
        converted.RegisterMinLevel = source.RegisterMinLevel;
        converted.RegisterMinMembers = source.RegisterMinMembers;
        // The Sign of Lord item and the reward item are converted separately. If both point to one
        // source definition, they share a single converted instance.
        converted.SignOfLordItemDefinition = (DataModel.Configuration.Items.ItemDefinition)ConvertObject(source.SignOfLordItemDefinition);
        converted.SignOfLordItemLevel = source.SignOfLordItemLevel;
        converted.ParticipantRewardMinSeconds = source.ParticipantRewardMinSeconds;
        converted.MaxAttackingGuilds = source.MaxAttackingGuilds;
        converted.GuildScoreCastleSiege = source.GuildScoreCastleSiege;
        converted.GuildScoreCastleSiegeMembers = source.GuildScoreCastleSiegeMembers;
        converted.GateBuyPrice = source.GateBuyPrice;
        converted.StatueBuyPrice = source.StatueBuyPrice;
        converted.GateRepairCostPerHealthPoint = source.GateRepairCostPerHealthPoint;
        converted.StatueRepairCostPerHealthPoint = source.StatueRepairCostPerHealthPoint;
        converted.RepairCostPerUpgradeLevel = source.RepairCostPerUpgradeLevel;
        // Converts map definitions as references, so a large map graph may be converted here the
        // first time it is reached.
        converted.CastleSiegeMapDefinition = (DataModel.Configuration.GameMapDefinition)ConvertObject(source.CastleSiegeMapDefinition);
        converted.LandOfTrialsMapDefinition = (DataModel.Configuration.GameMapDefinition)ConvertObject(source.LandOfTrialsMapDefinition);
        converted.RewardItemDefinition = (DataModel.Configuration.Items.ItemDefinition)ConvertObject(source.RewardItemDefinition);
        // Schedule entries keep their source enumeration order. Any ordering the schedule depends
        // on must already be present in the source collection.
        if (source.StateSchedule != null)
        {
            foreach (var collectionElement in source.StateSchedule)
            {
                converted.StateSchedule.Add((DataModel.Configuration.CastleSiegeStateScheduleEntry)ConvertObject(collectionElement));
            }
        }

        if (source.NpcDefinitions != null)
        {
            foreach (var collectionElement in source.NpcDefinitions)
            {
                converted.NpcDefinitions.Add((DataModel.Configuration.CastleSiegeNpcDefinition)ConvertObject(collectionElement));
            }
        }

        // The five upgrade lists share one element type. An upgrade object that appears in two
        // lists is converted once and then added to both target lists.
        if (source.GateDefenseUpgrades != null)
        {
            foreach (var collectionElement in source.GateDefenseUpgrades)
            {
                converted.GateDefenseUpgrades.Add((DataModel.Configuration.CastleSiegeUpgradeDefinition)ConvertObject(collectionElement));
            }
        }

        if (source.GateLifeUpgrades != null)
        {
            foreach (var collectionElement in source.GateLifeUpgrades)
            {
                converted.GateLifeUpgrades.Add((DataModel.Configuration.CastleSiegeUpgradeDefinition)ConvertObject(collectionElement));
            }
        }

        if (source.StatueDefenseUpgrades != null)
        {
            foreach (var collectionElement in source.StatueDefenseUpgrades)
            {
                converted.StatueDefenseUpgrades.Add((DataModel.Configuration.CastleSiegeUpgradeDefinition)ConvertObject(collectionElement));
            }
        }

        if (source.StatueLifeUpgrades != null)
        {
            foreach (var collectionElement in source.StatueLifeUpgrades)
            {
                converted.StatueLifeUpgrades.Add((DataModel.Configuration.CastleSiegeUpgradeDefinition)ConvertObject(collectionElement));
            }
        }

        if (source.StatueRegenUpgrades != null)
        {
            foreach (var collectionElement in source.StatueRegenUpgrades)
            {
                converted.StatueRegenUpgrades.Add((DataModel.Configuration.CastleSiegeUpgradeDefinition)ConvertObject(collectionElement));
            }
        }

        // Attack and defense machine zones use the same zone type as the respawn areas assigned
        // below. A zone shared between them resolves to one converted object.
        if (source.AttackMachineZones != null)
        {
            foreach (var collectionElement in source.AttackMachineZones)
            {
                converted.AttackMachineZones.Add((DataModel.Configuration.CastleSiegeZoneDefinition)ConvertObject(collectionElement));
            }
        }

        if (source.DefenseMachineZones != null)
        {
            foreach (var collectionElement in source.DefenseMachineZones)
            {
                converted.DefenseMachineZones.Add((DataModel.Configuration.CastleSiegeZoneDefinition)ConvertObject(collectionElement));
            }
        }

        // Single-reference zones are converted last, after every collection. A zone already
        // converted inside one of the lists is returned from the map here.
        converted.DefenseRespawnArea = (DataModel.Configuration.CastleSiegeZoneDefinition)ConvertObject(source.DefenseRespawnArea);
        converted.AttackRespawnArea = (DataModel.Configuration.CastleSiegeZoneDefinition)ConvertObject(source.AttackRespawnArea);
        return converted;
    }
}
