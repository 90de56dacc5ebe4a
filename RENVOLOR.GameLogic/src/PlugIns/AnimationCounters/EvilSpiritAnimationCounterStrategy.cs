/*
 * Registers a strategy plug-in keyed to skill number 9 that counts every animation counter, zero
 * included, while keeping the base rule that a hit's own counter is used unchanged.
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
    [Display(Name = nameof(PlugInResources.EvilSpiritAnimationCounterStrategy_Name), Description = nameof(PlugInResources.EvilSpiritAnimationCounterStrategy_Description), ResourceType = typeof(PlugInResources))]
    [Guid("CDACDEBF-C2FF-466C-A926-4A76DA2A2DDB")]
    public class EvilSpiritAnimationCounterStrategy : SkillAnimationCounterStrategyBase
    {
        internal const short SkillNumber = 9;

        public override short Key => SkillNumber;

        /// <summary>
        /// Overrides the base rule of counter &gt; 0, so a counter of 0 also counts.
        /// </summary>
        public override bool IsAnimationCounted(byte animationCounter)
        {
            return true;
        }
    }
}
