/*
 * Pushes a living, movable target away from the attacker after it is hit by this area skill, with
 * the chance given by the attacker's MasteryMoveTargetChance attribute. The push follows the
 * direction from attacker to target and advances cell by cell, up to two cells, stopping early at
 * terrain the target may not enter.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlayerActions.Skills;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;


namespace RENVOLOR.GameLogic.PlayerActions.Skills;

/// <summary>
/// Represents the plug-in for the pollution skill.
/// </summary>
[PlugIn]
[Display(ResourceType = typeof(PlugInResources),
         Name = nameof(PlugInResources.PollutionSkillPlugIn_Name),
         Description = nameof(PlugInResources.PollutionSkillPlugIn_Description))]
[Guid("97BE0BFD-C55C-4E68-9B2D-12156825481A")]
public class PollutionSkillPlugIn : IAreaSkillPlugIn
{
    /// <summary>
    /// Gets the key of the plug-in which associates it with the right objects.
    /// </summary>
    /// <value>
    /// The key of the plug-in.
    /// </value>
    public short Key => 225;

    /// <summary>
    /// Called when a target was attacked with the skill execution.
    /// </summary>
    public async ValueTask AfterTargetGotAttackedAsync(IAttacker attacker, IAttackable target, SkillEntry skillEntry,
                                                       Pathfinding.Point targetAreaCenter, HitInfo? hitInfo)
    {
        // The random chance is checked last, so no roll is made for targets that cannot be moved.
        if (target is IMovable

         && target.IsAlive

         && target.CurrentMap != null

         && Rand.NextRandomBool(attacker.Attributes[Stats.MasteryMoveTargetChance]))
        {
            Pathfinding.Point attackerPosition = attacker.Position,  currentPosition = target.Position;
            var moveDirection = attackerPosition.GetDirectionTo(currentPosition);

            // When no direction can be derived from the two positions, a random direction between
            // RightUp and LeftUp is used instead, so the push still happens.
            if (moveDirection == Direction.NotDefined)
            {
                moveDirection = (Direction)Rand.NextInt((int)Direction.RightUp,
                                                        (int)Direction.LeftUp + 1);
            }

            const int moreThenOneStep = 2;
            // Each cell is checked before stepping, so the target moves zero, one or two cells; if
            // only the second cell is blocked, it moves one.
            for (var i = 0; i < moreThenOneStep; i++)
            {
                Pathfinding.Point nextStep = currentPosition.CalculateTargetPoint(moveDirection);
                // Non-player characters are kept out of safe zones, while players may be pushed
                // into them.
                if (!target.CurrentMap.Terrain.WalkMap[nextStep.X, nextStep.Y] || target is RENVOLOR.GameLogic.NPC.NonPlayerCharacter && target.CurrentMap.Terrain.SafezoneMap[nextStep.X, nextStep.Y])
                {
                    break;
                }

                currentPosition = nextStep;
            }

            // This move is also sent when no step was taken, with the target's unchanged position.
            await ((IMovable)target).MoveAsync(currentPosition).ConfigureAwait(false);
        }
    }
}
