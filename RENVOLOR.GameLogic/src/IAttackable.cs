using RENVOLOR.AttributeSystem;

namespace RENVOLOR.GameLogic;

/// <summary>
/// An object which can be attacked.
/// </summary>
public interface IAttackable : ILocateable
{
    /// <summary>
    /// Gets the attributes.
    /// </summary>
    IAttributeSystem Attributes { get; }

    /// <summary>
    /// Gets the active magic effects.
    /// </summary>
    MagicEffectsList MagicEffectList { get; }

    /// <summary>
    /// Gets a value indicating whether the object is alive.
    /// </summary>
    bool IsAlive { get; }
}
