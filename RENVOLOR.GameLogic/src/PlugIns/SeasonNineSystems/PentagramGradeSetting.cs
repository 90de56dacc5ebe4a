/*
 * A configured grade for one pentagram item number.
 */
namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

public sealed class PentagramGradeSetting
{
    public short PentagramNumber { get; set; }
    public byte Grade { get; set; }
}
