namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>Which speed attribute paces a skill's attacks.</summary>
public enum AttackSpeedSource
{
    /// <summary>The attack speed, for physical attacks.</summary>
    AttackSpeed,

    /// <summary>The magic speed, for magical and frost attacks.</summary>
    MagicSpeed,
}
