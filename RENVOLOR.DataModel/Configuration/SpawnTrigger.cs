namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The SpawnTrigger values.
/// </summary>
public enum SpawnTrigger
{
    Automatic,
    AutomaticDuringMapInitialization,
    Event,
    NotSpecified,
    OnceAtEventStart,
    SentByEvent,
}
