/*
 * Holds two settable integers: a zen cost defaulting to 1000 and a cooldown defaulting to 5
 * seconds.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands
{
    public sealed class PostChatCommandConfiguration
    {
        public int ZenCost { get; set; } = 1000;

        public int CooldownSeconds { get; set; } = 5;
    }
}
