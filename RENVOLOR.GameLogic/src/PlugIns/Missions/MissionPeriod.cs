using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Names the resetting period of a mission.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<MissionPeriod>))]
public enum MissionPeriod
{
    /// <summary>
    /// This is serialized by name, so Daily is 0 only in code and not in JSON.
    /// </summary>
    Daily,
    Weekly
}
