namespace RENVOLOR.GameLogic;

/// <summary>
/// Numbers of the magic effects which are debuffs, as the game logic refers to them.
/// Stun and Freeze are the numbers the master skill procs use; the others were chosen.
/// </summary>
public enum EffectType : short
{
    /// <summary>A scroll's curse.</summary>
    Scroll = 100,

    /// <summary>Slows the movement.</summary>
    Slow = 101,

    /// <summary>Darkens the sight.</summary>
    Darkness = 102,

    /// <summary>Lowers the resistances.</summary>
    ResistScroll = 103,

    /// <summary>Poisoned: loses health over time.</summary>
    Poison = 55,

    /// <summary>Blinded.</summary>
    Blind = 104,

    /// <summary>Stunned: can't act.</summary>
    Stun = 61,

    /// <summary>Frozen: can't move.</summary>
    Freeze = 57,

    /// <summary>Snared: can't move.</summary>
    Snare = 105,

    /// <summary>Shock curse.</summary>
    ShockCurse = 106,

    /// <summary>Bound in place.</summary>
    Bind = 107,

    /// <summary>Confused.</summary>
    Confuse = 108,

    /// <summary>Fatal poison: loses health quickly.</summary>
    FatalPoison = 109,

    /// <summary>Terrified.</summary>
    Terror = 110,

    /// <summary>Taken over as a slave.</summary>
    SlaveSelection = 111,
}
