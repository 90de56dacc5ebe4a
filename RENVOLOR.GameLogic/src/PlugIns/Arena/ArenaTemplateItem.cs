/*
 * Holds the settable values for one arena template item, with no behaviour of its own; each value
 * is a small number or a flag.
 */
namespace RENVOLOR.GameLogic.PlugIns.Arena
{
    public sealed class ArenaTemplateItem
    {
        public byte Slot { get; set; }
        public byte Group { get; set; }
        public short Number { get; set; }
        public byte Level { get; set; }
        public bool Skill { get; set; }
        public bool Luck { get; set; }
        public byte OptionLevel { get; set; }
        public byte ExcellentOptions { get; set; }
        public byte Durability { get; set; }
    }
}
