/*
 * Records a mini-game type and level together with a chance and a list of item keys.
 */
namespace RENVOLOR.GameLogic.ServerImporter;

public sealed class BackupEventReward
{
    public int MiniGameType { get; set; }
    public byte Level { get; set; }
    public double Chance { get; set; }
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<string> ItemKeys { get; set; } = [];
}
