using System.Runtime.InteropServices;
namespace RENVOLOR.GameLogic.PlugIns.AnimationCounters;

/// <summary>
/// Plugins which describe how the game client counts the animations of specific skills.
/// </summary>
[PlugInPoint("Skill animation counter strategies", "Plugins which describe how the game client counts the animations of specific skills.")]
[GuidAttribute("09DE8B97-7398-4AC6-8981-5E3D9AB77C9E")]
public interface ISkillAnimationCounterStrategy : IStrategyPlugIn<short>
{
    /// <summary>
    /// Gets a value indicating whether the counter of an animation is counted by the game client or not.
    /// </summary>
    /// <param name="animationCounter">The counter of the animation.</param>
    bool IsAnimationCounted(byte animationCounter);

    /// <summary>
    /// Gets the counter of the animation of the hit.
    /// </summary>
    /// <param name="animationCounterOfHit">The counter of the animation of the hit.</param>
    /// <param name="lastAnimationCounter">The counter of the previous animation.</param>
    byte GetAnimationCounterOfHit(byte animationCounterOfHit, byte lastAnimationCounter);
}
