/*
 * Seeds the game configuration with 28 custom skills, four for each of seven character classes,
 * plus the magic effects that some of them apply. Initialize returns early when a skill numbered
 * FirstSkillNumber already exists; otherwise it runs one creation method per class. Each class
 * method calls the inherited CreateSkill and may then attach area settings, a requirement or an
 * effect. Effects are built by CreateSkillEffect, which registers them in the configuration's
 * MagicEffects, and are linked through GetSkill, which looks the skill up by number. Because that
 * lookup uses First, a skill must exist before anything is attached to it.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.CharacterClasses;
using System;
using System.Linq;
using DataAttributes = RENVOLOR.DataModel.Attributes;

namespace RENVOLOR.Persistence.Initialization.Skills
{
    /// <summary>
    /// Relies on the base class for CreateSkill, AddAreaSkillSettings and CreateRequirement, and on
    /// its Context and GameConfiguration for creating and storing every object made here.
    /// </summary>
    class RenvolorSkillsInitializer : SkillsInitializerBase
    {
        /// <summary>
        /// Initialize treats an existing skill with this number as proof that the whole custom set
        /// was already created, so only this one number is checked.
        /// </summary>
        internal const short FirstSkillNumber = 700;
        /// <summary>
        /// From 700 to 727 inclusive is 727 - 700 + 1 = 28 numbers, the same as the 28 CreateSkill
        /// calls made by the seven class methods.
        /// </summary>
        internal const short LastSkillNumber = 727;

        /// <summary>
        /// These four values go into the same CreateSkill argument in every class method, and each
        /// class uses A, B, C and D in that order for its four skills.
        /// </summary>
        internal const int LevelOfSkillA = 80;
        internal const int LevelOfSkillB = 150;
        internal const int LevelOfSkillC = 220;
        internal const int LevelOfSkillD = 250;
        
        /// <summary>
        /// Only forwards to the base constructor; the context creates new persistent objects and
        /// the configuration receives them.
        /// </summary>
        public RenvolorSkillsInitializer(IContext context, GameConfiguration gameConfiguration) : base(context, gameConfiguration) { }

        /// <summary>
        /// Creates custom skills (numbers 700 and beyond) and the effects they require.
        /// </summary>
        public override void Initialize()
        {
            // Makes a second run a no-op; without this guard every skill and effect below would be
            // added again to the configuration's collections.
            if (this.GameConfiguration.Skills.Any(s => s.Number == FirstSkillNumber))
                return;

            // Each class method only looks up skills it created itself, so the order of these
            // calls does not matter for the lookups, but all seven must run to fill the custom
            // set.
            this.CreateDarkKnightSkills();
            this.CreateDarkWizardSkills();
            this.CreateFairyElfSkills();
            this.CreateMagicGladiatorSkills();
            this.CreateDarkLordSkills();
            this.CreateSummonerSkills();
            this.CreateRageFighterSkills();
        }

        /// <summary>
        /// Gets a skill damage, defined by default in constants.
        /// </summary>
        /// <param name="number">The skill number.</param>
        private static int Damage(SkillNumber number)
        {
            // Every skill passed here needs an entry in RenvolorSkillValues.Damage. Buff and
            // summon skills pass 0 instead of calling this.
            return RenvolorSkillValues.Damage[number];
        }

        /// <summary>
        /// Creates the skills of the Dark Knight class.
        /// </summary>
        private void CreateDarkKnightSkills()
        {
            // Attack skills take their damage from Damage(), while buff and summon skills below
            // pass 0 and DamageType.None in the same place.
            this.CreateSkill(SkillNumber.EarthSplitter, Properties.SkillNames.EarthSplitter.FromResource(), CharacterClasses.CharacterClasses.AllKnights,
                DamageType.Physical, Damage(SkillNumber.EarthSplitter), 3, 10, 30, LevelOfSkillA, 0, 0, ElementalType.Ice,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);

            this.CreateSkill(SkillNumber.BloodSlash, Properties.SkillNames.BloodSlash.FromResource(), CharacterClasses.CharacterClasses.AllKnights,
                DamageType.Physical, Damage(SkillNumber.BloodSlash), 2, 12, 25, LevelOfSkillB, 0, 0, ElementalType.Undefined,
                SkillType.AreaSkillExplicit, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 3);

            // IronGuard targets only its caster, as SkillTarget.Self with the Player restriction
            // shows.
            this.CreateSkill(SkillNumber.IronGuard, Properties.SkillNames.IronGuard.FromResource(), CharacterClasses.CharacterClasses.AllKnights,
                DamageType.None, 0, 0, 20, 60, LevelOfSkillC, 0, 0, ElementalType.Undefined,
                SkillType.Buff, SkillTarget.Self, 0, SkillTargetRestriction.Player, false, false, 0, 1);

            // SetEffect needs the skill created just above, because GetSkill throws when no skill
            // with that number exists yet.
            this.SetEffect(SkillNumber.IronGuard, this.CreateSkillEffect(MagicEffectNumber.IronGuard, Properties.MagicEffectNames.IronGuardEffect.FromResource(), 15,
                (Stats.DamageReceiveDecrement, 0.76f, AggregateType.Multiplicate)));

            this.CreateSkill(SkillNumber.KnightCharge, Properties.SkillNames.KnightCharge.FromResource(), CharacterClasses.CharacterClasses.AllKnights,
                DamageType.Physical, Damage(SkillNumber.KnightCharge), 5, 15, 40, LevelOfSkillD, 0, 0, ElementalType.Undefined,
                SkillType.Melee, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, true, false, 0, 1);
            // KnightCharge gets its own stun definition lasting 1 second; EarthStomp later builds
            // a separate one lasting 2 seconds.
            this.SetEffect(SkillNumber.KnightCharge, this.CreateStunEffect(1));
        }

        /// <summary>
        /// Creates the skills of the Dark Wizard class.
        /// </summary>
        private void CreateDarkWizardSkills()
        {
            this.CreateSkill(SkillNumber.IceDragon, Properties.SkillNames.IceDragon.FromResource(), CharacterClasses.CharacterClasses.AllWizards,
                DamageType.Wizardry, Damage(SkillNumber.IceDragon), 7, 8, 70, LevelOfSkillA, 0, 0, ElementalType.Ice,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
            // The area settings for a skill are added right after the CreateSkill call with the
            // same number.
            this.AddAreaSkillSettings(SkillNumber.IceDragon, true, 1.5f, 1.5f, 7f, false, default, default, 1, 1, 0, 0, 1f, false, 0f, 1, 0);

            this.CreateSkill(SkillNumber.MeteorRain, Properties.SkillNames.MeteorRain.FromResource(), CharacterClasses.CharacterClasses.AllWizards,
                DamageType.Wizardry, Damage(SkillNumber.MeteorRain), 6, 12, 110, LevelOfSkillB, 0, 0, ElementalType.Fire,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
            this.AddAreaSkillSettings(SkillNumber.MeteorRain, false, 0f, 0f, 0f, true, TimeSpan.Zero, TimeSpan.FromMilliseconds(600), 1, 5, 0, 0, 1f, true, 3f, 1, 0);

            this.CreateSkill(SkillNumber.ThunderCage, Properties.SkillNames.ThunderCage.FromResource(), CharacterClasses.CharacterClasses.AllWizards,
                DamageType.Wizardry, Damage(SkillNumber.ThunderCage), 6, 10, LevelOfSkillA, LevelOfSkillC, 0, 0, ElementalType.Poison,
                SkillType.Melee, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);

            // ManaShield is a self buff whose effect is built in two steps below, because one of
            // its values depends on another attribute.
            this.CreateSkill(SkillNumber.ManaShield, Properties.SkillNames.ManaShield.FromResource(), CharacterClasses.CharacterClasses.AllWizards,
                DamageType.None, 0, 0, 30, 100, LevelOfSkillD, 0, 0, ElementalType.Undefined,
                SkillType.Buff, SkillTarget.Self, 0, SkillTargetRestriction.Player, false, false, 0, 1);

            // The order of the two tuples matters: the next line picks the last power-up, so
            // SoulBarrierManaTollPerHit must stay second.
            var manaShieldEffect = this.CreateSkillEffect(MagicEffectNumber.ManaShield, Properties.MagicEffectNames.ManaShieldEffect.FromResource(), 60,
                (Stats.SoulBarrierReceiveDecrement, 0.36f, AggregateType.AddInitial), (Stats.SoulBarrierManaTollPerHit, 0f, AggregateType.AddInitial));
            // The mana toll has a constant of 0 and gets its value only from this relationship,
            // for example 5000 MaximumMana times 0.02 gives 100.
            this.AddRelatedValue(manaShieldEffect.PowerUpDefinitions.Last(), Stats.MaximumMana, 0.02f);
            this.SetEffect(SkillNumber.ManaShield, manaShieldEffect);
        }

        /// <summary>
        /// Creates the skills of the Fairy Elf class.
        /// </summary>
        private void CreateFairyElfSkills()
        {
            this.CreateSkill(SkillNumber.PhoenixArrow, Properties.SkillNames.PhoenixArrow.FromResource(), CharacterClasses.CharacterClasses.AllElfs,
                DamageType.Physical, Damage(SkillNumber.PhoenixArrow), 7, 8, 30, LevelOfSkillA, 0, 0, ElementalType.Fire,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
            this.AddAreaSkillSettings(SkillNumber.PhoenixArrow, true, 1f, 1f, 7f, false, default, default, 1, 1, 0, 0, 1f, false, 0f, 1, 0);

            this.CreateSkill(SkillNumber.FrostArrowRain, Properties.SkillNames.FrostArrowRain.FromResource(), CharacterClasses.CharacterClasses.AllElfs,
                DamageType.Physical, Damage(SkillNumber.FrostArrowRain), 6, 12, 60, LevelOfSkillB, 0, 0, ElementalType.Ice,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
            this.AddAreaSkillSettings(SkillNumber.FrostArrowRain, false, 0f, 0f, 0f, false, default, default, 1, 1, 0, 0, 1f, true, 4f, 1, 0);

            // ForestBlessing targets other party members, unlike the self buffs of the other
            // classes.
            this.CreateSkill(SkillNumber.ForestBlessing, Properties.SkillNames.ForestBlessing.FromResource(), CharacterClasses.CharacterClasses.AllElfs,
                DamageType.None, 0, 0, 20, LevelOfSkillA, LevelOfSkillC, 0, 0, ElementalType.Undefined,
                SkillType.Buff, SkillTarget.OtherParty, 0, SkillTargetRestriction.PartyMemberPlayer, false, false, 0, 1);
            // The 36 is the constant part of HealthRecoveryAbsolute; the next lines attach an
            // energy-based part to the same power-up.
            var blessingEffect = this.CreateSkillEffect(MagicEffectNumber.ForestBlessing, Properties.MagicEffectNames.ForestBlessingEffect.FromResource(), 10,
                (Stats.HealthRecoveryAbsolute, 36f, AggregateType.AddInitial));
            // HP recovery per tick (+6% energy).
            this.AddRelatedValue(blessingEffect.PowerUpDefinitions.Last(), Stats.TotalEnergy, 0.06f);
            this.SetEffect(SkillNumber.ForestBlessing, blessingEffect);

            // A summon skill, so it passes 0 damage and gets no effect or area settings.
            this.CreateSkill(SkillNumber.SpiritWolf, Properties.SkillNames.SpiritWolf.FromResource(), CharacterClasses.CharacterClasses.AllElfs,
                DamageType.None, 0, 0, 30, LevelOfSkillB, LevelOfSkillD, 0, 0, ElementalType.Undefined,
                SkillType.SummonMonster, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
        }

        /// <summary>
        /// Creates the skills of the Magic Gladiator class.
        /// </summary>
        private void CreateMagicGladiatorSkills()
        {
            this.CreateSkill(SkillNumber.ChainLightningBlade, Properties.SkillNames.ChainLightningBlade.FromResource(), CharacterClasses.CharacterClasses.AllMGs,
                DamageType.Physical, Damage(SkillNumber.ChainLightningBlade), 4, 10, 35, LevelOfSkillA, 0, 0, ElementalType.Lightning,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
            // ChainLightningBlade is the only skill given 3 for both of these two arguments;
            // ShadowRavens passes 5 in the same places and all other area settings pass 0.
            this.AddAreaSkillSettings(SkillNumber.ChainLightningBlade, false, 0f, 0f, 0f, false, default, default, 1, 1, 3, 3, 1f, true, 6f, 1, 0);

            this.CreateSkill(SkillNumber.FlameWhirl, Properties.SkillNames.FlameWhirl.FromResource(), CharacterClasses.CharacterClasses.AllMGs,
                DamageType.Physical, Damage(SkillNumber.FlameWhirl), 3, 15, 50, LevelOfSkillB, 0, 0, ElementalType.Fire,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);

            // TwinPower is a self buff; its effect multiplies AttackDamageIncrease by 1.12 for 30
            // seconds.
            this.CreateSkill(SkillNumber.TwinPower, Properties.SkillNames.TwinPower.FromResource(), CharacterClasses.CharacterClasses.AllMGs,
                DamageType.None, 0, 0, 20, 60, LevelOfSkillC, 0, 0, ElementalType.Undefined,
                SkillType.Buff, SkillTarget.Self, 0, SkillTargetRestriction.Player, false, false, 0, 1);
            this.SetEffect(SkillNumber.TwinPower, this.CreateSkillEffect(MagicEffectNumber.TwinPower, Properties.MagicEffectNames.TwinPowerEffect.FromResource(), 30,
                (Stats.AttackDamageIncrease, 1.12f, AggregateType.Multiplicate)));

            // HeavenSword belongs to a class that otherwise deals Physical damage here, yet it
            // uses DamageType.Wizardry.
            this.CreateSkill(SkillNumber.HeavenSword, Properties.SkillNames.HeavenSword.FromResource(), CharacterClasses.CharacterClasses.AllMGs,
                DamageType.Wizardry, Damage(SkillNumber.HeavenSword), 6, 20, 120, LevelOfSkillD, 0, 0, ElementalType.Undefined,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
            this.AddAreaSkillSettings(SkillNumber.HeavenSword, false, 0f, 0f, 0f, false, default, default, 1, 1, 0, 0, 1f, true, 4f, 1, 0);
        }

        /// <summary>
        /// Creates the skills of the Dark Lord class.
        /// </summary>
        private void CreateDarkLordSkills()
        {
            this.CreateSkill(SkillNumber.ShadowRavens, Properties.SkillNames.ShadowRavens.FromResource(), CharacterClasses.CharacterClasses.AllLords,
                DamageType.Physical, Damage(SkillNumber.ShadowRavens), 6, 10, 40, LevelOfSkillA, 0, 0, ElementalType.Undefined,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
            this.AddAreaSkillSettings(SkillNumber.ShadowRavens, false, 0f, 0f, 0f, false, default, default, 1, 1, 5, 5, 1f, true, 6f, 1, 0);

            this.CreateSkill(SkillNumber.WarCommand, Properties.SkillNames.WarCommand.FromResource(), CharacterClasses.CharacterClasses.AllLords,
                DamageType.None, 0, 0, 25, 70, LevelOfSkillB, 0, 0, ElementalType.Undefined,
                SkillType.Buff, SkillTarget.OtherParty, 0, SkillTargetRestriction.PartyMemberPlayer, false, false, 0, 1);
            // Both power-ups use AddInitial, so 24 is added to AttackSpeed and to MagicSpeed for
            // 20 seconds.
            this.SetEffect(SkillNumber.WarCommand, this.CreateSkillEffect(MagicEffectNumber.WarCommand, Properties.MagicEffectNames.WarCommandEffect.FromResource(), 20,
                (Stats.AttackSpeed, 24f, AggregateType.AddInitial), (Stats.MagicSpeed, 24f, AggregateType.AddInitial)));

            this.CreateSkill(SkillNumber.EarthStomp, Properties.SkillNames.EarthStomp.FromResource(), CharacterClasses.CharacterClasses.AllLords,
                DamageType.Physical, Damage(SkillNumber.EarthStomp), 3, 20, 60, LevelOfSkillC, 0, 0, ElementalType.Undefined,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
            // The skill is fetched once here so that both the requirement and the effect can be
            // set on the same instance.
            var earthStomp = this.GetSkill(SkillNumber.EarthStomp);
            // Adds the IsHorseEquipped requirement with value 1 to the requirements already set by
            // CreateSkill.
            earthStomp.Requirements.Add(this.CreateRequirement(Stats.IsHorseEquipped, 1));
            // Assigning MagicEffectDef directly does the same as SetEffect without a second
            // lookup.
            earthStomp.MagicEffectDef = this.CreateStunEffect(2);

            this.CreateSkill(SkillNumber.RoyalBeam, Properties.SkillNames.RoyalBeam.FromResource(), CharacterClasses.CharacterClasses.AllLords,
                DamageType.Physical, Damage(SkillNumber.RoyalBeam), 7, 20, 90, LevelOfSkillD, 0, 0, ElementalType.Undefined,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
            this.AddAreaSkillSettings(SkillNumber.RoyalBeam, true, 1f, 1.5f, 7f, false, default, default, 1, 1, 0, 0, 1f, false, 0f, 1, 0);
        }

        /// <summary>
        /// Creates the skills of the Summoner class.
        /// </summary>
        private void CreateSummonerSkills()
        {
            this.CreateSkill(SkillNumber.PoisonSoul, Properties.SkillNames.PoisonSoul.FromResource(), CharacterClasses.CharacterClasses.AllSummoners,
                DamageType.Wizardry, Damage(SkillNumber.PoisonSoul), 6, 10, 70, LevelOfSkillA, 0, 0, ElementalType.Poison,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
            this.AddAreaSkillSettings(SkillNumber.PoisonSoul, false, 0f, 0f, 0f, false, default, default, 1, 1, 0, 0, 1f, true, 4f, 1, 0);

            // A summon skill like SpiritWolf; it receives no effect.
            this.CreateSkill(SkillNumber.LittleDemon, Properties.SkillNames.LittleDemon.FromResource(), CharacterClasses.CharacterClasses.AllSummoners,
                DamageType.None, 0, 0, 25, 120, LevelOfSkillB, 0, 0, ElementalType.Undefined,
                SkillType.SummonMonster, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);

            // Although typed as a Buff, WeakeningCurse targets monsters, so its effect lands on
            // the monster hit rather than on a player.
            this.CreateSkill(SkillNumber.WeakeningCurse, Properties.SkillNames.WeakeningCurse.FromResource(), CharacterClasses.CharacterClasses.AllSummoners,
                DamageType.None, 0, 6, 15, 50, LevelOfSkillC, 0, 0, ElementalType.Undefined,
                SkillType.Buff, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
            // DefenseDecrement is scaled by 0.76 as a multiplicative factor for 10 seconds.
            this.SetEffect(SkillNumber.WeakeningCurse, this.CreateSkillEffect(MagicEffectNumber.WeakeningCurse, Properties.MagicEffectNames.WeakeningCurseEffect.FromResource(), 10,
                (Stats.DefenseDecrement, 0.76f, AggregateType.Multiplicate)));

            // SoulDrain uses AreaSkillExplicit like BloodSlash and, like it, gets no
            // AddAreaSkillSettings call.
            this.CreateSkill(SkillNumber.SoulDrain, Properties.SkillNames.SoulDrain.FromResource(), CharacterClasses.CharacterClasses.AllSummoners,
                DamageType.Wizardry, Damage(SkillNumber.SoulDrain), 6, 10, 20, LevelOfSkillD, 0, 0, ElementalType.Undefined,
                SkillType.AreaSkillExplicit, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
        }

        /// <summary>
        /// Creates the skills of the Rage Fighter class.
        /// </summary>
        private void CreateRageFighterSkills()
        {
            this.CreateSkill(SkillNumber.DragonFist, Properties.SkillNames.DragonFist.FromResource(), CharacterClasses.CharacterClasses.AllFighters,
                DamageType.Physical, Damage(SkillNumber.DragonFist), 5, 10, 30, LevelOfSkillA, 0, 0, ElementalType.Undefined,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
            // DragonFist gets area settings, but WhirlKicks and QuakeFist below are area attacks
            // without them.
            this.AddAreaSkillSettings(SkillNumber.DragonFist, true, 1f, 1.5f, 5f, false, default, default, 1, 1, 0, 0, 1f, false, 0f, 1, 0);

            this.CreateSkill(SkillNumber.WhirlKicks, Properties.SkillNames.WhirlKicks.FromResource(), CharacterClasses.CharacterClasses.AllFighters,
                DamageType.Physical, Damage(SkillNumber.WhirlKicks), 2, 15, 40, LevelOfSkillB, 0, 0, ElementalType.Undefined,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 4);

            this.CreateSkill(SkillNumber.IronBody, Properties.SkillNames.IronBody.FromResource(), CharacterClasses.CharacterClasses.AllFighters,
                DamageType.None, 0, 0, 25, 70, LevelOfSkillC, 0, 0, ElementalType.Undefined,
                SkillType.Buff, SkillTarget.Self, 0, SkillTargetRestriction.Player, false, false, 0, 1);
            // The effect mixes both aggregate types: DefenseFinal is multiplied by 1.24, while
            // 0.12 is added to DamageReflection.
            this.SetEffect(SkillNumber.IronBody, this.CreateSkillEffect(MagicEffectNumber.IronBody, Properties.MagicEffectNames.IronBodyEffect.FromResource(), 30,
                (Stats.DefenseFinal, 1.24f, AggregateType.Multiplicate), (Stats.DamageReflection, 0.12f, AggregateType.AddInitial)));

            this.CreateSkill(SkillNumber.QuakeFist, Properties.SkillNames.QuakeFist.FromResource(), CharacterClasses.CharacterClasses.AllFighters,
                DamageType.Physical, Damage(SkillNumber.QuakeFist), 3, 25, LevelOfSkillA, LevelOfSkillD, 0, 0, ElementalType.Lightning,
                SkillType.AreaSkillAttack, SkillTarget.MonstersOnly, 0, SkillTargetRestriction.Instrument, false, false, 0, 1);
        }

        /// <summary>
        /// Gets a skill by number from the configuration.
        /// </summary>
        /// <param name="number">The skill number.</param>
        private Skill GetSkill(SkillNumber number)
        {
            // The enum is cast to short to match the stored Number; First throws
            // InvalidOperationException when no skill has that number, which is why every lookup
            // must follow its CreateSkill.
            return this.GameConfiguration.Skills.First(s => s.Number == (short)number);
        }

        /// <summary>
        /// Assigns a magic effect definition to a skill.
        /// </summary>
        /// <param name="number">The skill number.</param>
        /// <param name="effect">The effect definition to assign to the skill.</param>
        private void SetEffect(SkillNumber number, MagicEffectDefinition effect)
        {
            // Overwrites any effect already assigned to the skill.
            this.GetSkill(number).MagicEffectDef = effect;
        }

        /// <summary>
        /// Creates a stun effect definition.
        /// </summary>
        /// <param name="durationInSeconds">The duration of the effect in seconds.</param>
        private MagicEffectDefinition CreateStunEffect(float durationInSeconds)
        {
            // Every call builds and registers a new definition under MagicEffectNumber.Stunned, so
            // the stun skills do not share one duration. Both power-ups add 1 through AddInitial.
            return this.CreateSkillEffect(MagicEffectNumber.Stunned, Properties.MagicEffectNames.StunEffect.FromResource(), durationInSeconds,
                (Stats.IsStunned, 1, AggregateType.AddInitial), (Stats.MasteryStunChance, 1, AggregateType.AddInitial));
        }

        /// <summary>
        /// Creates a magic effect definition.
        /// </summary>
        /// <param name="number">The effect number.</param>
        /// <param name="name">The effect name.</param>
        /// <param name="durationInSeconds">The effect duration in seconds.</param>
        /// <param name="powerUps">The power ups applied when the effect is active.</param>
        private MagicEffectDefinition CreateSkillEffect(MagicEffectNumber number, LocalizedString name, float durationInSeconds, params (AttributeDefinition attribute, float boost, AggregateType aggregate)[] powerUps)
        {
            // The effect is created through the context so that it is persisted with the
            // configuration.
            var effect = this.Context.CreateNew<MagicEffectDefinition>();
            // The effect is added to MagicEffects before its properties are filled; this is the
            // only place it gets registered, so callers need not add it again.
            this.GameConfiguration.MagicEffects.Add(effect);
            effect.Number = (short)number;
            effect.Name = name;
            // These three flags are the same for every effect created in this class.
            effect.InformObservers = true;
            effect.SendDuration = false;
            effect.StopByDeath = true;
            // Duration is stored as a PowerUpDefinitionValue whose constant holds the seconds, for
            // example 15 for IronGuard.
            effect.Duration = this.Context.CreateNew<DataAttributes.PowerUpDefinitionValue>();
            effect.Duration.ConstantValue.Value = durationInSeconds;

            // A call with no tuples gives an effect with no power-ups; each tuple adds exactly
            // one, in argument order, and callers such as ManaShield rely on that order through
            // Last().
            foreach (var powerUp in powerUps)
            {
                var powerUpDefinition = this.Context.CreateNew<DataAttributes.PowerUpDefinition>();
                // GetPersistent maps the attribute to its persisted counterpart in this
                // configuration, so the power-up points to a stored attribute.
                powerUpDefinition.TargetAttribute = powerUp.attribute.GetPersistent(this.GameConfiguration);
                powerUpDefinition.Boost = this.Context.CreateNew<DataAttributes.PowerUpDefinitionValue>();
                powerUpDefinition.Boost.ConstantValue.Value = powerUp.boost;
                // The aggregate type decides whether the boost is added (AddInitial) or applied as
                // a factor (Multiplicate).
                powerUpDefinition.Boost.ConstantValue.AggregateType = powerUp.aggregate;
                effect.PowerUpDefinitions.Add(powerUpDefinition);
            }

            return effect;
        }

        /// <summary>
        /// Adds a value which depends on another attribute to a power up (defined at the power up level).
        /// </summary>
        /// <param name="powerUp">The power up.</param>
        /// <param name="inputAttribute">The attribute whose value is used.</param>
        /// <param name="multiplier">The multiplier applied to that value.</param>
        private void AddRelatedValue(DataAttributes.PowerUpDefinition powerUp, AttributeDefinition inputAttribute, float multiplier)
        {
            // The relationship is created through the context like every other object here, so it
            // is persisted with the power-up.
            var related = this.Context.CreateNew<AttributeSystem.AttributeRelationship>();
            related.InputAttribute = inputAttribute.GetPersistent(this.GameConfiguration);
            // Multiply makes the relationship's value the input attribute times InputOperand, for
            // example TotalEnergy times 0.06.
            related.InputOperator = AttributeSystem.InputOperator.Multiply;
            related.InputOperand = multiplier;
            // It is appended to the Boost's RelatedValues, next to the constant set by
            // CreateSkillEffect, which stays unchanged.
            powerUp.Boost.RelatedValues.Add(related);
        }
    }
}
