namespace RENVOLOR.Web.AdminPanel.Pages;

public sealed class MissionRewardText
{
	/// <summary>
	/// Starts as an empty string, not null, until a value is assigned.
	/// </summary>
	public string ItemsText
	{
		get; set;
	} = string.Empty;
}
