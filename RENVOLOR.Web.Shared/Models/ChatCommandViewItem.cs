namespace RENVOLOR.Web.Shared.Models;

/// <summary>
/// A row of the chat command list.
/// </summary>
public class ChatCommandViewItem
{
    /// <summary>Gets or sets the id of the plug-in configuration of the command.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the command key which the player types, e.g. "/move".</summary>
    public string Key { get; set; } = string.Empty;

    /// <summary>Gets or sets the name of the command.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Gets or sets the description of the command.</summary>
    public string? Description { get; set; }

    /// <summary>Gets or sets the minimum character status which may use the command, e.g. "GameMaster".</summary>
    public string? MinimumStatus { get; set; }

    /// <summary>Gets or sets a value indicating whether the command is active.</summary>
    public bool IsActive { get; set; }
}
