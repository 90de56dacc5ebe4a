/*
 * Registers a strategy plug-in keyed to skill number 235 that keeps the base counting rule but
 * lets a hit without its own animation counter borrow the previous one.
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
    [Display(Name = nameof(PlugInResources.MultiShotAnimationCounterStrategy_Name), Description = nameof(PlugInResources.MultiShotAnimationCounterStrategy_Description), ResourceType = typeof(PlugInResources))]
    [Guid("38EFC180-911C-4AE5-B423-EB7712527ADB")]
    public class MultiShotAnimationCounterStrategy : SkillAnimationCounterStrategyBase
    {
        internal const short SkillNumber = 235;

        public override short Key => SkillNumber;

        public override byte GetAnimationCounterOfHit(byte animationCounterOfHit, byte lastAnimationCounter)
        {
            // A zero counter on the hit falls back to the last counter: (0, 5) gives 5, while (3,
            // 5) gives 3.
            return animationCounterOfHit != 0 ? animationCounterOfHit : lastAnimationCounter;
        }
    }
}
