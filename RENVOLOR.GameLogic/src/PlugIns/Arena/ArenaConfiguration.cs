namespace RENVOLOR.GameLogic.PlugIns.Arena
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using RENVOLOR.DataModel.Configuration;

    /// <summary>
    /// Configurable settings for the Arena PK plug-in: home gate, default class templates, potion
    /// grants and reward points.
    /// </summary>
    public sealed class ArenaConfiguration
    {
        /// <summary>
        /// The home map number where the Arena gate lives (default <c>6</c>).
        /// </summary>
        [Range(0, 1000)]
        public short MapNumber { get; set; } = 6;

        /// <summary>
        /// Gets or sets the file name of the persisted arena state.
        /// </summary>
        public string FileName { get; set; } = "renvolor-state.json";

        /// <summary>
        /// Gets or sets reward points granted to the winner of a duel.
        /// </summary>
        [Range(0, 1000)]
        public int PointsPerWin { get; set; } = 5;

        /// <summary>
        /// Gets or sets reward points granted to the loser of a duel.
        /// </summary>
        [Range(0, 1000)]
        public int PointsPerLoss { get; set; } = 2;

        /// <summary>
        /// Gets or sets the daily reward-point cap per player.
        /// </summary>
        [Range(0, 100000)]
        public int DailyPointsCap { get; set; } = 100;

        /// <summary>
        /// Gets or sets the number of healing potions granted on arena entry.
        /// </summary>
        [Range(0, 255)]
        public byte HealingPotions { get; set; } = 100;

        /// <summary>
        /// Gets or sets the home gate rectangle X1.
        /// </summary>
        [Range(0, 255)]
        public byte HomeX1 { get; set; } = 95;

        /// <summary>
        /// Gets or sets the home gate rectangle Y1.
        /// </summary>
        [Range(0, 255)]
        public byte HomeY1 { get; set; } = 105;

        /// <summary>
        /// Gets or sets the home gate rectangle X2.
        /// </summary>
        [Range(0, 255)]
        public byte HomeX2 { get; set; } = 100;

        /// <summary>
        /// Gets or sets the home gate rectangle Y2.
        /// </summary>
        [Range(0, 255)]
        public byte HomeY2 { get; set; } = 110;

        /// <summary>
        /// Gets or sets the team-arena map number (default <c>30</c>).
        /// </summary>
        [Range(0, 1000)]
        public short TeamMapNumber { get; set; } = 30;

        /// <summary>
        /// Gets or sets the team size per side.
        /// </summary>
        [Range(1, 20)]
        public int TeamSize { get; set; } = 5;

        /// <summary>
        /// Gets or sets the minimum team size to queue.
        /// </summary>
        [Range(1, 20)]
        public int TeamMinSize { get; set; } = 3;

        /// <summary>
        /// Gets or sets the kill count enforcing an early team victory.
        /// </summary>
        [Range(1, 1000)]
        public int TeamKillsToWin { get; set; } = 30;

        /// <summary>
        /// Gets or sets the team match duration in minutes.
        /// </summary>
        [Range(1, 120)]
        public int TeamMinutes { get; set; } = 10;

        /// <summary>
        /// Gets or sets the team respawn delay in seconds.
        /// </summary>
        [Range(0, 120)]
        public int TeamRespawnSeconds { get; set; } = 5;

        /// <summary>
        /// Gets or sets reward points per team member on the victorious side.
        /// </summary>
        [Range(0, 1000)]
        public int TeamPointsPerWin { get; set; } = 8;

        /// <summary>
        /// Gets or sets reward points per team member on the defeated side.
        /// </summary>
        [Range(0, 1000)]
        public int TeamPointsPerLoss { get; set; } = 3;

        /// <summary>
        /// Gets or sets the team-home first spawn rectangle X1.
        /// </summary>
        [Range(0, 255)]
        public byte TeamAX1 { get; set; } = 60;

        /// <summary>
        /// Gets or sets the team-home first spawn rectangle Y1.
        /// </summary>
        [Range(0, 255)]
        public byte TeamAY1 { get; set; } = 24;

        /// <summary>
        /// Gets or sets the team-home first spawn rectangle X2.
        /// </summary>
        [Range(0, 255)]
        public byte TeamAX2 { get; set; } = 66;

        /// <summary>
        /// Gets or sets the team-home first spawn rectangle Y2.
        /// </summary>
        [Range(0, 255)]
        public byte TeamAY2 { get; set; } = 30;

        /// <summary>
        /// Gets or sets the second team-home first spawn rectangle X1.
        /// </summary>
        [Range(0, 255)]
        public byte TeamBX1 { get; set; } = 112;

        /// <summary>
        /// Gets or sets the second team-home first spawn rectangle Y1.
        /// </summary>
        [Range(0, 255)]
        public byte TeamBY1 { get; set; } = 24;

        /// <summary>
        /// Gets or sets the second team-home first spawn rectangle X2.
        /// </summary>
        [Range(0, 255)]
        public byte TeamBX2 { get; set; } = 118;

        /// <summary>
        /// Gets or sets the second team-home first spawn rectangle Y2.
        /// </summary>
        [Range(0, 255)]
        public byte TeamBY2 { get; set; } = 30;

        /// <summary>
        /// Gets or sets the royale map number.
        /// </summary>
        [Range(0, 1000)]
        public short RoyaleMapNumber { get; set; }

        /// <summary>
        /// Gets or sets the CSV of royale start times in 24-hour <c>HH:mm</c> form.
        /// </summary>
        public string RoyaleTimes { get; set; } = "12:00, 20:00, 22:00";

        /// <summary>
        /// Gets or sets the signup-open window in minutes before each session start.
        /// </summary>
        [Range(1, 60)]
        public int RoyaleSignupMinutes { get; set; } = 5;

        /// <summary>
        /// Gets or sets the minimum players for a session to start.
        /// </summary>
        [Range(2, 200)]
        public int RoyaleMinPlayers { get; set; } = 3;

        /// <summary>
        /// Gets or sets the maximum players accepted per session.
        /// </summary>
        [Range(2, 200)]
        public int RoyaleMaxPlayers { get; set; } = 50;

        /// <summary>
        /// Gets or sets the match duration in minutes.
        /// </summary>
        [Range(2, 120)]
        public int RoyaleMinutes { get; set; } = 12;

        /// <summary>
        /// Gets or sets the safe grace period after the match starts, before any shrink.
        /// </summary>
        [Range(0, 60)]
        public int RoyaleGraceMinutes { get; set; } = 2;

        /// <summary>
        /// Gets or sets the duration of the progressive ring shrink, after the grace period.
        /// </summary>
        [Range(1, 120)]
        public int RoyaleShrinkMinutes { get; set; } = 8;

        /// <summary>
        /// Gets or sets the safe-zone centre X coordinate.
        /// </summary>
        [Range(0, 255)]
        public byte RoyaleCentreX { get; set; } = 128;

        /// <summary>
        /// Gets or sets the safe-zone centre Y coordinate.
        /// </summary>
        [Range(0, 255)]
        public byte RoyaleCentreY { get; set; } = 128;

        /// <summary>
        /// Gets or sets the starting (maximum) safe-zone radius in tiles.
        /// </summary>
        [Range(5, 255)]
        public int RoyaleStartRadius { get; set; } = 120;

        /// <summary>
        /// Gets or sets the final (end-of-match) safe-zone radius in tiles.
        /// </summary>
        [Range(1, 255)]
        public int RoyaleFinalRadius { get; set; } = 6;

        /// <summary>
        /// Gets or sets the HP percent lost per damage tick at the start of the match.
        /// </summary>
        [Range(0, 100)]
        public double RoyaleFirstDamagePercent { get; set; } = 2.0;

        /// <summary>
        /// Gets or sets the HP percent lost per damage tick at the end of the match.
        /// </summary>
        [Range(0, 100)]
        public double RoyaleLastDamagePercent { get; set; } = 10.0;

        /// <summary>
        /// Gets or sets royale reward points granted to the winner.
        /// </summary>
        [Range(0, 1000)]
        public int RoyalePointsWinner { get; set; } = 20;

        /// <summary>
        /// Gets or sets royale reward points granted to every other survivor.
        /// </summary>
        [Range(0, 1000)]
        public int RoyalePointsOthers { get; set; } = 2;

        /// <summary>
        /// Gets or sets the CSV of war days.
        /// </summary>
        public string GuildWarDays { get; set; } = "Sat, Sun";

        /// <summary>
        /// Gets or sets the CSV of match starts in 24-hour <c>HH:mm</c> form.
        /// </summary>
        public string GuildWarTimes { get; set; } = "21:00";

        /// <summary>
        /// Gets or sets the scheduled signup close window in minutes before a match.
        /// </summary>
        [Range(0, 120)]
        public int GuildWarSignupCloseMinutes { get; set; } = 10;

        /// <summary>
        /// Gets or sets guild war match duration in minutes.
        /// </summary>
        [Range(2, 120)]
        public int GuildWarMinutes { get; set; } = 15;

        /// <summary>
        /// Gets or sets minimum members per guild to queue.
        /// </summary>
        [Range(1, 50)]
        public int GuildWarMinMembers { get; set; } = 5;

        /// <summary>
        /// Gets or sets maximum members accepted per guild.
        /// </summary>
        [Range(1, 50)]
        public int GuildWarMaxMembers { get; set; } = 10;

        /// <summary>
        /// Gets or sets the list of <c>X,Y</c> flag coordinates.
        /// </summary>
        public string GuildWarFlags { get; set; } = "79,27; 89,27; 100,33";

        /// <summary>
        /// Gets or sets flag capture radius in tiles.
        /// </summary>
        [Range(1, 20)]
        public int GuildWarFlagRadius { get; set; } = 3;

        /// <summary>
        /// Gets or sets consecutive capture seconds required to take a flag.
        /// </summary>
        [Range(1, 120)]
        public int GuildWarCaptureSeconds { get; set; } = 5;

        /// <summary>
        /// Gets or sets seconds between flag score ticks.
        /// </summary>
        [Range(1, 600)]
        public int GuildWarFlagPointSeconds { get; set; } = 10;

        /// <summary>
        /// Gets or sets reward points per member for the winning guild.
        /// </summary>
        [Range(0, 1000)]
        public int GuildWarPointsWin { get; set; } = 15;

        /// <summary>
        /// Gets or sets reward points per member for the losing guild.
        /// </summary>
        [Range(0, 1000)]
        public int GuildWarPointsLoss { get; set; } = 4;

        /// <summary>
        /// Gets or sets guild XP material awarded to every member of the winner.
        /// </summary>
        [Range(0, 1000000)]
        public int GuildWarXpWin { get; set; } = 500;

        /// <summary>
        /// Gets or sets guild XP material awarded to every member of the loser.
        /// </summary>
        [Range(0, 1000000)]
        public int GuildWarXpLoss { get; set; } = 150;

        /// <summary>
        /// Gets or sets extra guild XP material for the guild master of the winner.
        /// </summary>
        [Range(0, 1000000)]
        public int GuildWarXpChampion { get; set; } = 1000;

        /// <summary>
        /// Gets or sets the built-in class templates, one per modern base class.
        /// </summary>
        public List<ArenaClassTemplate> Templates { get; set; } = DefaultTemplates();

        /// <summary>
        /// Builds the royale engine settings projection.
        /// </summary>
        /// <returns>The royale engine settings.</returns>
        public ArenaRoyaleEngine.Settings RoyaleSettings() => new(
            this.RoyaleMinutes,
            this.RoyaleGraceMinutes,
            this.RoyaleShrinkMinutes,
            this.RoyaleStartRadius,
            this.RoyaleFinalRadius,
            this.RoyaleFirstDamagePercent,
            this.RoyaleLastDamagePercent,
            this.RoyalePointsWinner,
            this.RoyalePointsOthers);

        /// <summary>
        /// Builds the home gate from the configured coordinates against the loaded maps.
        /// </summary>
        /// <param name="gameConfiguration">Loaded game configuration used to resolve the home map reference.</param>
        /// <returns>The home gate, or <c>null</c> when the home map is not loaded.</returns>
        public ExitGate? HomeGate(GameConfiguration gameConfiguration)
        {
            // Checked first, so a null configuration fails with ArgumentNullException before Maps
            // is read.
            ArgumentNullException.ThrowIfNull(gameConfiguration);
            // Picks the first map whose Number equals MapNumber. If several loaded maps share that
            // number, the later ones are never used here. A MapNumber with no loaded map yields
            // null rather than an exception.
            var home = gameConfiguration.Maps.FirstOrDefault(m => m.Number == this.MapNumber);

            // There is no map to place the gate on, so the caller gets null and has to handle it.
            // This happens, for example, when MapNumber names a map that is not in the loaded
            // configuration.
            if (home == null)
            {
                return null;
            }

            // A new gate is built on every call, so changes to MapNumber or the home coordinates
            // take effect on the next call. The byte properties are copied unchanged. With the
            // defaults the rectangle runs from X 95 to 100 and from Y 105 to 110.
            return new ExitGate
            {
                Map = home,
                X1 = this.HomeX1,
                Y1 = this.HomeY1,
                X2 = this.HomeX2,
                Y2 = this.HomeY2,
                Direction = Direction.Down,
                IsSpawnGate = true,
            };
        }

        /// <summary>
        /// Builds the default class templates with the modern base classes' stats and equipment.
        /// </summary>
        /// <returns>Default arena class templates.</returns>
        public static List<ArenaClassTemplate> DefaultTemplates() =>
        [
            new ArenaClassTemplate
            {
                // Each call to DefaultTemplates builds new template and item objects, so every
                // ArenaConfiguration starts with its own list, and editing one instance's
                // Templates never touches another's. ClassFamily runs from 0 to 6 in list order,
                // one template per value. Only the Dark Lord sets Leadership. Every weapon goes in
                // slot 0 except the bow, which takes slot 1 so the arrows can sit in slot 0. The
                // arrows are built directly rather than through T, so T's level 9, luck and option
                // level 2 do not apply to them; only durability 255 is set.
                ClassFamily = 0,
                Name = "Dark Wizard",
                Level = 300,
                Strength = 100,
                Agility = 300,
                Vitality = 300,
                Energy = 1300,
                Items =
                [
                    ArenaConfiguration.T(0, 5, 8, skill: true), // +9 Luck +Skill staff
                    .. ArenaConfiguration.Armor(18), // armor set 18
                ],
            },
            new ArenaClassTemplate
            {
                ClassFamily = 1,
                Name = "Dark Knight",
                Level = 300,
                Strength = 1100,
                Agility = 450,
                Vitality = 450,
                Energy = 100,
                Items =
                [
                    ArenaConfiguration.T(0, 0, 16, skill: true), // +9 Luck +Skill sword
                    .. ArenaConfiguration.Armor(16), // armor set 16
                ],
            },
            new ArenaClassTemplate
            {
                ClassFamily = 2,
                Name = "Fairy Elf",
                Level = 300,
                Strength = 200,
                Agility = 1100,
                Vitality = 400,
                Energy = 300,
                Items =
                [
                    ArenaConfiguration.T(1, 4, 17, skill: true), // +9 Luck +Skill bow
                    new() { Slot = 0, Group = 4, Number = 15, Durability = 255 }, // arrows
                    .. ArenaConfiguration.Armor(19), // armor set 19
                ],
            },
            new ArenaClassTemplate
            {
                ClassFamily = 3,
                Name = "Magic Gladiator",
                Level = 300,
                Strength = 700,
                Agility = 400,
                Vitality = 350,
                Energy = 650,
                Items =
                [
                    ArenaConfiguration.T(0, 0, 31, skill: true), // +9 Luck +Skill sword
                    .. ArenaConfiguration.Armor(20, helm: false), // armor set 20 without helm
                ],
            },
            new ArenaClassTemplate
            {
                ClassFamily = 4,
                Name = "Dark Lord",
                Level = 300,
                Strength = 700,
                Agility = 350,
                Vitality = 300,
                Energy = 200,
                Leadership = 550,
                Items =
                [
                    ArenaConfiguration.T(0, 2, 10, skill: true), // +9 Luck +Skill mace
                    .. ArenaConfiguration.Armor(27), // armor set 27
                ],
            },
            new ArenaClassTemplate
            {
                ClassFamily = 5,
                Name = "Summoner",
                Level = 300,
                Strength = 100,
                Agility = 300,
                Vitality = 300,
                Energy = 1300,
                Items =
                [
                    ArenaConfiguration.T(0, 5, 18, skill: true), // +9 Luck +Skill stick
                    .. ArenaConfiguration.Armor(24), // armor set 24
                ],
            },
            new ArenaClassTemplate
            {
                ClassFamily = 6,
                Name = "Rage Fighter",
                Level = 300,
                Strength = 900,
                Agility = 300,
                Vitality = 700,
                Energy = 100,
                Items =
                [
                    ArenaConfiguration.T(0, 0, 33, skill: true), // +9 Luck +Skill glove
                    .. ArenaConfiguration.Armor(59), // armor set 59
                ],
            },
        ];

        /// <summary>
        /// Builds a +9, lucky item template with option level 2.
        /// </summary>
        /// <param name="slot">Inventory slot of the item.</param>
        /// <param name="group">Item group code.</param>
        /// <param name="number">Item number code within the group.</param>
        /// <param name="skill">Whether the item carries the skill flag.</param>
        /// <returns>A configured arena item template.</returns>
        internal static ArenaTemplateItem T(byte slot, byte group, short number, bool skill = false) => new()
        {
            Slot = slot,
            Group = group,
            Number = number,
            Level = 9,
            Luck = true,
            Skill = skill,
            OptionLevel = 2,
        };

        /// <summary>
        /// Builds a full PvP armor templates set.
        /// </summary>
        /// <param name="number">Armor set number.</param>
        /// <param name="helm">Whether the set includes the helmet.</param>
        /// <returns>Full-set armor templates with level 9, luck and option level 2.</returns>
        internal static List<ArenaTemplateItem> Armor(short number, bool helm = true)
        {
            // Items are added in ascending slot order, with the helm first when it is present.
            var items = new List<ArenaTemplateItem>();

            // With the helm the set has five pieces in slots 2 to 6. Without it, as for the Magic
            // Gladiator's Armor(20, helm: false), there are four pieces in slots 3 to 6 and
            // nothing is added for slot 2.
            if (helm)
            {
                // The helm takes slot 2 and group 7, the only step of the slot-plus-five pattern
                // that the helm flag can drop.
                items.Add(ArenaConfiguration.T(2, 7, number));
            }

            // Slot and group advance together with group = slot + 5, so slots 3 to 6 take groups 8
            // to 11. Every piece shares the one set number passed in. None of the armor pieces set
            // the skill flag, because T defaults it to false.
            items.Add(ArenaConfiguration.T(3, 8, number));
            items.Add(ArenaConfiguration.T(4, 9, number));
            items.Add(ArenaConfiguration.T(5, 10, number));
            items.Add(ArenaConfiguration.T(6, 11, number));
            // A new list is returned on every call. The templates spread its elements into their
            // own Items collection expressions.
            return items;
        }
    }
}
