using RENVOLOR.AttributeSystem;

namespace RENVOLOR.GameLogic.Attributes;

/// <summary>
/// The attribute definitions of the stats which the game logic reads and writes. Their ids are fixed,
/// because the configuration in the database refers to them.
/// </summary>
public static class Stats
{
    /// <summary>
    /// Gets the attribute definition of the ability recovery absolute.
    /// </summary>
    public static AttributeDefinition AbilityRecoveryAbsolute { get; } = new(new Guid("ff9f0364-9670-8dd0-333f-b3ffeaa72264"), "Ability Recovery Absolute", "The ability recovery absolute.");

    /// <summary>
    /// Gets the attribute definition of the ammunition consumption rate.
    /// </summary>
    public static AttributeDefinition AmmunitionConsumptionRate { get; } = new(new Guid("270ec241-3219-2bee-86eb-694468444d08"), "Ammunition Consumption Rate", "The ammunition consumption rate.");

    /// <summary>
    /// Gets the attribute definition of the attack damage increase.
    /// </summary>
    public static AttributeDefinition AttackDamageIncrease { get; } = new(new Guid("58608934-a503-a704-18de-61a4e8d262b3"), "Attack Damage Increase", "The attack damage increase.");

    /// <summary>
    /// Gets the attribute definition of the attack rate pvm.
    /// </summary>
    public static AttributeDefinition AttackRatePvm { get; } = new(new Guid("a2b248bd-d4b8-5f34-11b7-c995349014e2"), "Attack Rate Pvm", "The attack rate pvm.");

    /// <summary>
    /// Gets the attribute definition of the attack rate pvp.
    /// </summary>
    public static AttributeDefinition AttackRatePvp { get; } = new(new Guid("fa7f228d-87ec-4f28-d646-9c60866fdc3f"), "Attack Rate Pvp", "The attack rate pvp.");

    /// <summary>
    /// Gets the attribute definition of the attack speed.
    /// </summary>
    public static AttributeDefinition AttackSpeed { get; } = new(new Guid("8f200fc5-5cd3-56d6-9bdb-4a0141f9372e"), "Attack Speed", "The attack speed.");

    /// <summary>
    /// Gets the attribute definition of the attack speed any.
    /// </summary>
    public static AttributeDefinition AttackSpeedAny { get; } = new(new Guid("b7764fe5-b7ff-561e-e9ff-c2801f6c3b18"), "Attack Speed Any", "The attack speed any.");

    /// <summary>
    /// Gets the attribute definition of the attack speed by weapon.
    /// </summary>
    public static AttributeDefinition AttackSpeedByWeapon { get; } = new(new Guid("f55e2ad0-7050-4cd6-2473-fc04acb17642"), "Attack Speed By Weapon", "The attack speed by weapon.");

    /// <summary>
    /// Gets the attribute definition of the base agility.
    /// </summary>
    public static AttributeDefinition BaseAgility { get; } = new(new Guid("b233e03c-2bb0-e9af-b993-37336fc0d9ad"), "Base Agility", "The base agility.");

    /// <summary>
    /// Gets the attribute definition of the base damage bonus.
    /// </summary>
    public static AttributeDefinition BaseDamageBonus { get; } = new(new Guid("444529b6-92d5-01d8-1324-695529d11e8d"), "Base Damage Bonus", "The base damage bonus.");

    /// <summary>
    /// Gets the attribute definition of the base damage bonus pvm.
    /// </summary>
    public static AttributeDefinition BaseDamageBonusPvm { get; } = new(new Guid("d6249262-959f-f415-0e3a-1a93a335a649"), "Base Damage Bonus Pvm", "The base damage bonus pvm.");

    /// <summary>
    /// Gets the attribute definition of the base energy.
    /// </summary>
    public static AttributeDefinition BaseEnergy { get; } = new(new Guid("a31af66b-57e6-47ec-4dcd-b9642d7af857"), "Base Energy", "The base energy.");

    /// <summary>
    /// Gets the attribute definition of the base leadership.
    /// </summary>
    public static AttributeDefinition BaseLeadership { get; } = new(new Guid("6d461aef-8815-14ac-aeaf-cfcaec8dc853"), "Base Leadership", "The base leadership.");

    /// <summary>
    /// Gets the attribute definition of the base max damage bonus.
    /// </summary>
    public static AttributeDefinition BaseMaxDamageBonus { get; } = new(new Guid("b45245a2-56d2-95b1-6b3a-7caaea93a5fb"), "Base Max Damage Bonus", "The base max damage bonus.");

    /// <summary>
    /// Gets the attribute definition of the base max damage bonus pvm.
    /// </summary>
    public static AttributeDefinition BaseMaxDamageBonusPvm { get; } = new(new Guid("532dd49b-3f33-e838-7dac-f7eabfdcf99f"), "Base Max Damage Bonus Pvm", "The base max damage bonus pvm.");

    /// <summary>
    /// Gets the attribute definition of the base strength.
    /// </summary>
    public static AttributeDefinition BaseStrength { get; } = new(new Guid("e171889b-5550-5394-1c64-5a424532637b"), "Base Strength", "The base strength.");

    /// <summary>
    /// Gets the attribute definition of the base vitality.
    /// </summary>
    public static AttributeDefinition BaseVitality { get; } = new(new Guid("d97b1283-79a4-bf8a-5d09-359d89c36060"), "Base Vitality", "The base vitality.");

    /// <summary>
    /// Gets the attribute definition of the blood howling bonus.
    /// </summary>
    public static AttributeDefinition BloodHowlingBonus { get; } = new(new Guid("6e684d2b-566c-359e-e990-05ee397ff145"), "Blood Howling Bonus", "The blood howling bonus.");

    /// <summary>
    /// Gets the attribute definition of the blood howling chance.
    /// </summary>
    public static AttributeDefinition BloodHowlingChance { get; } = new(new Guid("cd3d24b3-5bc3-c70a-438c-737c96484387"), "Blood Howling Chance", "The blood howling chance.");

    /// <summary>
    /// Gets the attribute definition of the bonus experience rate.
    /// </summary>
    public static AttributeDefinition BonusExperienceRate { get; } = new(new Guid("65dcd52d-af42-6527-d063-034736c94b8a"), "Bonus Experience Rate", "The bonus experience rate.");

    /// <summary>
    /// Gets the attribute definition of the book rise.
    /// </summary>
    public static AttributeDefinition BookRise { get; } = new(new Guid("50be72d6-ee61-cbdb-10b0-4ab79c108fa9"), "Book Rise", "The book rise.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character can fly, otherwise 0.
    /// </summary>
    public static AttributeDefinition CanFly { get; } = new(new Guid("29d671bc-e2dc-7371-5259-027eb669efbf"), "Can Fly", "1 when the character can fly, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of the crafting bonus percentage.
    /// </summary>
    public static AttributeDefinition CraftingBonusPercentage { get; } = new(new Guid("404ccc01-81a7-4a0e-add4-56fc3db0012a"), "Crafting Bonus Percentage", "The crafting bonus percentage.");

    /// <summary>
    /// Gets the attribute definition of the critical damage bonus.
    /// </summary>
    public static AttributeDefinition CriticalDamageBonus { get; } = new(new Guid("b22a46b6-dba1-2dc6-3d30-6e02db325691"), "Critical Damage Bonus", "The critical damage bonus.");

    /// <summary>
    /// Gets the attribute definition of the critical damage chance.
    /// </summary>
    public static AttributeDefinition CriticalDamageChance { get; } = new(new Guid("fa6d0078-92f8-1c13-5951-be0adb9f7e31"), "Critical Damage Chance", "The critical damage chance.");

    /// <summary>
    /// Gets the attribute definition of the critical damage chance pvm.
    /// </summary>
    public static AttributeDefinition CriticalDamageChancePvm { get; } = new(new Guid("0fc9d7be-64a5-57fc-88d2-3f616dde7c19"), "Critical Damage Chance Pvm", "The critical damage chance pvm.");

    /// <summary>
    /// Gets the attribute definition of the current ability.
    /// </summary>
    public static AttributeDefinition CurrentAbility { get; } = new(new Guid("17f0f0f5-38c0-740f-2ae6-1b2eaba9a5de"), "Current Ability", "The current ability.");

    /// <summary>
    /// Gets the attribute definition of the current health.
    /// </summary>
    public static AttributeDefinition CurrentHealth { get; } = new(new Guid("d12c424f-a65d-fde1-2fa4-c7a32397dcea"), "Current Health", "The current health.");

    /// <summary>
    /// Gets the attribute definition of the current mana.
    /// </summary>
    public static AttributeDefinition CurrentMana { get; } = new(new Guid("180de631-5735-8ef9-d107-ca38246d4c47"), "Current Mana", "The current mana.");

    /// <summary>
    /// Gets the attribute definition of the current shield.
    /// </summary>
    public static AttributeDefinition CurrentShield { get; } = new(new Guid("acd96d07-0c08-d2c8-3b9d-666592ac768a"), "Current Shield", "The current shield.");

    /// <summary>
    /// Gets the attribute definition of the damage receive decrement.
    /// </summary>
    public static AttributeDefinition DamageReceiveDecrement { get; } = new(new Guid("4919ecae-4852-d241-7c50-ecc74bc57963"), "Damage Receive Decrement", "The damage receive decrement.");

    /// <summary>
    /// Gets the attribute definition of the damage reflection.
    /// </summary>
    public static AttributeDefinition DamageReflection { get; } = new(new Guid("e9ad9be6-36e7-4bd6-4d6e-97c882493713"), "Damage Reflection", "The damage reflection.");

    /// <summary>
    /// Gets the attribute definition of the defense base.
    /// </summary>
    public static AttributeDefinition DefenseBase { get; } = new(new Guid("90a0b603-c7f3-be75-5cbc-7c09929f65af"), "Defense Base", "The defense base.");

    /// <summary>
    /// Gets the attribute definition of the defense decrement.
    /// </summary>
    public static AttributeDefinition DefenseDecrement { get; } = new(new Guid("6719fea3-b960-fb37-f389-8c16e3d1a730"), "Defense Decrement", "The defense decrement.");

    /// <summary>
    /// Gets the attribute definition of the defense final.
    /// </summary>
    public static AttributeDefinition DefenseFinal { get; } = new(new Guid("7036b925-09fc-c0bc-ce78-58250bea6549"), "Defense Final", "The defense final.");

    /// <summary>
    /// Gets the attribute definition of the defense ignore chance.
    /// </summary>
    public static AttributeDefinition DefenseIgnoreChance { get; } = new(new Guid("846aa68a-864f-1d1b-eb39-1a4c765e64a1"), "Defense Ignore Chance", "The defense ignore chance.");

    /// <summary>
    /// Gets the attribute definition of the defense pvm.
    /// </summary>
    public static AttributeDefinition DefensePvm { get; } = new(new Guid("92b2d61e-39a5-e36c-d439-e2c0caf59288"), "Defense Pvm", "The defense pvm.");

    /// <summary>
    /// Gets the attribute definition of the defense pvp.
    /// </summary>
    public static AttributeDefinition DefensePvp { get; } = new(new Guid("2da9a361-f385-731f-c792-92fc7a033f1d"), "Defense Pvp", "The defense pvp.");

    /// <summary>
    /// Gets the attribute definition of the defense rate pvm.
    /// </summary>
    public static AttributeDefinition DefenseRatePvm { get; } = new(new Guid("24c7f3c0-7138-9b6e-59e9-900534fba026"), "Defense Rate Pvm", "The defense rate pvm.");

    /// <summary>
    /// Gets the attribute definition of the defense rate pvp.
    /// </summary>
    public static AttributeDefinition DefenseRatePvp { get; } = new(new Guid("ab902186-f75d-84d3-c18f-4be3d867719d"), "Defense Rate Pvp", "The defense rate pvp.");

    /// <summary>
    /// Gets the attribute definition of the defense shield.
    /// </summary>
    public static AttributeDefinition DefenseShield { get; } = new(new Guid("28d8f9ec-a190-26f2-c189-61e9842eab10"), "Defense Shield", "The defense shield.");

    /// <summary>
    /// Gets the attribute definition of the double wield weapon count.
    /// </summary>
    public static AttributeDefinition DoubleWieldWeaponCount { get; } = new(new Guid("e6785d76-01d2-4552-471f-c8d1b9da8495"), "Double Wield Weapon Count", "The double wield weapon count.");

    /// <summary>
    /// Gets the attribute definition of the equipped weapon count.
    /// </summary>
    public static AttributeDefinition EquippedWeaponCount { get; } = new(new Guid("81dd7ddb-cbfc-d100-6ccb-92996435d2ec"), "Equipped Weapon Count", "The equipped weapon count.");

    /// <summary>
    /// Gets the attribute definition of the excellent damage bonus.
    /// </summary>
    public static AttributeDefinition ExcellentDamageBonus { get; } = new(new Guid("e1f3e9fb-7447-1c17-0aaf-1e3593eac624"), "Excellent Damage Bonus", "The excellent damage bonus.");

    /// <summary>
    /// Gets the attribute definition of the excellent damage bonus pvm.
    /// </summary>
    public static AttributeDefinition ExcellentDamageBonusPvm { get; } = new(new Guid("a56a43c3-1ae6-2eec-6521-71acb84a2605"), "Excellent Damage Bonus Pvm", "The excellent damage bonus pvm.");

    /// <summary>
    /// Gets the attribute definition of the excellent damage chance.
    /// </summary>
    public static AttributeDefinition ExcellentDamageChance { get; } = new(new Guid("32626c32-0544-ec91-5bce-01a3caf61542"), "Excellent Damage Chance", "The excellent damage chance.");

    /// <summary>
    /// Gets the attribute definition of the extra projectiles.
    /// </summary>
    public static AttributeDefinition ExtraProjectiles { get; } = new(new Guid("34417274-79c8-113c-89a8-371c978a27e2"), "Extra Projectiles", "The extra projectiles.");

    /// <summary>
    /// Gets the attribute definition of the fire resistance.
    /// </summary>
    public static AttributeDefinition FireResistance { get; } = new(new Guid("6d761de0-7f2e-82a8-105f-d35b71f8541e"), "Fire Resistance", "The fire resistance.");

    /// <summary>
    /// Gets the attribute definition of the greater damage bonus.
    /// </summary>
    public static AttributeDefinition GreaterDamageBonus { get; } = new(new Guid("32ddfcc0-7327-ccbe-59d6-647e7bf00bc5"), "Greater Damage Bonus", "The greater damage bonus.");

    /// <summary>
    /// Gets the attribute definition of the health recovery absolute.
    /// </summary>
    public static AttributeDefinition HealthRecoveryAbsolute { get; } = new(new Guid("38b5b15e-0f7b-a05e-70c4-bd8206406c2d"), "Health Recovery Absolute", "The health recovery absolute.");

    /// <summary>
    /// Gets the attribute definition of the ice resistance.
    /// </summary>
    public static AttributeDefinition IceResistance { get; } = new(new Guid("96cb17ff-8f7b-7dbc-26af-f37755e4972f"), "Ice Resistance", "The ice resistance.");

    /// <summary>
    /// Gets the attribute definition of the increase block bonus.
    /// </summary>
    public static AttributeDefinition IncreaseBlockBonus { get; } = new(new Guid("38ba6c6c-b787-989d-b592-edd08f7a38e9"), "Increase Block Bonus", "The increase block bonus.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is bleeding, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsBleeding { get; } = new(new Guid("fc4af5b9-652b-47f3-531f-7b7020e169a8"), "Is Bleeding", "1 when the character is bleeding, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is bow equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsBowEquipped { get; } = new(new Guid("63f2dc5e-c920-18ab-9ef5-d1717edb7fef"), "Is Bow Equipped", "1 when the character is bow equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is cross bow equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsCrossBowEquipped { get; } = new(new Guid("30ce9fb0-1077-1705-b17c-66a696defd5b"), "Is Cross Bow Equipped", "1 when the character is cross bow equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is frozen, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsFrozen { get; } = new(new Guid("0f178600-2c75-bf04-8e95-0ae5e75756ab"), "Is Frozen", "1 when the character is frozen, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is glove weapon equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsGloveWeaponEquipped { get; } = new(new Guid("95682908-9e7c-82a2-3dc9-8bf0a1749db9"), "Is Glove Weapon Equipped", "1 when the character is glove weapon equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is horse equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsHorseEquipped { get; } = new(new Guid("6ec231da-5889-a3b6-4048-4249fffe3fec"), "Is Horse Equipped", "1 when the character is horse equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is iced, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsIced { get; } = new(new Guid("4475efb0-0be8-239a-cd7f-e4a98278bee2"), "Is Iced", "1 when the character is iced, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is in safezone, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsInSafezone { get; } = new(new Guid("8645af4e-9403-21f1-df7d-fe24ffad44c2"), "Is In Safezone", "1 when the character is in safezone, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is mace equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsMaceEquipped { get; } = new(new Guid("2849c9d1-4da7-b7b0-becd-0c98fb0efd7e"), "Is Mace Equipped", "1 when the character is mace equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is mu helper active, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsMuHelperActive { get; } = new(new Guid("b0a0127c-c3f2-b282-bc65-ac3ff4ab9e71"), "Is Mu Helper Active", "1 when the character is mu helper active, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is one handed staff equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsOneHandedStaffEquipped { get; } = new(new Guid("be9c9aff-fe98-acaf-cca4-33df21b6925d"), "Is One Handed Staff Equipped", "1 when the character is one handed staff equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is one handed sword equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsOneHandedSwordEquipped { get; } = new(new Guid("559cea94-31ae-7c5c-697d-e101cb1d1a29"), "Is One Handed Sword Equipped", "1 when the character is one handed sword equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is resting, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsResting { get; } = new(new Guid("1f168a30-3531-ab6d-a750-1eb9392e3b53"), "Is Resting", "1 when the character is resting, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is scepter equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsScepterEquipped { get; } = new(new Guid("b8cf5cdd-43f2-093c-ba5e-066d56044f10"), "Is Scepter Equipped", "1 when the character is scepter equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is shield equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsShieldEquipped { get; } = new(new Guid("f0e856d8-88a5-2475-6dc3-d7f15533eb93"), "Is Shield Equipped", "1 when the character is shield equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is spear equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsSpearEquipped { get; } = new(new Guid("557d302b-b795-f869-125a-2d266b418027"), "Is Spear Equipped", "1 when the character is spear equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is stunned, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsStunned { get; } = new(new Guid("20ef6f5e-9fc1-b0f7-db43-d2d525febf8f"), "Is Stunned", "1 when the character is stunned, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is two handed staff equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsTwoHandedStaffEquipped { get; } = new(new Guid("b2723468-becb-a33f-768a-1e14c6a31288"), "Is Two Handed Staff Equipped", "1 when the character is two handed staff equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is two handed sword equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsTwoHandedSwordEquipped { get; } = new(new Guid("6ef0e36b-b6ad-5a04-dac8-b5d6fd2d8a18"), "Is Two Handed Sword Equipped", "1 when the character is two handed sword equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is two handed weapon equipped, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsTwoHandedWeaponEquipped { get; } = new(new Guid("5a32578b-678e-0c98-a034-1f5142af0621"), "Is Two Handed Weapon Equipped", "1 when the character is two handed weapon equipped, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of 1 when the character is vip, otherwise 0.
    /// </summary>
    public static AttributeDefinition IsVip { get; } = new(new Guid("91562f52-b403-05b0-3286-3c0bc0bd01b0"), "Is Vip", "1 when the character is vip, otherwise 0.");

    /// <summary>
    /// Gets the attribute definition of the jewelry and wings duration increase.
    /// </summary>
    public static AttributeDefinition JewelryAndWingsDurationIncrease { get; } = new(new Guid("cd316f69-89d8-3bee-93cb-f02f3ec7e206"), "Jewelry And Wings Duration Increase", "The jewelry and wings duration increase.");

    /// <summary>
    /// Gets the attribute definition of the level.
    /// </summary>
    public static AttributeDefinition Level { get; } = new(new Guid("53bf34f5-09e5-d392-a0fd-8ed89a86ef74"), "Level", "The level.");

    /// <summary>
    /// Gets the attribute definition of the lightning resistance.
    /// </summary>
    public static AttributeDefinition LightningResistance { get; } = new(new Guid("ef3a33c1-1776-28d7-578b-52902075ab46"), "Lightning Resistance", "The lightning resistance.");

    /// <summary>
    /// Gets the attribute definition of the magic speed.
    /// </summary>
    public static AttributeDefinition MagicSpeed { get; } = new(new Guid("4a49a5af-b5f4-58b1-8b24-bf1122969fed"), "Magic Speed", "The magic speed.");

    /// <summary>
    /// Gets the attribute definition of the master level.
    /// </summary>
    public static AttributeDefinition MasterLevel { get; } = new(new Guid("a580ab3f-d2f0-9e19-82fc-2678ad6cf869"), "Master Level", "The master level.");

    /// <summary>
    /// Gets the attribute definition of the master skill value.
    /// </summary>
    public static AttributeDefinition MasterSkillValue { get; } = new(new Guid("aa96b3e2-26dd-a222-95b7-25eca3849027"), "Master Skill Value", "The master skill value.");

    /// <summary>
    /// Gets the attribute definition of the mastery move target chance.
    /// </summary>
    public static AttributeDefinition MasteryMoveTargetChance { get; } = new(new Guid("84cc5aae-50fa-61b4-78c3-d8b7fc5bf5d2"), "Mastery Move Target Chance", "The mastery move target chance.");

    /// <summary>
    /// Gets the attribute definition of the mastery stun chance.
    /// </summary>
    public static AttributeDefinition MasteryStunChance { get; } = new(new Guid("1fdc491c-e65e-a45e-6600-9898bfa86713"), "Mastery Stun Chance", "The mastery stun chance.");

    /// <summary>
    /// Gets the attribute definition of the maximum ability.
    /// </summary>
    public static AttributeDefinition MaximumAbility { get; } = new(new Guid("0beac426-48fe-f527-ccba-b91e310b0f93"), "Maximum Ability", "The maximum ability.");

    /// <summary>
    /// Gets the attribute definition of the maximum curse base dmg.
    /// </summary>
    public static AttributeDefinition MaximumCurseBaseDmg { get; } = new(new Guid("91fe78cc-0425-cc1f-ccf5-4562b1bc05e9"), "Maximum Curse Base Dmg", "The maximum curse base dmg.");

    /// <summary>
    /// Gets the attribute definition of the maximum health.
    /// </summary>
    public static AttributeDefinition MaximumHealth { get; } = new(new Guid("92a5d27d-9530-be2f-233d-3679b95af0d8"), "Maximum Health", "The maximum health.");

    /// <summary>
    /// Gets the attribute definition of the maximum mana.
    /// </summary>
    public static AttributeDefinition MaximumMana { get; } = new(new Guid("89f04901-45e4-2a39-cd17-576ca4de87e4"), "Maximum Mana", "The maximum mana.");

    /// <summary>
    /// Gets the attribute definition of the maximum phys base dmg.
    /// </summary>
    public static AttributeDefinition MaximumPhysBaseDmg { get; } = new(new Guid("e61e1f08-4842-0113-b575-286151afc3b4"), "Maximum Phys Base Dmg", "The maximum phys base dmg.");

    /// <summary>
    /// Gets the attribute definition of the maximum phys base dmg by weapon.
    /// </summary>
    public static AttributeDefinition MaximumPhysBaseDmgByWeapon { get; } = new(new Guid("c4fececf-17e3-feb8-a3ac-080eacae4f11"), "Maximum Phys Base Dmg By Weapon", "The maximum phys base dmg by weapon.");

    /// <summary>
    /// Gets the attribute definition of the maximum shield.
    /// </summary>
    public static AttributeDefinition MaximumShield { get; } = new(new Guid("8e9738ca-de01-9002-ff9e-ac46b5942164"), "Maximum Shield", "The maximum shield.");

    /// <summary>
    /// Gets the attribute definition of the maximum shield temp.
    /// </summary>
    public static AttributeDefinition MaximumShieldTemp { get; } = new(new Guid("d5fec102-95bb-4e13-57fc-fbf410f47994"), "Maximum Shield Temp", "The maximum shield temp.");

    /// <summary>
    /// Gets the attribute definition of the maximum wiz base dmg.
    /// </summary>
    public static AttributeDefinition MaximumWizBaseDmg { get; } = new(new Guid("24155552-7f49-11a5-7cce-40299bc89324"), "Maximum Wiz Base Dmg", "The maximum wiz base dmg.");

    /// <summary>
    /// Gets the attribute definition of the minimum curse base dmg.
    /// </summary>
    public static AttributeDefinition MinimumCurseBaseDmg { get; } = new(new Guid("07f6aa2e-e533-efc5-f1f6-050949bfb6df"), "Minimum Curse Base Dmg", "The minimum curse base dmg.");

    /// <summary>
    /// Gets the attribute definition of the minimum phys base dmg.
    /// </summary>
    public static AttributeDefinition MinimumPhysBaseDmg { get; } = new(new Guid("60be189b-aa6f-5a7e-b363-bcc15124a799"), "Minimum Phys Base Dmg", "The minimum phys base dmg.");

    /// <summary>
    /// Gets the attribute definition of the minimum phys base dmg by weapon.
    /// </summary>
    public static AttributeDefinition MinimumPhysBaseDmgByWeapon { get; } = new(new Guid("6b4b6ac8-a17a-484a-4a1e-5d17552fb0d9"), "Minimum Phys Base Dmg By Weapon", "The minimum phys base dmg by weapon.");

    /// <summary>
    /// Gets the attribute definition of the minimum wiz base dmg.
    /// </summary>
    public static AttributeDefinition MinimumWizBaseDmg { get; } = new(new Guid("0b2d4656-c79c-afb7-2ea0-323b6b2354d6"), "Minimum Wiz Base Dmg", "The minimum wiz base dmg.");

    /// <summary>
    /// Gets the attribute definition of the money amount rate.
    /// </summary>
    public static AttributeDefinition MoneyAmountRate { get; } = new(new Guid("b379f9db-1d31-fccf-be58-0304c070ef13"), "Money Amount Rate", "The money amount rate.");

    /// <summary>
    /// Gets the attribute definition of the movement speed.
    /// </summary>
    public static AttributeDefinition MovementSpeed { get; } = new(new Guid("1eed6ea8-f922-7122-4f85-87da264666d1"), "Movement Speed", "The movement speed.");

    /// <summary>
    /// Gets the attribute definition of the movement speed underwater.
    /// </summary>
    public static AttributeDefinition MovementSpeedUnderwater { get; } = new(new Guid("b0beaa11-da2a-8b6f-0a08-45de95da4dc0"), "Movement Speed Underwater", "The movement speed underwater.");

    /// <summary>
    /// Gets the attribute definition of the over shield burst damage ratio.
    /// </summary>
    public static AttributeDefinition OverShieldBurstDamageRatio { get; } = new(new Guid("3e71ae6f-31e3-ee7a-142f-dc4745d1ca6d"), "Over Shield Burst Damage Ratio", "The over shield burst damage ratio.");

    /// <summary>
    /// Gets the attribute definition of the physical base dmg.
    /// </summary>
    public static AttributeDefinition PhysicalBaseDmg { get; } = new(new Guid("00a3bae0-28f3-464b-5c1a-e652a486b3eb"), "Physical Base Dmg", "The physical base dmg.");

    /// <summary>
    /// Gets the attribute definition of the poison resistance.
    /// </summary>
    public static AttributeDefinition PoisonResistance { get; } = new(new Guid("54c9add8-fa0e-b4dc-c834-deb19272caab"), "Poison Resistance", "The poison resistance.");

    /// <summary>
    /// Gets the attribute definition of the resets.
    /// </summary>
    public static AttributeDefinition Resets { get; } = new(new Guid("d6333335-4956-f89f-ef84-6a922cc30d37"), "Resets", "The resets.");

    /// <summary>
    /// Gets the attribute definition of the scepter rise.
    /// </summary>
    public static AttributeDefinition ScepterRise { get; } = new(new Guid("5d55eabc-779d-003d-7f1b-02161a94c5ad"), "Scepter Rise", "The scepter rise.");

    /// <summary>
    /// Gets the attribute definition of the shield item defense increase.
    /// </summary>
    public static AttributeDefinition ShieldItemDefenseIncrease { get; } = new(new Guid("10b25fc1-ee7f-020b-16d2-439f25827f9d"), "Shield Item Defense Increase", "The shield item defense increase.");

    /// <summary>
    /// Gets the attribute definition of the shield rate increase.
    /// </summary>
    public static AttributeDefinition ShieldRateIncrease { get; } = new(new Guid("01228871-63cd-87b4-a5bf-811802158cc9"), "Shield Rate Increase", "The shield rate increase.");

    /// <summary>
    /// Gets the attribute definition of the shield ratio.
    /// </summary>
    public static AttributeDefinition ShieldRatio { get; } = new(new Guid("ab88250c-f2fa-0ed4-a6b3-78f1a6f9bca0"), "Shield Ratio", "The shield ratio.");

    /// <summary>
    /// Gets the attribute definition of the skill damage bonus.
    /// </summary>
    public static AttributeDefinition SkillDamageBonus { get; } = new(new Guid("da03dd34-dd7b-741a-54b5-2b07d44e0b8c"), "Skill Damage Bonus", "The skill damage bonus.");

    /// <summary>
    /// Gets the attribute definition of the skill damage bonus pvm.
    /// </summary>
    public static AttributeDefinition SkillDamageBonusPvm { get; } = new(new Guid("2fa9d571-606c-9fa8-803d-b4567dbeb75e"), "Skill Damage Bonus Pvm", "The skill damage bonus pvm.");

    /// <summary>
    /// Gets the attribute definition of the skill extra projectiles.
    /// </summary>
    public static AttributeDefinition SkillExtraProjectiles { get; } = new(new Guid("9bb285d6-26c1-e407-e8ac-dca979022f3d"), "Skill Extra Projectiles", "The skill extra projectiles.");

    /// <summary>
    /// Gets the attribute definition of the soul barrier mana toll per hit.
    /// </summary>
    public static AttributeDefinition SoulBarrierManaTollPerHit { get; } = new(new Guid("c53ee03f-3bf1-abc3-6081-ef9244658cdf"), "Soul Barrier Mana Toll Per Hit", "The soul barrier mana toll per hit.");

    /// <summary>
    /// Gets the attribute definition of the soul barrier receive decrement.
    /// </summary>
    public static AttributeDefinition SoulBarrierReceiveDecrement { get; } = new(new Guid("47e09dc3-eaa0-30b6-a62b-30bb7698aceb"), "Soul Barrier Receive Decrement", "The soul barrier receive decrement.");

    /// <summary>
    /// Gets the attribute definition of the staff rise.
    /// </summary>
    public static AttributeDefinition StaffRise { get; } = new(new Guid("062b7440-c0d5-6b21-1f1d-4ebd9e2289c2"), "Staff Rise", "The staff rise.");

    /// <summary>
    /// Gets the attribute definition of the total agility.
    /// </summary>
    public static AttributeDefinition TotalAgility { get; } = new(new Guid("419ccf8b-e2ee-ab48-9aae-487890bfdca1"), "Total Agility", "The total agility.");

    /// <summary>
    /// Gets the attribute definition of the total agility requirement value.
    /// </summary>
    public static AttributeDefinition TotalAgilityRequirementValue { get; } = new(new Guid("4314717e-fa2f-da4c-afe7-4c0cc3b72d18"), "Total Agility Requirement Value", "The total agility requirement value.");

    /// <summary>
    /// Gets the attribute definition of the total energy.
    /// </summary>
    public static AttributeDefinition TotalEnergy { get; } = new(new Guid("611303f9-b024-073d-cc30-0b24477d8266"), "Total Energy", "The total energy.");

    /// <summary>
    /// Gets the attribute definition of the total energy requirement value.
    /// </summary>
    public static AttributeDefinition TotalEnergyRequirementValue { get; } = new(new Guid("fd34f4d3-6d5a-80e2-1645-aeb4959909d9"), "Total Energy Requirement Value", "The total energy requirement value.");

    /// <summary>
    /// Gets the attribute definition of the total leadership.
    /// </summary>
    public static AttributeDefinition TotalLeadership { get; } = new(new Guid("e9437949-9016-b7a7-fca6-62ee53ebea1d"), "Total Leadership", "The total leadership.");

    /// <summary>
    /// Gets the attribute definition of the total leadership requirement value.
    /// </summary>
    public static AttributeDefinition TotalLeadershipRequirementValue { get; } = new(new Guid("929050bb-278a-9ecd-b5ee-12a584f77d83"), "Total Leadership Requirement Value", "The total leadership requirement value.");

    /// <summary>
    /// Gets the attribute definition of the total level.
    /// </summary>
    public static AttributeDefinition TotalLevel { get; } = new(new Guid("c97c2439-5490-bca6-030b-051f0f94dec7"), "Total Level", "The total level.");

    /// <summary>
    /// Gets the attribute definition of the total strength.
    /// </summary>
    public static AttributeDefinition TotalStrength { get; } = new(new Guid("393e21c4-9fc0-1b7b-e675-f50c4a215ac4"), "Total Strength", "The total strength.");

    /// <summary>
    /// Gets the attribute definition of the total strength requirement value.
    /// </summary>
    public static AttributeDefinition TotalStrengthRequirementValue { get; } = new(new Guid("b7b79f15-8562-0227-e118-58226b87100b"), "Total Strength Requirement Value", "The total strength requirement value.");

    /// <summary>
    /// Gets the attribute definition of the total vitality.
    /// </summary>
    public static AttributeDefinition TotalVitality { get; } = new(new Guid("9dd10bdd-b3b1-0d43-4723-9688d7bf5812"), "Total Vitality", "The total vitality.");

    /// <summary>
    /// Gets the attribute definition of the total vitality requirement value.
    /// </summary>
    public static AttributeDefinition TotalVitalityRequirementValue { get; } = new(new Guid("aecfd398-31fa-e0e4-2cdc-695a0df3a7f0"), "Total Vitality Requirement Value", "The total vitality requirement value.");

    /// <summary>
    /// Gets the attribute definition of the walk speed.
    /// </summary>
    public static AttributeDefinition WalkSpeed { get; } = new(new Guid("54acd8f2-355c-cec0-df69-c73b54ab2cf9"), "Walk Speed", "The walk speed.");

    /// <summary>
    /// Gets the attribute definition of the water resistance.
    /// </summary>
    public static AttributeDefinition WaterResistance { get; } = new(new Guid("d4c3af03-3104-0445-8b05-18d831f79036"), "Water Resistance", "The water resistance.");

    /// <summary>
    /// Gets the attribute definition of the wizardry base dmg.
    /// </summary>
    public static AttributeDefinition WizardryBaseDmg { get; } = new(new Guid("a9314490-f088-7cbc-b002-edd7df128843"), "Wizardry Base Dmg", "The wizardry base dmg.");
}
