using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic.NPC;

/// <summary>
/// The intelligence of a common monster: it attacks the nearest player in its view range, or the last one who hit
/// it, walks towards its target when it is out of attack range, and else walks around within its move range.
/// </summary>
public class BasicMonsterIntelligence : INpcIntelligence, IDisposable
{
    private static readonly TimeSpan DefaultInterval = TimeSpan.FromSeconds(1);

    private readonly object timerLock = new();

    private Timer? timer;

    private int running;

    private IAttackable? currentTarget;

    /// <inheritdoc />
    public NonPlayerCharacter Npc
    {
        get => field ?? throw Error.NotInitializedProperty(this, nameof(this.Npc));
        set;
    }

    /// <summary>
    /// Gets the monster which is controlled by this intelligence.
    /// </summary>
    protected Monster Monster => this.Npc as Monster ?? throw new InvalidOperationException("The basic monster intelligence controls monsters only.");

    /// <inheritdoc />
    public virtual bool CanWalkOnSafezone => false;

    /// <inheritdoc />
    public virtual bool CanWalkOn(Point target)
    {
        var terrain = this.Npc.CurrentMap.Terrain;
        return terrain.WalkMap[target.X, target.Y] && (this.CanWalkOnSafezone || !terrain.SafezoneMap[target.X, target.Y]);
    }

    /// <inheritdoc />
    public virtual void RegisterHit(IAttacker attacker)
    {
        if (attacker is IAttackable attackable && this.currentTarget is not { IsAlive: true })
        {
            this.currentTarget = attackable;
        }
    }

    /// <inheritdoc />
    public virtual void Start()
    {
        var interval = this.Npc.Definition.AttackDelay > TimeSpan.Zero ? this.Npc.Definition.AttackDelay : DefaultInterval;
        lock (this.timerLock)
        {
            this.timer?.Dispose();
            this.timer = new Timer(_ => _ = this.SafeTickAsync(), null, interval, interval);
        }
    }

    /// <inheritdoc />
    public virtual void Pause()
    {
        lock (this.timerLock)
        {
            this.timer?.Dispose();
            this.timer = null;
        }

        this.currentTarget = null;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        this.Pause();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Decides and does the next action of the monster.
    /// </summary>
    /// <returns>The task.</returns>
    protected virtual async ValueTask TickAsync()
    {
        var monster = this.Monster;
        if (!monster.IsAlive || monster.IsDisposed)
        {
            return;
        }

        var target = this.SelectTarget(monster);
        this.currentTarget = target;
        if (target is null)
        {
            await this.WalkAroundAsync(monster).ConfigureAwait(false);
            return;
        }

        if (monster.IsInRange(target, monster.Definition.AttackRange))
        {
            await monster.StopWalkingAsync().ConfigureAwait(false);
            await monster.AttackAsync(target).ConfigureAwait(false);
        }
        else if (!monster.IsWalking)
        {
            await monster.WalkToAsync(target.Position).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Selects the target: the current one while it can still be attacked, else the nearest player in view range.
    /// </summary>
    /// <param name="monster">The monster.</param>
    /// <returns>The target, or <c>null</c>.</returns>
    protected virtual IAttackable? SelectTarget(Monster monster)
    {
        if (this.CanAttack(monster, this.currentTarget))
        {
            return this.currentTarget;
        }

        return monster.CurrentMap.GetAttackablesInRange(monster.Position, monster.Definition.ViewRange)
            .OfType<Player>()
            .Where(p => this.CanAttack(monster, p))
            .OrderBy(p => p.GetDistanceTo(monster))
            .FirstOrDefault();
    }

    private bool CanAttack(Monster monster, IAttackable? target) =>
        target is not null
        && target != monster
        && target.IsActive()
        && target.CurrentMap == monster.CurrentMap
        && !target.IsAtSafezone()
        && target.Attributes[Stats.CurrentHealth] > 0
        && monster.IsInRange(target, monster.Definition.ViewRange);

    private async ValueTask WalkAroundAsync(Monster monster)
    {
        var range = monster.Definition.MoveRange;
        if (range == 0 || monster.IsWalking || !Rand.NextRandomBool(0.3))
        {
            return;
        }

        var x = (byte)Math.Clamp(monster.Position.X + Rand.NextInt(-range, range + 1), 0, 255);
        var y = (byte)Math.Clamp(monster.Position.Y + Rand.NextInt(-range, range + 1), 0, 255);
        var target = new Point(x, y);
        if (this.CanWalkOn(target))
        {
            await monster.WalkToAsync(target).ConfigureAwait(false);
        }
    }

    private async Task SafeTickAsync()
    {
        if (Interlocked.Exchange(ref this.running, 1) == 1)
        {
            return;
        }

        try
        {
            await this.TickAsync().ConfigureAwait(false);
        }
        catch (Exception)
        {
            // A failing tick must not stop the timer; the next tick decides again.
        }
        finally
        {
            this.running = 0;
        }
    }
}
