using RENVOLOR.GameLogic.NPC;

namespace RENVOLOR.GameLogic.PlugIns
{
    public static class NpcTalkPlugInExtensions
    {
        /// <summary>
        /// Determines whether the specified <see cref="NonPlayerCharacter"/> is the NPC of the specified plug-in.
        /// </summary>
        /// <typeparam name="TPlugIn">
        /// The type of the plug-in.
        /// </typeparam>
        /// <param name="npc">
        /// The npc to check.
        /// </param>
        /// <param name="gameContext">
        /// The game context.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the npc is the NPC of the plug-in; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool IsNpcOf<TPlugIn>(this NonPlayerCharacter npc, IGameContext gameContext)
            where TPlugIn : NpcTalkPlugInBase
        {
            // A null npc yields false before the plug-in manager is queried. Only active talk
            // plug-ins of type TPlugIn or a subtype are checked, and one match is enough.
            return npc != null && gameContext.PlugInManager.GetActivePlugInsOf<IPlayerTalkToNpcPlugIn>().OfType<TPlugIn>().Any(plugIn => plugIn.IsConfiguredNpc(npc));
        }
    }
}
