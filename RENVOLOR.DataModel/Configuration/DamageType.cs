namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The DamageType values.
/// </summary>
public enum DamageType
{
    None,
    DirectDamage,
    Fenrir,
    Frostal,
    Magical,
    Physical,
    Wizardry,
}
