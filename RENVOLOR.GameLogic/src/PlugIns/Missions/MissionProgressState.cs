using RENVOLOR.DataModel.Configuration;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Progress of one mission, stored per character and reset when the period rolls over.
/// </summary>
public sealed class MissionProgressState
{
    /// <summary>
    /// Kept at or below the mission's target by AddProgress.
    /// </summary>
    public int Value { get; set; }

    public bool Claimed { get; set; }
}
