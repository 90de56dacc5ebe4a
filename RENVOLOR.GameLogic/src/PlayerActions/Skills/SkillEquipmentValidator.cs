namespace RENVOLOR.GameLogic.PlayerActions.Skills
{
    using System.Collections.Generic;

    using RENVOLOR.DataModel;
    using RENVOLOR.DataModel.Configuration;
    using RENVOLOR.DataModel.Entities;

    /// <summary>
    /// Validates the weapon and pet requirements of player skills against the
    /// attacker's equipped items. The rule is chosen by the base skill number;
    /// all items are identified through their definition (group and number),
    /// never through the item name.
    /// </summary>
    internal static class SkillEquipmentValidator
    {
        /// <summary>
        /// Group 0 holds both swords and gloves, so a check on this group alone accepts either.
        /// </summary>
        private const byte SwordOrGloveGroup = 0;
        private const byte SpearGroup = 3;
        private const byte BowGroup = 4;
        private const byte StaffOrBookGroup = 5;

        /// <summary>
        /// Determines whether the player has the equipment which the skill requires.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <param name="skill">The skill configuration; strengthened skills are resolved to their base skill.</param>
        /// <returns><c>true</c>, if the required equipment is present.</returns>
        internal static bool HasRequiredEquipment(Player player, Skill skill)
        {
            var right = player.Inventory?.GetItem(InventoryConstants.RightHandSlot);
            var left = player.Inventory?.GetItem(InventoryConstants.LeftHandSlot);
            var pet = player.Inventory?.GetItem(InventoryConstants.PetSlot);
            short baseSkill = ResolveBaseSkillNumber(skill);

            // Fenrir skills need an intact Fenrir in the pet slot.
            if (skill.DamageType == DamageType.Fenrir || baseSkill == 76)
            {
                return IsActiveMount(pet, ItemConstants.Fenrir);
            }

            // Skill numbers not listed need no equipment. An empty hand or pet slot fails every
            // rule that compares a group or a mount.
            return baseSkill switch
            {
                47 => IsActiveRideableMount(pet) && right?.Definition?.Group == SpearGroup,
                49 => IsActiveRideableMount(pet),
                62 => IsActiveMount(pet, ItemConstants.DarkHorse),
                43 => HasNonStaffRightWeapon(right),
                57 => right?.Definition?.Group == SwordOrGloveGroup,
                73 => IsStaffOrBook(right),
                42 or 55 or 232 or 236 => HasMeleeWeapon(right, left),
                56 => HasMeleeWeapon(right, left) && !IsRideableMount(pet),
                24 or 46 or 51 or 52 or 54 or 235 or 427 => HasBowOrCrossbow(right, left),
                260 or 261 or 269 => !IsHornMount(pet),
                264 => HasSwordformGloves(right) || HasSwordformGloves(left),
                262 or 265 => !IsHornMount(pet) && (HasSwordformGloves(right) || HasSwordformGloves(left)),
                _ => true,
            };
        }

        /// <summary>
        /// Resolves the base skill number by following the replaced-skill chain
        /// (at most four steps) and then mapping strengthened skills to their base skill.
        /// </summary>
        private static short ResolveBaseSkillNumber(Skill skill)
        {
            Skill current = skill;
            // At most four steps are followed, so a longer or cyclic chain stops instead of
            // looping. For example, A→B→C→D→E→F resolves to E.
            for (int depth = 0; depth < 4; depth++)
            {
                Skill replaced = current.MasterDefinition?.ReplacedSkill;
                if (replaced is null)
                {
                    break;
                }

                current = replaced;
            }

            // The mapping is applied once to the end of the chain. A mapped number is not looked
            // up again.
            return StrengthenedToBaseSkill.TryGetValue(current.Number, out short baseNumber)
                ? baseNumber
                : current.Number;
        }

        private static bool IsStaffOrBook(Item? item)
        {
            return item?.Definition?.Group == StaffOrBookGroup;
        }

        private static bool HasNonStaffRightWeapon(Item? right)
        {
            // Ammunition in the right hand does not count as a weapon.
            return right?.Definition is { } definition && !definition.IsAmmunition && !IsStaffOrBook(right);
        }

        private static bool HasMeleeWeapon(Item? right, Item? left)
        {
            // A staff or book in either hand fails the melee rule.
            return HasNonStaffRightWeapon(right) && !IsStaffOrBook(left);
        }

        private static bool HasBowOrCrossbow(Item? right, Item? left)
        {
            // A bow-group item in either hand counts, except ammunition.
            return right?.Definition is { Group: BowGroup, IsAmmunition: false }
                || left?.Definition is { Group: BowGroup, IsAmmunition: false };
        }

        private static bool HasSwordformGloves(Item? item)
        {
            return item?.Definition is { Group: SwordOrGloveGroup } definition
                && ((definition.Number >= 32 && definition.Number <= 35) || definition.Number == 38);
        }

        private static bool Matches(Item? pet, ItemIdentifier identifier)
        {
            return pet?.Definition is { } definition
                && definition.Group == identifier.Group
                && definition.Number == identifier.Number;
        }

        private static bool IsHornMount(Item? pet)
        {
            return Matches(pet, ItemConstants.Uniria) || Matches(pet, ItemConstants.Dinorant) || Matches(pet, ItemConstants.Fenrir);
        }

        private static bool IsRideableMount(Item? pet)
        {
            return IsHornMount(pet) || Matches(pet, ItemConstants.DarkHorse);
        }

        private static bool IsActiveMount(Item? pet, ItemIdentifier identifier)
        {
            // A mount with durability 0 counts as missing here. Matches alone ignores durability,
            // so a worn-out horn mount still blocks skills 260, 261 and 269.
            return pet is not null && pet.Durability > 0 && Matches(pet, identifier);
        }

        private static bool IsActiveRideableMount(Item? pet)
        {
            return pet is not null && pet.Durability > 0 && IsRideableMount(pet);
        }

        // Strengthened skill numbers mapped to the base skill whose equipment rule applies.
        private static readonly IReadOnlyDictionary<short, short> StrengthenedToBaseSkill =
            new Dictionary<short, short>
            {
                [331] = 42,
                [333] = 42,
                [336] = 43,
                [339] = 43,
                [342] = 43,
                [337] = 232,
                [340] = 232,
                [343] = 232,
                [411] = 235,
                [414] = 24,
                [416] = 52,
                [418] = 24,
                [424] = 51,
                [431] = 235,
                [434] = 427,
                [482] = 56,
                [490] = 55,
                [492] = 236,
                [493] = 55,
                [494] = 236,
                [512] = 62,
                [516] = 62,
                [551] = 260,
                [552] = 261,
                [554] = 260,
                [555] = 261,
                [558] = 262,
                [560] = 264,
            };
    }
}
