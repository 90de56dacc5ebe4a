using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Pathfinding;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.NPC;

/// <summary>
/// A monster: walks and attacks as its intelligence decides, drops items through the drop generator when a
/// player kills it, and respawns in its spawn area if the area spawns automatically.
/// </summary>
public sealed class Monster : AttackableNpcBase, IMovable, ISupportWalk, IDisposable
{
    private static readonly TimeSpan DefaultMoveDelay = TimeSpan.FromMilliseconds(400);

    private readonly IDropGenerator dropGenerator;

    private readonly INpcIntelligence intelligence;

    private readonly IObjectPool<PathFinder> pathFinderPool;

    private CancellationTokenSource? walkCancellation;

    private CancellationTokenSource? respawnCancellation;

    /// <summary>
    /// Initializes a new instance of the <see cref="Monster"/> class.
    /// </summary>
    /// <param name="spawnInfo">The spawn area.</param>
    /// <param name="stats">The definition of the monster.</param>
    /// <param name="map">The map.</param>
    /// <param name="dropGenerator">The drop generator.</param>
    /// <param name="npcIntelligence">The intelligence.</param>
    /// <param name="plugInManager">The plug-in manager.</param>
    /// <param name="pathFinderPool">The pool of the path finders.</param>
    /// <param name="genericAttributeSystem">The attribute system; if <c>null</c>, one is built from the definition.</param>
    public Monster(MonsterSpawnArea spawnInfo, MonsterDefinition stats, GameMap map, IDropGenerator dropGenerator, INpcIntelligence npcIntelligence, PlugInManager plugInManager, IObjectPool<PathFinder> pathFinderPool, IAttributeSystem? genericAttributeSystem = null)
        : base(spawnInfo, stats, map, genericAttributeSystem, plugInManager)
    {
        this.dropGenerator = dropGenerator;
        this.intelligence = npcIntelligence;
        this.pathFinderPool = pathFinderPool;
        npcIntelligence.Npc = this;
    }

    /// <summary>
    /// Gets or sets the player who summoned the monster, if it was summoned.
    /// </summary>
    public Player? SummonedBy { get; set; }

    /// <inheritdoc />
    public override INpcIntelligence Intelligence => this.intelligence;

    /// <inheritdoc />
    public bool IsWalking => this.walkCancellation is not null;

    /// <summary>
    /// Gets a value indicating whether the monster comes back in its spawn area after it died.
    /// </summary>
    public bool Respawns => this.SummonedBy is null
        && this.SpawnArea.SpawnTrigger is SpawnTrigger.Automatic or SpawnTrigger.AutomaticDuringMapInitialization or SpawnTrigger.NotSpecified;

    /// <summary>
    /// Is called after the monster was added to its map: starts its intelligence.
    /// </summary>
    public void OnSpawn()
    {
        this.intelligence.Start();
    }

    /// <inheritdoc />
    public async ValueTask MoveAsync(Point target)
    {
        await this.StopWalkingAsync().ConfigureAwait(false);
        this.Position = target;
        this.PlugInManager?.GetPlugInPoint<IAttackableMovedPlugIn>()?.AttackableMoved(this);
    }

    /// <summary>
    /// Walks step by step to the target, on a path which the intelligence allows; a running walk stops before.
    /// </summary>
    /// <param name="target">The target point.</param>
    /// <returns><c>true</c> if a path was found and the walk started.</returns>
    public async ValueTask<bool> WalkToAsync(Point target)
    {
        await this.StopWalkingAsync().ConfigureAwait(false);
        var pathFinder = await this.pathFinderPool.GetAsync().ConfigureAwait(false);
        IList<Point>? steps;
        try
        {
            steps = pathFinder.FindPath(this.Position, target, this.intelligence.CanWalkOn)?.Select(n => n.ThisPoint).ToList();
        }
        finally
        {
            this.pathFinderPool.Return(pathFinder);
        }

        if (steps is not { Count: > 0 })
        {
            return false;
        }

        var cancellation = new CancellationTokenSource();
        this.walkCancellation = cancellation;
        _ = this.WalkStepsAsync(steps, cancellation);
        return true;
    }

    /// <inheritdoc />
    public ValueTask StopWalkingAsync()
    {
        Interlocked.Exchange(ref this.walkCancellation, null)?.Cancel();
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Attacks the target with the physical damage of the monster, lowered by the defense of the target. The hit
    /// misses by the ratio of the attack rate of the monster to the defense rate of the target.
    /// </summary>
    /// <param name="target">The target.</param>
    /// <returns>The hit, or <c>null</c> if it missed or the target couldn't be hit.</returns>
    public async ValueTask<HitInfo?> AttackAsync(IAttackable target)
    {
        if (!this.IsAlive || !target.IsAlive || target.CurrentMap != this.CurrentMap)
        {
            return null;
        }

        var attackRate = this.Attributes[Stats.AttackRatePvm];
        var defenseRate = target.Attributes[Stats.DefenseRatePvm];
        if (attackRate > 0 && defenseRate > 0 && !Rand.NextRandomBool(attackRate / (attackRate + defenseRate)))
        {
            return null;
        }

        var minimum = (int)this.Attributes[Stats.MinimumPhysBaseDmg];
        var maximum = Math.Max(minimum, (int)this.Attributes[Stats.MaximumPhysBaseDmg]);
        var damage = Rand.NextInt(minimum, maximum + 1) - (int)target.Attributes[Stats.DefenseBase];
        damage = Math.Max(Math.Max(1, maximum / 10), damage);
        var shieldDamage = (int)Math.Min(target.Attributes[Stats.CurrentShield], damage / 2);
        var hit = new HitInfo(damage - shieldDamage, shieldDamage, null);
        return await target.ApplyHitAsync(this, hit, this.PlugInManager).ConfigureAwait(false) ? hit : null;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        this.DisposeAsync().AsTask().GetAwaiter().GetResult();
    }

    /// <inheritdoc />
    protected override async ValueTask OnDeathAsync(IAttacker? killer)
    {
        this.intelligence.Pause();
        await this.StopWalkingAsync().ConfigureAwait(false);
        var player = killer as Player ?? (killer as Monster)?.SummonedBy;
        if (player is not null)
        {
            var experience = await player.AddExperienceForKillAsync(this).ConfigureAwait(false);
            player.CountMonsterKill((int)this.Attributes[Stats.Level]);
            await this.DropItemsAsync(player, experience).ConfigureAwait(false);
        }

        await this.CurrentMap.RemoveAsync(this).ConfigureAwait(false);
        if (this.Respawns && !this.IsDisposed)
        {
            var cancellation = new CancellationTokenSource();
            this.respawnCancellation = cancellation;
            _ = this.RespawnAsync(cancellation.Token);
        }
    }

    /// <inheritdoc />
    protected override ValueTask DisposeAsyncCore()
    {
        this.intelligence.Pause();
        (this.intelligence as IDisposable)?.Dispose();
        Interlocked.Exchange(ref this.walkCancellation, null)?.Cancel();
        Interlocked.Exchange(ref this.respawnCancellation, null)?.Cancel();
        return ValueTask.CompletedTask;
    }

    private async ValueTask DropItemsAsync(Player killer, long gainedExperience)
    {
        var configuration = killer.GameContext.Configuration;
        var (items, money) = this.dropGenerator.GenerateItemDrops(this.Definition, (int)Math.Min(gainedExperience, int.MaxValue), killer);
        var owners = killer.Party?.PartyList.AsEnumerable() ?? [killer];
        var itemDropping = this.PlugInManager?.GetPlugInPoint<IMonsterItemDropPlugIn>();
        foreach (var item in items)
        {
            var cancel = new System.ComponentModel.CancelEventArgs();
            itemDropping?.ItemDropping(this, killer, item, cancel);
            if (cancel.Cancel)
            {
                continue;
            }

            var dropped = new DroppedItem(item, this.GetDropPosition(), this.CurrentMap, null, owners, true, ValidDuration(configuration.ItemDropDuration));
            await this.CurrentMap.AddAsync(dropped).ConfigureAwait(false);
            if (this.PlugInManager?.GetPlugInPoint<IMonsterItemDroppedPlugIn>() is { } itemDropped)
            {
                await itemDropped.MonsterItemDroppedAsync(this, killer, dropped).ConfigureAwait(false);
            }
        }

        if (money is > 0)
        {
            var droppedMoney = new DroppedMoney(money.Value, this.GetDropPosition(), this.CurrentMap, ValidDuration(configuration.MoneyDropDuration));
            await this.CurrentMap.AddAsync(droppedMoney).ConfigureAwait(false);
            if (this.PlugInManager?.GetPlugInPoint<IMonsterMoneyDroppedPlugIn>() is { } moneyDropped)
            {
                await moneyDropped.MonsterMoneyDroppedAsync(this, killer, droppedMoney).ConfigureAwait(false);
            }
        }
    }

    private static TimeSpan? ValidDuration(TimeSpan duration) => duration > TimeSpan.Zero ? duration : null;

    private Point GetDropPosition()
    {
        var walkMap = this.CurrentMap.Terrain.WalkMap;
        for (var attempt = 0; attempt < 5; attempt++)
        {
            var x = (byte)Math.Clamp(this.Position.X + Rand.NextInt(-1, 2), 0, 255);
            var y = (byte)Math.Clamp(this.Position.Y + Rand.NextInt(-1, 2), 0, 255);
            if (walkMap[x, y])
            {
                return new Point(x, y);
            }
        }

        return this.Position;
    }

    private async Task WalkStepsAsync(IList<Point> steps, CancellationTokenSource cancellation)
    {
        var delay = this.Definition.MoveDelay > TimeSpan.Zero ? this.Definition.MoveDelay : DefaultMoveDelay;
        try
        {
            foreach (var step in steps)
            {
                await Task.Delay(delay, cancellation.Token).ConfigureAwait(false);
                if (!this.IsAlive || this.IsDisposed)
                {
                    return;
                }

                this.Position = step;
                this.PlugInManager?.GetPlugInPoint<IAttackableMovedPlugIn>()?.AttackableMoved(this);
            }
        }
        catch (OperationCanceledException)
        {
            // the walk was stopped
        }
        finally
        {
            Interlocked.CompareExchange(ref this.walkCancellation, null, cancellation);
        }
    }

    private async Task RespawnAsync(CancellationToken cancellationToken)
    {
        try
        {
            await Task.Delay(this.Definition.RespawnDelay, cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return;
        }

        if (this.IsDisposed || this.CurrentMap.IsTornDown)
        {
            return;
        }

        this.Initialize();
        await this.CurrentMap.AddAsync(this).ConfigureAwait(false);
        this.OnSpawn();
    }
}
