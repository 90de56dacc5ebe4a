namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// A value of a monster definition which a <see cref="MonsterValueChange"/> changes: an attribute of the monster,
/// or a property of its definition.
/// </summary>
public enum MonsterValue
{
    /// <summary>The level attribute.</summary>
    Level,

    /// <summary>The maximum health attribute.</summary>
    MaximumHealth,

    /// <summary>The minimum physical base damage attribute.</summary>
    MinimumDamage,

    /// <summary>The maximum physical base damage attribute.</summary>
    MaximumDamage,

    /// <summary>The base defense attribute.</summary>
    Defense,

    /// <summary>The attack rate attribute (player versus monster).</summary>
    AttackRate,

    /// <summary>The defense rate attribute (player versus monster).</summary>
    DefenseRate,

    /// <summary>The ice resistance attribute, on the scale of 0 to 255.</summary>
    IceResistance,

    /// <summary>The poison resistance attribute, on the scale of 0 to 255.</summary>
    PoisonResistance,

    /// <summary>The lightning resistance attribute, on the scale of 0 to 255.</summary>
    LightningResistance,

    /// <summary>The fire resistance attribute, on the scale of 0 to 255.</summary>
    FireResistance,

    /// <summary>The water resistance attribute, on the scale of 0 to 255.</summary>
    WaterResistance,

    /// <summary>The attribute property of the definition.</summary>
    Attribute,

    /// <summary>The move range of the definition.</summary>
    MoveRange,

    /// <summary>The attack range of the definition.</summary>
    AttackRange,

    /// <summary>The view range of the definition.</summary>
    ViewRange,

    /// <summary>The move delay of the definition, in milliseconds.</summary>
    MoveDelay,

    /// <summary>The attack delay of the definition, in milliseconds.</summary>
    AttackDelay,

    /// <summary>The respawn delay of the definition, in seconds.</summary>
    RespawnDelay,
}
