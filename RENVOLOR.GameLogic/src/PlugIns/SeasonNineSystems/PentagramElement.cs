namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

/// <summary>
/// Names the elements a pentagram jewel may have, and which raise one element resistance each.
/// </summary>
public enum PentagramElement
{
    /// <summary>
    /// Undefined is 0, so a default-initialized element is Undefined, not Fire.
    /// </summary>
    Undefined,

    /// <summary>
    /// The name the callers use for <see cref="Undefined"/>.
    /// </summary>
    None = Undefined,
    Fire,
    Water,
    Earth,
    Wind,
    Darkness
}
