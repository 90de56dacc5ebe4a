/*
 * Registers a strategy plug-in keyed to skill number 8 that overrides both base rules: every
 * counter, zero included, is counted.
 */
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.AnimationCounters
{
    [PlugIn]
    [Display(Name = nameof(PlugInResources.TwisterAnimationCounterStrategy_Name), Description = nameof(PlugInResources.TwisterAnimationCounterStrategy_Description), ResourceType = typeof(PlugInResources))]
    [Guid("DABF3A3F-7ED4-49C0-AA14-11DFAA06811B")]
    public class TwisterAnimationCounterStrategy : SkillAnimationCounterStrategyBase
    {
        internal const short SkillNumber = 8;

        public override short Key => SkillNumber;

        /// <summary>
        /// Unlike the base rule of counter &gt; 0, a counter of 0 also counts.
        /// </summary>
        public override bool IsAnimationCounted(byte animationCounter)
        {
            return true;
        }

        /// <summary>
        /// A hit with counter 0 takes lastAnimationCounter, so (0, 7) gives 7 and (2, 7) gives 2.
        /// </summary>
        public override byte GetAnimationCounterOfHit(byte animationCounterOfHit, byte lastAnimationCounter)
        {
            return animationCounterOfHit != 0 ? animationCounterOfHit : lastAnimationCounter;
        }
    }
}
