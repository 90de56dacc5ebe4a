/*
 * Value record identifying an item by group and number, with defaulted level, luck and option
 * settings.
 */
namespace RENVOLOR.Interfaces;

public sealed record ItemSpecification(byte Group, short Number, byte Level = 0,
    bool Skill = false, bool Luck = false, byte OptionLevel = 0,
    byte ExcellentOptions = 0, byte AncientSet = 0, byte AncientBonusLevel = 1);
