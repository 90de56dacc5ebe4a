namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The CharacterPose values.
/// </summary>
public enum CharacterPose
{
    Standing,
    Sitting,
    Leaning,
    Hanging,
}
