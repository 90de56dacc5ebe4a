namespace RENVOLOR.GameLogic.PlugIns.CatchupCap;

/// <summary>
/// Persistent trigger-cap state, stored as JSON.
/// </summary>
public sealed class CatchupCapStoreData
{
	/// <summary>
	/// UTC instant of the most recent level-cap trigger, or <see langword="null"/> when no trigger has fired yet.
	/// </summary>
	public System.DateTime? LevelTriggeredAtUtc { get; set; }

	/// <summary>
	/// UTC instant of the most recent reset-cap trigger, or <see langword="null"/> when no trigger has fired yet.
	/// </summary>
	public System.DateTime? ResetTriggeredAtUtc { get; set; }

	/// <summary>
	/// Player who fired the most recent level-cap trigger, or an empty string if no trigger has ever fired.
	/// </summary>
	public string LevelFirstPlayer { get; set; } = string.Empty;

	/// <summary>
	/// Day key of the most recent level-cap trigger, or an empty string if no trigger has ever fired.
	/// </summary>
	public string LevelTriggerDayKey { get; set; } = string.Empty;

	/// <summary>
	/// Player who fired the most recent reset-cap trigger, or an empty string if no trigger has ever fired.
	/// </summary>
	public string ResetFirstPlayer { get; set; } = string.Empty;

	/// <summary>
	/// Day key of the most recent reset-cap trigger, or an empty string if no trigger has ever fired.
	/// </summary>
	public string ResetTriggerDayKey { get; set; } = string.Empty;
}
