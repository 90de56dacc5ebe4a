using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Names what a mission counts.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<MissionKind>))]
public enum MissionKind
{
    /// <summary>
    /// JSON holds the member names, so reading older text fails after a rename.
    /// </summary>
    KillMonsters,
    FinishEvent,
    WinEvent,
    ChaosMachineMix,
    PickUpZen,
    LevelUp,
    PlayMinutes
}
