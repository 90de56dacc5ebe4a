/*
 * Maps a monster number to its pentagram element.
 */
namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

public sealed class PentagramMonsterElement
{
    public int MonsterNumber { get; set; }
    public PentagramElement Element { get; set; }
}
