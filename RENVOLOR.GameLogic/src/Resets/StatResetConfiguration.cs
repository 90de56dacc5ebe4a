using RENVOLOR.DataModel.Configuration.Items;

namespace RENVOLOR.GameLogic.Resets;

/// <summary>
/// The configuration of the stat reset: what it costs, whether the chat command works and where the character goes afterwards.
/// </summary>
public class StatResetConfiguration
{
    /// <summary>
    /// Gets or sets the character level which is required for a stat reset.
    /// </summary>
    public int RequiredLevel { get; set; } = 1;

    /// <summary>
    /// Gets or sets the zen which a stat reset costs.
    /// </summary>
    public int RequiredZen { get; set; } = 1_000_000;

    /// <summary>
    /// Gets or sets the item which a stat reset costs; <c>null</c> when it costs no item.
    /// </summary>
    public ItemDefinition? RequiredItem { get; set; }

    /// <summary>
    /// Gets or sets how many of the <see cref="RequiredItem"/> a stat reset costs.
    /// </summary>
    public int RequiredItemCount { get; set; } = 1;

    /// <summary>
    /// Gets or sets a value indicating whether the chat command /resetstats works.
    /// </summary>
    public bool ChatCommandEnabled { get; set; } = true;

    /// <summary>
    /// Gets or sets where the character is sent after the stat reset.
    /// </summary>
    public StatResetDestination AfterReset { get; set; } = StatResetDestination.Home;
}

/// <summary>
/// Where the character is sent after a stat reset.
/// </summary>
public enum StatResetDestination
{
    /// <summary>
    /// To the safe zone of the home map of its character class.
    /// </summary>
    Home,

    /// <summary>
    /// Back to the character selection.
    /// </summary>
    CharacterSelection,
}
