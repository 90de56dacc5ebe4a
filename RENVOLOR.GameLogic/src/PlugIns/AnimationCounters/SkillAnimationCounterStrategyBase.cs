/*
 * Supplies default animation-counter rules for strategies keyed by a short skill number: a counter
 * counts only when above zero, and a hit's own counter is used as is.
 */
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.AnimationCounters
{
    public abstract class SkillAnimationCounterStrategyBase : ISkillAnimationCounterStrategy, IStrategyPlugIn<short>
    {
        public abstract short Key { get; }

        public virtual bool IsAnimationCounted(byte animationCounter)
        {
            return animationCounter > 0;
        }

        /// <summary>
        /// The last counter is ignored here; subclasses may fall back to it.
        /// </summary>
        public virtual byte GetAnimationCounterOfHit(byte animationCounterOfHit, byte lastAnimationCounter)
        {
            return animationCounterOfHit;
        }
    }
}
