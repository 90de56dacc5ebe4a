/*
 * Holds a fixed table of NPC and monster definitions, one row per creature number, for the
 * initialization layer to read. Each row is a `SeasonNineMonsterSpec` value built from positional
 * arguments in one fixed order: number, name expression, kind and window, then movement and
 * timing, then level, combat stats and four resistances. The table is built once when the class is
 * first used and is only read after that. Names are stored as expressions over the aliased
 * resource class instead of plain strings, so no text is looked up while the table is built.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using RENVOLOR.DataModel.Configuration;

using NpcNameProperties = RENVOLOR.Persistence.Initialization.Properties.SeasonNineMonsterNames;

namespace RENVOLOR.Persistence.Initialization.Updates.SeasonNine;

/// <summary>
/// A static class cannot be instantiated, so `All` is its only entry point. Being internal, it can
/// only be reached from inside this assembly.
/// </summary>
internal static class SeasonNineMonstersCatalog
{
    /// <summary>
    /// The property has a getter and no setter, so `All` can never point to another array. Each
    /// `new(...)` is target-typed to `SeasonNineMonsterSpec`, so every argument is bound purely by
    /// position. Inserting or swapping a value shifts every later field, and this goes unnoticed
    /// when the types still line up, because most of them are plain ints. Rows run in ascending
    /// number from 580 to 729, with no rows for 658–668, 695–703 or 707–725. The list does not
    /// check for repeated numbers, so adding a row with an existing number leaves two entries with
    /// that number.
    /// </summary>
    internal static IReadOnlyList<SeasonNineMonsterSpec> All { get; } = new SeasonNineMonsterSpec[]
    {
        new(580, () => NpcNameProperties.CaptainSlough, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(581, () => NpcNameProperties.Deruvish, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(582, () => NpcNameProperties.Adniel, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(583, () => NpcNameProperties.Jin583, NpcObjectKind.GeneralSlayer, NpcWindow.LegacyQuest, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(584, () => NpcNameProperties.SirLesnar, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(585, () => NpcNameProperties.Scarecrow, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 99999999, 10, 10, 100, 10, 10, 0, 0, 0, 0),
        new(586, () => NpcNameProperties.DevilFairy, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 88, 29000, 408, 443, 315, 587, 195, 0, 0, 0, 0),
        new(587, () => NpcNameProperties.ElementalBeast, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 91, 32000, 435, 465, 340, 550, 185, 0, 0, 0, 0),
        new(588, () => NpcNameProperties.ElementalKnight, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 93, 33000, 455, 510, 370, 590, 220, 0, 0, 0, 0),
        new(589, () => NpcNameProperties.UbaidDevilFairy, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 99, 35000, 520, 555, 395, 750, 235, 0, 0, 0, 0),
        new(590, () => NpcNameProperties.UbaidElementalBeast, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 101, 37500, 540, 575, 430, 830, 240, 0, 0, 0, 0),
        new(591, () => NpcNameProperties.UbaidElementalKnight, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 103, 38500, 570, 600, 455, 860, 255, 0, 0, 0, 0),
        new(592, () => NpcNameProperties.Undine, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 900, 1500, 3600, 2, 1, false, 113, 11100, 600, 635, 515, 950, 315, 0, 0, 0, 0),
        new(593, () => NpcNameProperties.Salamander, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 700, 1800, 3600, 2, 1, false, 113, 10000, 620, 655, 495, 1020, 315, 0, 0, 0, 0),
        new(594, () => NpcNameProperties.Sylphid, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 700, 1800, 3600, 2, 1, false, 113, 9500, 635, 675, 475, 1020, 315, 0, 0, 0, 0),
        new(595, () => NpcNameProperties.Gnome, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 1, 10, 800, 1700, 3600, 2, 1, false, 113, 12000, 590, 635, 545, 960, 295, 0, 0, 0, 0),
        new(596, () => NpcNameProperties.Hellraiser, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 800, 1700, 3600, 2, 1, false, 113, 9000, 600, 630, 475, 1020, 305, 0, 0, 0, 0),
        new(597, () => NpcNameProperties.SummonedSatyros, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 85, 22000, 365, 395, 280, 700, 177, 22, 22, 22, 22),
        new(598, () => NpcNameProperties.FireTower, NpcObjectKind.GeneralDefense, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 3000, 0, 0, 0, 0, 1, 0, 0, 0, 0),
        new(599, () => NpcNameProperties.WaterTower, NpcObjectKind.GeneralDefense, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 3000, 0, 0, 0, 0, 1, 0, 0, 0, 0),
        new(600, () => NpcNameProperties.EarthTower, NpcObjectKind.GeneralDefense, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 3000, 0, 0, 0, 0, 1, 0, 0, 0, 0),
        new(601, () => NpcNameProperties.WindTower, NpcObjectKind.GeneralDefense, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 3000, 0, 0, 0, 0, 1, 0, 0, 0, 0),
        new(602, () => NpcNameProperties.DarknessTower, NpcObjectKind.GeneralDefense, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 3000, 0, 0, 0, 0, 1, 0, 0, 0, 0),
        new(603, () => NpcNameProperties.ArcaBarrier, NpcObjectKind.GeneralDefense, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(604, () => NpcNameProperties.Jin604, NpcObjectKind.GeneralSlayer, NpcWindow.LegacyQuest, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(605, () => NpcNameProperties.MiningAreaSmall, NpcObjectKind.Mine, NpcWindow.None, 0, 0, 0, 0, 0, 10, 1, 1, false, 95, 5, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(606, () => NpcNameProperties.MiningAreaMedium, NpcObjectKind.Mine, NpcWindow.None, 0, 0, 0, 0, 0, 20, 1, 1, false, 100, 5, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(607, () => NpcNameProperties.MiningAreaLarge, NpcObjectKind.Mine, NpcWindow.None, 0, 0, 0, 0, 0, 30, 1, 1, false, 105, 5, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(608, () => NpcNameProperties.DebenterDevilFairy, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 105, 57000, 590, 620, 480, 890, 270, 0, 0, 0, 0),
        new(609, () => NpcNameProperties.DebenterElementalBeast, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 107, 63000, 610, 640, 500, 920, 285, 0, 0, 0, 0),
        new(610, () => NpcNameProperties.DebenterElementalKnight, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 109, 70000, 630, 660, 520, 950, 300, 0, 0, 0, 0),
        new(611, () => NpcNameProperties.Sellihoden, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 900, 1500, 3600, 2, 1, false, 119, 12210, 630, 666, 540, 997, 346, 0, 0, 0, 0),
        new(612, () => NpcNameProperties.Ukanva, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 700, 1800, 3600, 2, 1, false, 119, 11000, 651, 687, 519, 1071, 346, 0, 0, 0, 0),
        new(613, () => NpcNameProperties.Silla, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 700, 1800, 3600, 2, 1, false, 119, 10450, 666, 708, 498, 1071, 346, 0, 0, 0, 0),
        new(614, () => NpcNameProperties.Normus, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 1, 10, 800, 1700, 3600, 2, 1, false, 119, 13200, 619, 666, 572, 1008, 324, 0, 0, 0, 0),
        new(615, () => NpcNameProperties.Muff, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 800, 1700, 3600, 2, 1, false, 119, 10800, 630, 661, 498, 1071, 324, 0, 0, 0, 0),
        new(616, () => NpcNameProperties.BrownPandaTransformationRing616, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 10, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(617, () => NpcNameProperties.PinkPandaTransformationRing, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 10, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(618, () => NpcNameProperties.GmRomeu, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 1, 7, 400, 2000, 10, 2, 1, false, 30, 3500, 70, 90, 30, 160, 20, 0, 0, 0, 0),
        new(619, () => NpcNameProperties.VmNox, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 1, 7, 400, 2000, 10, 2, 1, false, 40, 8000, 132, 135, 75, 225, 60, 1, 1, 1, 1),
        new(620, () => NpcNameProperties.VmRedd, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 1, 7, 400, 2000, 10, 2, 1, false, 54, 20000, 168, 165, 105, 270, 80, 2, 2, 2, 2),
        new(621, () => NpcNameProperties.EvmIza, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 1, 7, 400, 2000, 10, 2, 1, false, 65, 32500, 185, 210, 145, 320, 110, 4, 4, 4, 4),
        new(622, () => NpcNameProperties.VmHail, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 1, 7, 400, 2000, 10, 2, 1, false, 70, 50000, 215, 240, 170, 370, 120, 5, 5, 5, 5),
        new(623, () => NpcNameProperties.VmFast, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 1, 7, 400, 2000, 10, 2, 1, false, 76, 75000, 255, 280, 215, 430, 140, 6, 6, 6, 6),
        new(624, () => NpcNameProperties.GmCeth, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 1, 7, 400, 2000, 10, 2, 1, false, 111, 100000, 300, 345, 245, 480, 190, 7, 7, 7, 7),
        new(625, () => NpcNameProperties.RobotKnightTransformationRing, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 10, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(626, () => NpcNameProperties.MiniRobotTransformationRing, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 10, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(627, () => NpcNameProperties.CursedFireTower, NpcObjectKind.GeneralDefense, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10000000, 0, 0, 600, 0, 600, 0, 0, 0, 0),
        new(628, () => NpcNameProperties.CursedWaterTower, NpcObjectKind.GeneralDefense, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10000000, 0, 0, 600, 0, 600, 0, 0, 0, 0),
        new(629, () => NpcNameProperties.CursedEarthTower, NpcObjectKind.GeneralDefense, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10000000, 0, 0, 600, 0, 600, 0, 0, 0, 0),
        new(630, () => NpcNameProperties.CursedWindTower, NpcObjectKind.GeneralDefense, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10000000, 0, 0, 600, 0, 600, 0, 0, 0, 0),
        new(631, () => NpcNameProperties.CursedDarknessTower, NpcObjectKind.GeneralDefense, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10000000, 0, 0, 600, 0, 600, 0, 0, 0, 0),
        new(632, () => NpcNameProperties.CursedUndine, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 900, 1500, 0, 2, 1, false, 119, 100000, 1, 2000, 600, 1500, 1200, 0, 0, 0, 0),
        new(633, () => NpcNameProperties.CursedSalamander, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 700, 1800, 0, 2, 1, false, 119, 100000, 1, 2000, 600, 1500, 1200, 0, 0, 0, 0),
        new(634, () => NpcNameProperties.CursedSylphid, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 700, 1800, 0, 2, 1, false, 119, 100000, 1, 2000, 600, 1500, 1200, 0, 0, 0, 0),
        new(635, () => NpcNameProperties.CursedGnome, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 1, 10, 800, 1700, 0, 2, 1, false, 119, 100000, 1, 2000, 600, 1500, 1200, 0, 0, 0, 0),
        new(636, () => NpcNameProperties.CursedHellraiser, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 800, 1700, 0, 2, 1, false, 119, 100000, 1, 2000, 600, 1500, 1200, 0, 0, 0, 0),
        new(637, () => NpcNameProperties.CursedSellihoden, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 900, 1500, 0, 2, 1, false, 129, 150000, 1, 2200, 700, 1800, 1500, 0, 0, 0, 0),
        new(638, () => NpcNameProperties.CursedUkanva, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 700, 1800, 0, 2, 1, false, 129, 150000, 1, 2200, 700, 1800, 1500, 0, 0, 0, 0),
        new(639, () => NpcNameProperties.CursedSilla, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 700, 1800, 0, 2, 1, false, 129, 150000, 1, 2200, 700, 1800, 1500, 0, 0, 0, 0),
        new(640, () => NpcNameProperties.CursedNormus, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 1, 10, 800, 1700, 0, 2, 1, false, 129, 150000, 1, 2200, 700, 1800, 1500, 0, 0, 0, 0),
        new(641, () => NpcNameProperties.CursedMuff, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 800, 1700, 0, 2, 1, false, 129, 150000, 1, 2200, 700, 1800, 1500, 0, 0, 0, 0),
        new(642, () => NpcNameProperties.GreatHeavenlyMageTransformationRing, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 10, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(643, () => NpcNameProperties.Mait, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(644, () => NpcNameProperties.ChaosCastle8Warrior, NpcObjectKind.GeneralMonster, NpcWindow.None, 50, 1, 7, 400, 2000, 10, 2, 1, false, 111, 20000, 300, 345, 245, 480, 190, 7, 7, 7, 7),
        new(645, () => NpcNameProperties.ChaosCastle8Ranger, NpcObjectKind.GeneralMonster, NpcWindow.None, 50, 6, 7, 400, 1600, 10, 2, 1, false, 114, 23000, 330, 380, 280, 520, 200, 7, 7, 7, 7),
        new(646, () => NpcNameProperties.BrownPandaTransformationRing646, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 10, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(647, () => NpcNameProperties.GreenSnake, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 0, 0, 100, 0, 120, 1, 1, false, 100, 10000, 0, 0, 100, 0, 100, 254, 254, 254, 254),
        new(648, () => NpcNameProperties.YellowSnake, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 0, 0, 100, 0, 120, 1, 1, false, 100, 10000, 0, 0, 100, 0, 100, 254, 254, 254, 254),
        new(649, () => NpcNameProperties.PurpleSnake, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 0, 0, 100, 0, 120, 1, 1, false, 100, 10000, 0, 0, 100, 0, 100, 254, 254, 254, 254),
        new(650, () => NpcNameProperties.RedSnake, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 0, 0, 100, 0, 120, 1, 1, false, 100, 10000, 0, 0, 100, 0, 100, 254, 254, 254, 254),
        new(651, () => NpcNameProperties.PrivateStoreBulletinBoard, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(652, () => NpcNameProperties.GoldenGoblin652, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 1, 7, 400, 1400, 3600, 2, 1, false, 100, 120000, 100, 200, 200, 500, 300, 0, 0, 0, 0),
        new(653, () => NpcNameProperties.GoldenTitan, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 3, 7, 400, 2000, 0, 2, 1, false, 110, 400000, 300, 400, 300, 2000, 500, 0, 0, 0, 0),
        new(654, () => NpcNameProperties.GoldenTantalos, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 400, 1400, 0, 2, 1, false, 115, 800000, 400, 500, 400, 3000, 600, 0, 0, 0, 0),
        new(655, () => NpcNameProperties.GoldenErohim, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 6, 8, 650, 1600, 0, 2, 1, false, 120, 1200000, 500, 600, 600, 3000, 800, 0, 0, 0, 0),
        new(656, () => NpcNameProperties.GoldenHellMaine, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 5, 10, 600, 2000, 0, 2, 1, false, 125, 3000000, 600, 700, 700, 3000, 1300, 0, 0, 0, 0),
        new(657, () => NpcNameProperties.GoldenKundun, NpcObjectKind.GeneralMonster, NpcWindow.None, 5, 15, 10, 800, 2000, 0, 2, 1, false, 130, 5000000, 700, 800, 800, 3000, 1700, 0, 0, 0, 0),
        new(669, () => NpcNameProperties.Ellin, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(670, () => NpcNameProperties.UrukDevilFairy, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 115, 68000, 730, 760, 630, 1000, 300, 0, 0, 0, 0),
        new(671, () => NpcNameProperties.UrukElementalBeast, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 117, 75000, 770, 800, 650, 1000, 320, 0, 0, 0, 0),
        new(672, () => NpcNameProperties.UrukElementalKnight, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 119, 80000, 810, 840, 680, 1000, 310, 0, 0, 0, 0),
        new(673, () => NpcNameProperties.LordSilvester, NpcObjectKind.GeneralMonster, NpcWindow.None, 1, 2, 7, 500, 1500, 86400, 2, 1, false, 180, 8000000, 5000, 6000, 1400, 6000, 4000, 0, 0, 0, 0),
        new(674, () => NpcNameProperties.MoonRabbit, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 0, 1, 100, 0, 3600, 1, 1, false, 100, 10000, 0, 0, 10, 0, 10, 254, 254, 254, 254),
        new(675, () => NpcNameProperties.PouchOfBlessing, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 0, 1, 100, 0, 3600, 1, 1, false, 100, 10000, 0, 0, 20, 0, 20, 254, 254, 254, 254),
        new(676, () => NpcNameProperties.FireFlameGhost, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 0, 1, 100, 0, 3600, 1, 1, false, 100, 10000, 0, 0, 100, 0, 100, 254, 254, 254, 254),
        new(677, () => NpcNameProperties.GoldenGoblin677, NpcObjectKind.GeneralMonster, NpcWindow.None, 1, 0, 1, 100, 0, 0, 1, 1, false, 100, 10000, 0, 0, 10, 0, 10, 254, 254, 254, 254),
        new(678, () => NpcNameProperties.LordDevilFairy, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 120, 2000000, 2900, 3500, 1000, 1300, 300, 0, 0, 0, 0),
        new(679, () => NpcNameProperties.LordElementalBeast, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 123, 1500000, 1800, 2200, 800, 1000, 650, 0, 0, 0, 0),
        new(680, () => NpcNameProperties.LordElementalKnight, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 2, 7, 500, 1500, 10, 2, 1, false, 127, 300000, 1200, 1700, 500, 1000, 310, 0, 0, 0, 0),
        new(681, () => NpcNameProperties.Evomon, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 2, 10, 800, 2000, 300, 2, 1, false, 1, 500, 30, 50, 20, 10, 300, 254, 254, 254, 254),
        new(682, () => NpcNameProperties.Monica, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(683, () => NpcNameProperties.Marce, NpcObjectKind.GeneralSlayer, NpcWindow.LegacyQuest, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(684, () => NpcNameProperties.Silvia, NpcObjectKind.GeneralSlayer, NpcWindow.LegacyQuest, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(685, () => NpcNameProperties.Izabel, NpcObjectKind.GeneralSlayer, NpcWindow.LegacyQuest, 0, 0, 5, 400, 1500, 10, 0, 0, false, 2, 50, 15, 30, 70, 10, 30, 0, 0, 0, 0),
        new(686, () => NpcNameProperties.SophiaRepair, NpcObjectKind.GeneralSlayer, NpcWindow.LegacyQuest, 0, 0, 5, 400, 1500, 10, 0, 0, false, 20, 1000, 15, 30, 70, 100, 30, 0, 0, 0, 0),
        new(687, () => NpcNameProperties.BoloRepair, NpcObjectKind.GeneralSlayer, NpcWindow.LegacyQuest, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(688, () => NpcNameProperties.Christine, NpcObjectKind.GeneralSlayer, NpcWindow.LegacyQuest, 0, 0, 0, 0, 0, 0, 0, 0, false, 2, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(689, () => NpcNameProperties.FlameTrap, NpcObjectKind.TrapObject, NpcWindow.None, 0, 3, 4, 500, 1000, 3, 1, 0, true, 80, 1000, 5000, 6000, 1400, 6000, 4000, 0, 0, 0, 0),
        new(690, () => NpcNameProperties.SpecialEvomon, NpcObjectKind.GeneralMonster, NpcWindow.None, 6, 7, 10, 800, 2000, 300, 2, 1, false, 1, 24000000, 2120, 5000, 1553, 6000, 4000, 254, 254, 254, 254),
        new(691, () => NpcNameProperties.NewYearHorseGreen, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 0, 0, 100, 0, 120, 1, 1, false, 100, 10000, 0, 0, 100, 0, 100, 254, 254, 254, 254),
        new(692, () => NpcNameProperties.NewYearHorseYellow, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 0, 0, 100, 0, 120, 1, 1, false, 100, 10000, 0, 0, 100, 0, 100, 254, 254, 254, 254),
        new(693, () => NpcNameProperties.NewYearHorseBrown, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 0, 0, 100, 0, 120, 1, 1, false, 100, 10000, 0, 0, 100, 0, 100, 254, 254, 254, 254),
        new(694, () => NpcNameProperties.NewYearHorseBlue, NpcObjectKind.GeneralMonster, NpcWindow.None, 3, 0, 0, 100, 0, 120, 1, 1, false, 100, 10000, 0, 0, 100, 0, 100, 254, 254, 254, 254),
        new(704, () => NpcNameProperties.EvolutionSucceeded, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 220, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(705, () => NpcNameProperties.EvolutionFailed, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 220, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(706, () => NpcNameProperties.DarknessTransformationRing, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 0, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(726, () => NpcNameProperties.GreenGoat, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 110, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(727, () => NpcNameProperties.WhiteGoat, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 110, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(728, () => NpcNameProperties.PurpleGoat, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 110, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
        new(729, () => NpcNameProperties.RedGoat, NpcObjectKind.GeneralSlayer, NpcWindow.None, 0, 0, 0, 0, 0, 0, 0, 0, false, 110, 10, 10, 10, 10, 10, 10, 0, 0, 0, 0),
    };

    /// <summary>
    /// A positional readonly record struct, so equality compares all 24 members, and `with`
    /// expressions create modified copies without touching the original row. Because it is a value
    /// type, reading an element from `All` returns a copy of all 24 fields. Changing that copy does
    /// not change the catalog. The parameter order here is the column order of every row in `All`,
    /// so reordering or inserting a parameter changes what every existing row means.
    /// </summary>
    internal readonly record struct SeasonNineMonsterSpec(
        short Number,
        Expression<Func<string>> NameExpression,
        NpcObjectKind ObjectKind,
        NpcWindow NpcWindow,
        byte MoveRange,
        byte AttackRange,
        short ViewRange,
        int MoveDelayMs,
        int AttackDelayMs,
        int RegenDelaySec,
        byte Attribute,
        int NumberOfMaximumItemDrops,
        bool IsTrap,
        int Level,
        int MaximumHealth,
        int MinimumDamage,
        int MaximumDamage,
        int Defense,
        int AttackRate,
        int DefenseRate,
        int IceResistance,
        int PoisonResistance,
        int LightningResistance,
        int FireResistance)
    {
        /// <summary>
        /// Declaring a property with the parameter's own name makes the language use it instead of
        /// generating one, while equality, `ToString` and deconstruction still include it. The type
        /// is short, so any literal above 32767 fails to compile. The catalog uses values from 580
        /// to 729.
        /// </summary>
        public short Number { get; init; } = Number;
        /// <summary>
        /// Every row passes a parameterless lambda that reads one static property of the aliased
        /// resource class. Because the target is an expression tree, nothing is evaluated when the
        /// row is built. A reader can either compile and invoke the tree to get the text, or
        /// inspect the member access it wraps. Rows 583/604, 616/646 and 652/677 point at
        /// differently suffixed properties, so each row refers to its own entry.
        /// </summary>
        public Expression<Func<string>> NameExpression { get; init; } = NameExpression;
        /// <summary>
        /// The rows use five kinds: GeneralSlayer, GeneralMonster, GeneralDefense, Mine and
        /// TrapObject. Most GeneralSlayer rows carry zero for every movement and timing field and
        /// 10 for every stat.
        /// </summary>
        public NpcObjectKind ObjectKind { get; init; } = ObjectKind;
        /// <summary>
        /// This property has the same name as its enum type, which C# allows; inside the struct,
        /// `NpcWindow.None` still resolves to the enum member. The value is None on every row
        /// except 583, 604 and 683 to 688, which use LegacyQuest.
        /// </summary>
        public NpcWindow NpcWindow { get; init; } = NpcWindow;
        /// <summary>
        /// Stored as a byte, so literals from 0 to 255 convert implicitly and anything larger is a
        /// compile error. Rows use 0 for stationary entries such as towers, mines and slayers, 1
        /// for 673 and 677, 3 to 6 for most monsters, and 50 for rows 644 and 645.
        /// </summary>
        public byte MoveRange { get; init; } = MoveRange;
        /// <summary>
        /// Also a byte. Monster rows use 1 to 7, with 15 on row 657 as the largest. The event rows
        /// 647–650 and 691–694 and the slayers carry 0.
        /// </summary>
        public byte AttackRange { get; init; } = AttackRange;
        /// <summary>
        /// Held as a short. Monster rows use 7, 8 or 10, row 689 uses 4, and rows 674–677 use 1.
        /// The value is zero for every row with a zero MoveRange except 685, 686 and 689.
        /// </summary>
        public short ViewRange { get; init; } = ViewRange;
        /// <summary>
        /// Movers use values from 100 up to 900. With the unit the name gives, 500 means half a
        /// second between steps. Rows with no movement carry 0.
        /// </summary>
        public int MoveDelayMs { get; init; } = MoveDelayMs;
        /// <summary>
        /// Non-zero values range from 1000 to 2000. The event creatures with 254 resistances all
        /// carry 0 here, except 681 and 690, which use 2000.
        /// </summary>
        public int AttackDelayMs { get; init; } = AttackDelayMs;
        /// <summary>
        /// Rows use 0, 3, 10, 20, 30, 120, 300, 3600 and 86400. Taken in seconds as the name says,
        /// 3600 is one hour and 86400, on row 673 only, is 24 hours. Rows 632–641 and 653–657 carry
        /// 0.
        /// </summary>
        public int RegenDelaySec { get; init; } = RegenDelaySec;
        /// <summary>
        /// A byte that holds only 0, 1 or 2 in this table. Most monsters use 2, and event creatures
        /// and mines use 1.
        /// </summary>
        public byte Attribute { get; init; } = Attribute;
        /// <summary>
        /// Declared as int although every row holds 0 or 1. Rows 685, 686 and 689 set it to 0,
        /// while every other monster row sets it to 1.
        /// </summary>
        public int NumberOfMaximumItemDrops { get; init; } = NumberOfMaximumItemDrops;
        /// <summary>
        /// True on row 689 only, the single row whose kind is TrapObject. When adding a trap, both
        /// this flag and the kind have to be set.
        /// </summary>
        public bool IsTrap { get; init; } = IsTrap;
        /// <summary>
        /// Ranges from 0 on row 706 to 220 on rows 704 and 705. Row 673 has 180, the highest among
        /// combat monsters, and rows 681 and 690 have 1.
        /// </summary>
        public int Level { get; init; } = Level;
        /// <summary>
        /// Held as int, whose limit is 2,147,483,647. The largest value here is 99,999,999 on row
        /// 585, so there is room for about 21 times more before a wider type would be needed.
        /// Cursed towers use 10,000,000 and row 690 uses 24,000,000.
        /// </summary>
        public int MaximumHealth { get; init; } = MaximumHealth;
        /// <summary>
        /// Paired with MaximumDamage to give a damage spread. For example, row 586 gives 408 to
        /// 443, a spread of 35. The cursed rows 632–641 set this to 1 against 2000 or 2200, so
        /// their spread is almost the whole range.
        /// </summary>
        public int MinimumDamage { get; init; } = MinimumDamage;
        /// <summary>
        /// Row 673 carries 6000, the highest here. Towers 598–602 and 627–631 set both damage
        /// fields to 0.
        /// </summary>
        public int MaximumDamage { get; init; } = MaximumDamage;
        /// <summary>
        /// Cursed towers and cursed monsters share 600 or 700. Rows 674 and 677 use 10, and row 675
        /// uses 20.
        /// </summary>
        public int Defense { get; init; } = Defense;
        /// <summary>
        /// Row 673 and rows 689–690 have 6000, the highest. Cursed monster rows use 1500 or 1800,
        /// and the plain towers use 0.
        /// </summary>
        public int AttackRate { get; init; } = AttackRate;
        /// <summary>
        /// Plain towers 598–602 use 1, and the cursed towers use 600. Rows 673, 689 and 690 reach
        /// 4000.
        /// </summary>
        public int DefenseRate { get; init; } = DefenseRate;
        /// <summary>
        /// In every row, the four resistance fields hold the same value. The values used are 0 to
        /// 7, 22 on row 597, and 254 on the event rows 647–650, 674–677, 681, 690 and 691–694.
        /// </summary>
        public int IceResistance { get; init; } = IceResistance;
        /// <summary>
        /// Follows the same value as IceResistance in every row. For example, row 623 carries 6 in
        /// all four resistance columns.
        /// </summary>
        public int PoisonResistance { get; init; } = PoisonResistance;
        /// <summary>
        /// Kept equal to the other three resistances in each row. The chaos castle rows 644 and 645
        /// carry 7, as does row 624.
        /// </summary>
        public int LightningResistance { get; init; } = LightningResistance;
        /// <summary>
        /// The last positional parameter, so it is the final column of every row in `All`. A new
        /// parameter added after it would have to be appended to all rows.
        /// </summary>
        public int FireResistance { get; init; } = FireResistance;
    }
}
