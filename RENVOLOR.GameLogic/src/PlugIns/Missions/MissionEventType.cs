using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Names the event a mission counts.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<MissionEventType>))]
public enum MissionEventType
{
    /// <summary>
    /// This is written to JSON by name, so renaming a member changes its JSON text.
    /// </summary>
    Any,
    BloodCastle,
    DevilSquare,
    ChaosCastle
}
