namespace RENVOLOR.GameLogic;

/// <summary>
/// The active magic effects of an attackable object. The power-ups of an effect apply to the attributes of the
/// owner while the effect is active; a new effect replaces an active one of the same number.
/// </summary>
public sealed class MagicEffectsList
{
    private readonly IAttackable owner;

    private readonly Dictionary<short, MagicEffect> activeEffects = new();

    private readonly object syncRoot = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="MagicEffectsList"/> class.
    /// </summary>
    /// <param name="owner">The owner.</param>
    public MagicEffectsList(IAttackable owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Adds an effect and applies its power-ups; an active effect of the same number ends before.
    /// </summary>
    /// <param name="effect">The effect.</param>
    public async ValueTask AddEffectAsync(MagicEffect effect)
    {
        MagicEffect? replaced;
        lock (this.syncRoot)
        {
            this.activeEffects.TryGetValue(effect.Id, out replaced);
        }

        if (replaced is not null)
        {
            await replaced.DisposeAsync().ConfigureAwait(false);
        }

        lock (this.syncRoot)
        {
            this.activeEffects[effect.Id] = effect;
        }

        foreach (var powerUp in effect.PowerUpElements)
        {
            this.owner.Attributes.AddElement(powerUp.Element, powerUp.Target);
        }

        effect.EffectTimeOut += this.OnEffectEndedAsync;
        effect.Start();
    }

    /// <summary>
    /// Determines whether an effect of the given number is active.
    /// </summary>
    /// <param name="effectNumber">The number of the effect.</param>
    /// <returns><c>true</c> if such an effect is active.</returns>
    public bool ContainsEffect(short effectNumber)
    {
        lock (this.syncRoot)
        {
            return this.activeEffects.ContainsKey(effectNumber);
        }
    }

    /// <summary>
    /// Tries to get the active effect of the given number.
    /// </summary>
    /// <param name="effectNumber">The number of the effect.</param>
    /// <param name="effect">The effect, if active.</param>
    /// <returns><c>true</c> if such an effect is active.</returns>
    public bool TryGetEffect(short effectNumber, out MagicEffect? effect)
    {
        lock (this.syncRoot)
        {
            return this.activeEffects.TryGetValue(effectNumber, out effect);
        }
    }

    /// <summary>
    /// Gets the active effect of the given sub type.
    /// </summary>
    /// <param name="subType">The sub type.</param>
    /// <returns>The effect, or <c>null</c>.</returns>
    public MagicEffect? TryGetActiveEffectOfSubType(byte subType)
    {
        lock (this.syncRoot)
        {
            return this.activeEffects.Values.FirstOrDefault(e => e.Definition.SubType == subType);
        }
    }

    /// <summary>
    /// Gets a snapshot of the active effects.
    /// </summary>
    /// <returns>The active effects.</returns>
    public IReadOnlyList<MagicEffect> GetActiveEffectsSnapshot()
    {
        lock (this.syncRoot)
        {
            return this.activeEffects.Values.ToList();
        }
    }

    private ValueTask OnEffectEndedAsync(MagicEffect effect)
    {
        lock (this.syncRoot)
        {
            if (this.activeEffects.TryGetValue(effect.Id, out var active) && active == effect)
            {
                this.activeEffects.Remove(effect.Id);
            }
        }

        foreach (var powerUp in effect.PowerUpElements)
        {
            this.owner.Attributes.RemoveElement(powerUp.Element, powerUp.Target);
        }

        return ValueTask.CompletedTask;
    }
}
