using System.Diagnostics.CodeAnalysis;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Pathfinding;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlayerActions.Skills;

/// <summary>
/// Schedules and re-validates the projectile hits of an area skill.
/// </summary>
public sealed class DeferredHitScheduler
{
    /// <summary>
    /// Tiles by which a deferred landing may drift from the cast frustum.
    /// </summary>
    private const int DeferredLandingSlack = 2;

    /// <summary>
    /// Caster.
    /// </summary>
    private readonly Player _player;

    /// <summary>
    /// Entry of the area skill.
    /// </summary>
    private readonly SkillEntry _skillEntry;

    /// <summary>
    /// Area skill.
    /// </summary>
    private readonly Skill _skill;

    /// <summary>
    /// Area skill settings.
    /// </summary>
    private readonly AreaSkillSettings _settings;

    /// <summary>
    /// Center of the target area of the cast.
    /// </summary>
    private readonly Point _targetAreaCenter;

    /// <summary>
    /// Rotation of the skill direction corresponding to the cast.
    /// </summary>
    private readonly byte _rotation;

    /// <summary>
    /// Identifier of the target aimed at directly by the cast, or 0.
    /// </summary>
    private readonly ushort _extraTargetId;

    /// <summary>
    /// Delegate applying one skill hit on a target.
    /// </summary>
    private readonly Func<IAttackable, ValueTask> _applyHitAsync;

    /// <summary>
    /// Origin frozen at cast time, do not observe the caster object after that.
    /// </summary>
    private readonly SkillCasterOrigin _origin;

    /// <summary>
    /// Lane filter of the skill, or null when the projectiles are centered.
    /// </summary>
    private readonly FrustumBasedTargetFilter? _laneFilter;

    /// <summary>
    /// Number of projectiles fired after the primary one.
    /// </summary>
    private readonly int _extraProjectiles;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeferredHitScheduler"/> class.
    /// </summary>
    /// <param name="player">
    /// Caster.
    /// </param>
    /// <param name="skillEntry">
    /// Entry of the area skill.
    /// </param>
    /// <param name="skill">
    /// Area skill.
    /// </param>
    /// <param name="settings">
    /// Area skill settings.
    /// </param>
    /// <param name="targetAreaCenter">
    /// Center of the target area of the cast.
    /// </param>
    /// <param name="rotation">
    /// Rotation of the skill direction corresponding to the cast.
    /// </param>
    /// <param name="extraTargetId">
    /// Identifier of the target aimed at directly by the cast, or 0.
    /// </param>
    /// <param name="extraProjectiles">
    /// Number of projectiles fired after the primary one.
    /// </param>
    /// <param name="applyHitAsync">
    /// Delegate applying one skill hit on a target.
    /// </param>
    public DeferredHitScheduler(
        Player player,
        SkillEntry skillEntry,
        Skill skill,
        AreaSkillSettings settings,
        Point targetAreaCenter,
        byte rotation,
        ushort extraTargetId,
        int extraProjectiles,
        Func<IAttackable, ValueTask> applyHitAsync)
    {
        _player = player;
        _skillEntry = skillEntry;
        _skill = skill;
        _settings = settings;
        _targetAreaCenter = targetAreaCenter;
        _rotation = rotation;
        _extraTargetId = extraTargetId;
        _extraProjectiles = extraProjectiles;
        _applyHitAsync = applyHitAsync;
        // The caster's position and map are captured once here. Later range checks use this
        // snapshot, so a caster moving after the cast does not shift where hits land.
        _origin = new SkillCasterOrigin(player.Position, player.CurrentMap);
        // Without the frustum filter, or with null settings, no lane check is made.
        _laneFilter = settings is { UseFrustumFilter: true } 
            ? AreaSkillTargetSelector.GetLaneFilter(settings)
            : null;
    }

    /// <summary>
    /// Applies or schedules one skill hit on a target.
    /// </summary>
    /// <param name="target">
    /// Target of the hit.
    /// </param>
    /// <param name="attackDelay">
    /// Delay before the hit, or zero to hit immediately.
    /// </param>
    /// <param name="projectileIndex">
    /// Lane index of the projectile the target was aimed through.
    /// </param>
    /// <returns>
    /// Task.
    /// </returns>
    public async ValueTask DeliverHitAsync(IAttackable target, TimeSpan attackDelay, int projectileIndex)
    {
        // Immediate hits only check safezone and activity. The map, area and lane checks in
        // IsTargetValid run only for delayed hits.
        if (attackDelay == TimeSpan.Zero)
        {
            if (!target.IsAtSafezone() && target.IsActive())
            {
                await _applyHitAsync(target).ConfigureAwait(false);
            }
        }
        else
        {
            // The call is not awaited, so the caller returns at once and the hit runs on the
            // thread pool.
            ScheduleHit(target, attackDelay, projectileIndex);
        }
    }

    /// <summary>
    /// Schedules the wavefront sweeps triggered by a distance-based delay.
    /// The targets already hit by the immediate round are excluded.
    /// </summary>
    /// <param name="excludedIds">
    /// Identifiers of the targets already hit by the immediate round.
    /// </param>
    /// <param name="attackRound">
    /// 0-based index of the casting round being scheduled.
    /// </param>
    /// <param name="remainingAttacks">
    /// Attacks budget left.
    /// </param>
    /// <param name="roundDelay">
    /// Delay separating this round from the previous one.
    /// </param>
    public void ScheduleWavefrontSweeps(
        HashSet<ushort> excludedIds,
        int attackRound,
        int remainingAttacks,
        TimeSpan roundDelay)
    {
        // A budget of zero or less schedules nothing.
        if (remainingAttacks <= 0)
        {
            return;
        }

        var ticks = CollectWavefrontTicks(excludedIds, attackRound, remainingAttacks, roundDelay);
        // The list is empty when every tick had a zero delay, and then no background task is
        // started.
        if (ticks.Count == 0)
        {
            return;
        }

        // The task is not awaited. RunWavefrontSweepAsync logs its own exceptions.
        _ = Task.Run(() => RunWavefrontSweepAsync(ticks, remainingAttacks));
    }

    /// <summary>
    /// Gets the number of projectiles fired after the primary one.
    /// </summary>
    /// <param name="player">
    /// Caster.
    /// </param>
    /// <param name="skillEntry">
    /// Entry of the area skill.
    /// </param>
    /// <param name="settings">
    /// Area skill settings.
    /// </param>
    /// <returns>
    /// Number of extra projectiles.
    /// </returns>
    internal static int GetExtraProjectiles(Player player, SkillEntry skillEntry, AreaSkillSettings settings)
    {
        // Extra projectiles only count for frustum-filtered skills firing more than one
        // projectile. Null settings also give 0.
        if (settings is not { UseFrustumFilter: true, ProjectileCount: > 1 })
        {
            return 0;
        }

        var skillAttributes = skillEntry.EnsureSkillAttributes(player.Attributes);
        // The attribute value is truncated to an int, e.g. 2.7 gives 2 extra projectiles.
        return skillAttributes is null ? 0 : (int)skillAttributes[Stats.SkillExtraProjectiles];
    }

    /// <summary>
    /// Collects the wavefront ticks applying one sweep at a time, one ring of
    /// distance per tick, outward from the caster.
    /// </summary>
    /// <param name="excludedIds">Identifiers of the targets already hit immediately.</param>
    /// <param name="attackRound">0-based index of the casting round being scheduled.</param>
    /// <param name="remainingAttacks">Attacks budget left.</param>
    /// <param name="roundDelay">Delay separating this round from the previous one.</param>
    /// <returns>Ordered list of wavefront ticks.</returns>
    private List<WavefrontTick> CollectWavefrontTicks(
        HashSet<ushort> excludedIds,
        int attackRound,
        int remainingAttacks,
        TimeSpan roundDelay)
    {
        var originalRange = AreaSkillTargetSelector.GetQueryCenterAndRange(_origin.Position, _targetAreaCenter, _skill).Range;
        var delayPerOneDistance = _settings.DelayPerOneDistance;
        // With a per-distance delay there is one tick per unit of range, at least one. Otherwise a
        // single tick covers every distance.
        var tickCount = delayPerOneDistance > TimeSpan.Zero ? Math.Max(originalRange, 1) : 1;
        // One state is shared by all ticks of this sweep, so the budget and the once-per-target
        // rule span every ring.
        var state = new SweepState();
        var ticks = new List<WavefrontTick>();

        for (var tick = 1; tick <= tickCount; tick++)
        {
            // Each tick covers the ring (tick - 1, tick]. Example: range 3, 100 ms per distance
            // and a 500 ms round delay give rings (0,1], (1,2] and (2,3] at 600, 700 and 800 ms.
            var minDistance = delayPerOneDistance > TimeSpan.Zero ? tick - 1 : 0d;
            var maxDistance = delayPerOneDistance > TimeSpan.Zero ? tick : double.MaxValue;
            var delay = delayPerOneDistance > TimeSpan.Zero ? roundDelay + delayPerOneDistance * tick : roundDelay;
            // A zero delay only occurs without a per-distance delay and with no round delay. That
            // tick is dropped.
            if (delay == TimeSpan.Zero)
            {
                continue;
            }

            ticks.Add(new WavefrontTick(
                excludedIds,
                state,
                attackRound,
                remainingAttacks,
                minDistance,
                maxDistance,
                delay));
        }

        return ticks;
    }

    /// <summary>
    /// Runs the wavefront ticks of one sweep, stopping as soon as the budget of the sweep is
    /// consumed. The delay of each tick is measured from the beginning of the sweep.
    /// </summary>
    /// <param name="ticks">Ordered list of wavefront ticks.</param>
    /// <param name="remainingAttacks">Attacks budget left at the moment of the casting.</param>
    /// <returns>Task.</returns>
    private async Task RunWavefrontSweepAsync(List<WavefrontTick> ticks, int remainingAttacks)
    {
        try
        {
            var previousDelay = TimeSpan.Zero;
            foreach (var tick in ticks)
            {
                // This is checked before waiting, so a sweep whose budget is used up stops without
                // sleeping through the remaining rings.
                if (tick.State.IsExhausted(remainingAttacks))
                {
                    break;
                }

                // Tick delays are measured from the start of the sweep, so only the difference is
                // awaited. For example, ticks at 600 and 700 ms wait 600 ms and then 100 ms. Time
                // spent applying a tick adds to that, so later ticks land slightly later.
                await Task.Delay(tick.Delay - previousDelay).ConfigureAwait(false);
                previousDelay = tick.Delay;
                await ApplyWavefrontTickAsync(tick).ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            // An exception ends the whole sweep, and the remaining ticks are not applied.
            _player.Logger.LogError(ex, "Error during area skill wavefront sweep.");
        }
    }

    /// <summary>
    /// Schedules the application of a hit of the cast after a delay.
    /// </summary>
    /// <param name="target">
    /// Target of the hit.
    /// </param>
    /// <param name="delay">
    /// Delay before the hit lands.
    /// </param>
    /// <param name="projectileIndex">
    /// Lane index of the projectile the target was aimed through.
    /// </param>
    private void ScheduleHit(IAttackable target, TimeSpan delay, int projectileIndex)
    {
        _ = Task.Run(async () =>
        {
            try
            {
                // Each scheduled hit waits on its own and nothing cancels it, so
                // ApplyDeferredHitAsync re-validates everything when it lands.
                await Task.Delay(delay).ConfigureAwait(false);
                await ApplyDeferredHitAsync(target, projectileIndex).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _player.Logger.LogError(ex, "Error during deferred area skill hit.");
            }
        });
    }

    /// <summary>
    /// Applies a deferred hit of the cast on a target if it is still within the effective area.
    /// Between the cast and the deferred landing, the target may have moved out of the area
    /// or left the map.
    /// </summary>
    /// <param name="target">
    /// Target of the hit.
    /// </param>
    /// <param name="projectileIndex">
    /// Lane index of the projectile the target was aimed through.
    /// </param>
    /// <returns>
    /// Task.
    /// </returns>
    private async ValueTask ApplyDeferredHitAsync(IAttackable target, int projectileIndex)
    {
        if (!CanExecute(out var skill) || !IsTargetValid(target, skill, projectileIndex))
        {
            return;
        }

        await _applyHitAsync(target).ConfigureAwait(false);
    }

    /// <summary>
    /// Checks if a target is still attackable and within the effective area of the cast.
    /// The target is measured from the stored origin, never from the caster reference.
    /// </summary>
    /// <param name="target">
    /// Target to check.
    /// </param>
    /// <param name="skill">
    /// Area skill.
    /// </param>
    /// <param name="projectileIndex">
    /// Lane index of the projectile the target was aimed through.
    /// </param>
    /// <returns>
    /// True if the target is still attackable and within the effective area, false otherwise.
    /// </returns>
    private bool IsTargetValid(IAttackable target, Skill skill, int projectileIndex)
    {
        // The target's map is compared with the caster's current map. CanExecute already requires
        // that map to equal the map at cast time.
        if (target.CurrentMap == null || target.CurrentMap != _player.CurrentMap)
        {
            LogDrop(skill, target, "different map");
            return false;
        }

        // The target may have died, entered a safezone or gone inactive during the delay.
        if (!target.IsAlive || target.IsAtSafezone() || !target.IsActive())
        {
            LogDrop(skill, target, "inactive");
            return false;
        }

        if (!target.CheckSkillTargetRestrictions(_player, skill))
        {
            LogDrop(skill, target, "target restriction");
            return false;
        }

        // An effect range of zero or less falls back to the skill range.
        var effectRange = _settings.EffectRange > 0 ? _settings.EffectRange : skill.Range;
        // Only one geometric check applies, in this order: the directly aimed target, the target
        // area, the projectile lane, then the plain range from the origin.
        if (target.Id == _extraTargetId)
        {
            // The directly aimed target may be DeferredLandingSlack tiles beyond the effect range,
            // e.g. an effect range of 5 accepts up to 7 from the cast origin.
            if (!_origin.IsInRange(target, effectRange + DeferredLandingSlack))
            {
                LogDrop(skill, target, "extra target out of range");
                return false;
            }
        }
        else if (_settings.UseTargetAreaFilter)
        {
            // This is measured from the area center, not the caster. The radius is half the
            // diameter and its edge is excluded, so a diameter of 6 needs a distance below 3.
            if (target.GetDistanceTo(_targetAreaCenter) >= _settings.TargetAreaDiameter * 0.5f)
            {
                LogDrop(skill, target, "left target area");
                return false;
            }
        }
        else if (_laneFilter is { } laneFilter)
        {
            // Lateral band per lane: projectile lanes must not cover each other,
            // and a mover must not enter a lane it was not aimed through.
            if (!laneFilter.IsTargetWithinBounds(_origin, target, _rotation, projectileIndex, _extraProjectiles))
            {
                LogDrop(skill, target, "left projectile lane");
                return false;
            }
        }
        else if (!target.IsInRange(_origin.Position, effectRange))
        {
            LogDrop(skill, target, "out of range");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks if the cast can still be applied on the recorded map.
    /// </summary>
    /// <param name="skill">
    /// Area skill.
    /// </param>
    /// <returns>
    /// True if the cast can still be applied, false otherwise.
    /// </returns>
    private bool CanExecute([NotNullWhen(true)] out Skill? skill)
    {
        skill = _skillEntry.Skill;
        // Losing the skill or the caster's death stops every pending hit of this cast from
        // applying.
        if (skill == null || !_player.IsAlive)
        {
            return false;
        }

        var origin = _origin.CurrentMap;
        // The caster must still be on the map of the cast, so a map change stops the remaining
        // hits.
        return origin != null && _player.CurrentMap != null && _player.CurrentMap == origin;
    }

    /// <summary>
    /// Logs a hit dropped while the cast was still there but the target is not attackable anymore.
    /// </summary>
    /// <param name="skill">
    /// Area skill.
    /// </param>
    /// <param name="target">
    /// Target dropped.
    /// </param>
    /// <param name="reason">
    /// Reason why the target is not attackable anymore.
    /// </param>
    private void LogDrop(Skill skill, IAttackable target, string reason) =>
        _player.Logger.LogDebug("Deferred hit dropped: skill={Skill}, target={TargetId}, reason={Reason}", skill.Name, target.Id, reason);

    /// <summary>
    /// Applies the hits of one wavefront tick on the targets within its ring of distance,
    /// with a hit chance decaying by distance once the minimum number of hits is reached.
    /// </summary>
    /// <param name="tick">Wavefront tick to apply.</param>
    /// <returns>Task.</returns>
    private async ValueTask ApplyWavefrontTickAsync(WavefrontTick tick)
    {
        if (!CanExecute(out var skill))
        {
            return;
        }

        // This exits early, before the area query, when the budget is already used.
        if (tick.State.IsExhausted(tick.RemainingAttacks))
        {
            return;
        }

        // The wavefront sweeps the whole scan area of the skill, not only the direct line.
        var queryValues = AreaSkillTargetSelector.GetQueryCenterAndRange(_origin.Position, _targetAreaCenter, skill);
        var queryCenter = queryValues.Center;
        var originalRange = queryValues.Range;
        var queryOrigin = _origin.CurrentMap;
        if (queryOrigin == null)
        {
            return;
        }

        // The query covers the whole scan area. The ring filter below narrows it to this tick.
        var candidates = queryOrigin.GetAttackablesInRange(queryCenter, originalRange)
            .WhereAttackableByDefault(_player, skill);

        foreach (var target in candidates)
        {
            if (tick.ExcludedIds.Contains(target.Id) || !target.IsAlive)
            {
                continue;
            }

            // Rings are measured from the frozen cast origin, not from the query center.
            var distance = _origin.Position.EuclideanDistanceTo(target.Position);
            // A target exactly at MinDistance belongs to the previous ring, so each distance falls
            // in exactly one ring.
            if (distance <= tick.MinDistance || distance > tick.MaxDistance)
            {
                continue;
            }

            // The sweep covers every projectile lane, so a target in any lane is accepted.
            var isInAnyLane = false;
            for (var lane = 0; lane <= _extraProjectiles && !isInAnyLane; lane++)
            {
                isInAnyLane = IsTargetValid(target, skill, lane);
            }

            if (!isInAnyLane)
            {
                continue;
            }

            // Rounds before MinimumNumberOfHitsPerTarget always hit. Later rounds decay with
            // distance, e.g. a multiplier of 0.9 at distance 3 gives 0.729. A multiplier of 1 or
            // more always hits.
            var hitChance = tick.AttackRound >= _settings.MinimumNumberOfHitsPerTarget
                ? Math.Pow(_settings.HitChancePerDistanceMultiplier, distance)
                : 1d;

            if (hitChance < 1d && !Rand.NextRandomBool(hitChance))
            {
                continue;
            }

            // The claim comes before the hit. A target already hit in an inner ring of this sweep
            // is skipped, and the budget is never exceeded even when the hit itself fails.
            if (tick.State.TryClaim(target.Id, tick.RemainingAttacks))
            {
                await _applyHitAsync(target).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Frozen location of the caster at cast time, so the deferred runner never
    /// queries the caster for targets.
    /// </summary>
    private sealed class SkillCasterOrigin(Point position, GameMap? map) : ILocateable
    {
        /// <summary>
        /// Gets the identifier, always 0.
        /// </summary>
        public ushort Id => 0;

        /// <summary>
        /// Map: the one of the caster at cast time.
        /// </summary>
        public GameMap? CurrentMap { get; } = map;

        /// <summary>
        /// Position frozen at cast time.
        /// </summary>
        public Point Position { get; set; } = position;
    }

    /// <summary>
    /// Shared state of one sweep: the hit cap and the already hit targets.
    /// A target can only be hit once per sweep, for every tick of the wavefront.
    /// </summary>
    private sealed class SweepState
    {
        /// <summary>
        /// Synchronization of the hit cap and the already hit targets.
        /// </summary>
        private readonly object _syncRoot = new();

        /// <summary>
        /// Identifiers of the targets already hit during this sweep.
        /// </summary>
        private readonly HashSet<ushort> _hitIds = [];

        /// <summary>
        /// Hits already applied during this sweep.
        /// </summary>
        private int _hits;

        /// <summary>
        /// Checks if this sweep already landed as many hits as its remaining budget.
        /// </summary>
        /// <param name="remainingAttacks">
        /// Attacks budget left at the moment of the casting.
        /// </param>
        /// <returns>
        /// True if the sweep is complete, false otherwise.
        /// </returns>
        public bool IsExhausted(int remainingAttacks)
        {
            lock (_syncRoot)
            {
                // A budget of zero or less counts as exhausted from the start.
                return _hits >= remainingAttacks;
            }
        }

        /// <summary>
        /// Claims the next hit of the sweep on a target.
        /// </summary>
        /// <param name="targetId">
        /// Identifier of the target to claim.
        /// </param>
        /// <param name="remainingAttacks">
        /// Attacks budget left at the moment of the casting.
        /// </param>
        /// <returns>
        /// True if the hit was claimed, false otherwise.
        /// </returns>
        public bool TryClaim(ushort targetId, int remainingAttacks)
        {
            lock (_syncRoot)
            {
                // The budget check and the insertion happen under one lock, so concurrent claims
                // cannot pass the cap. Because of the short circuit, a refused claim does not
                // record the id, and a duplicate id returns false without using budget.
                if (_hits >= remainingAttacks || !_hitIds.Add(targetId))
                {
                    return false;
                }

                _hits++;
                return true;
            }
        }
    }

    /// <summary>
    /// One tick of a wavefront sweep, covering one ring of distance around the caster.
    /// </summary>
    /// <param name="ExcludedIds">Identifiers of the targets already hit by the immediate round.</param>
    /// <param name="State">Shared hit cap and already hit targets.</param>
    /// <param name="AttackRound">0-based index of the casting round being scheduled.</param>
    /// <param name="RemainingAttacks">Attacks budget left at the moment of the casting.</param>
    /// <param name="MinDistance">Exclusive lower bound of the euclidean distance to the caster covered by the tick.</param>
    /// <param name="MaxDistance">Inclusive upper bound of the euclidean distance to the caster covered by the tick.</param>
    /// <param name="Delay">Delay of the tick measured from the beginning of the sweep.</param>
    private sealed record WavefrontTick(
        HashSet<ushort> ExcludedIds,
        SweepState State,
        int AttackRound,
        int RemainingAttacks,
        double MinDistance,
        double MaxDistance,
        TimeSpan Delay);
}
