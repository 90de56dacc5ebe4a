namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The GensType values.
/// </summary>
public enum GensType
{
    None,
    Duprian,
    Vanert,
}
