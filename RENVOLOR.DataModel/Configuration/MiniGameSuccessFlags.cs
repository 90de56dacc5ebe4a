namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The MiniGameSuccessFlags values.
/// </summary>
[Flags]
public enum MiniGameSuccessFlags
{
    None = 0,
    Normal = 1 << 0,
    Success = 1 << 1,
}
