namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class ItemChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the group.
    /// </summary>
    [Argument("group")]
    [ValueReference(ChatCommandValueReference.ItemGroup)]
    public byte Group { get; set; }

    /// <summary>
    /// Gets or sets the number.
    /// </summary>
    [Argument("number")]
    [ValueReference(ChatCommandValueReference.ItemNumber, GroupWith = "Group")]
    public short Number { get; set; }

    /// <summary>
    /// Gets or sets the level.
    /// </summary>
    [Argument("lvl", false)]
    public byte Level { get; set; }

    /// <summary>
    /// Gets or sets the excellent number.
    /// </summary>
    [Argument("ex", false)]
    public byte ExcellentNumber { get; set; }

    /// <summary>
    /// Gets or sets the skill.
    /// </summary>
    [Argument("sk", false)]
    public bool Skill { get; set; }

    /// <summary>
    /// Gets or sets the luck.
    /// </summary>
    [Argument("lu", false)]
    public bool Luck { get; set; }

    /// <summary>
    /// Gets or sets the opt.
    /// </summary>
    [Argument("opt", false)]
    public byte Opt { get; set; }

    /// <summary>
    /// Gets or sets the ancient.
    /// </summary>
    [Argument("anc", false)]
    [ValidValues("0", "1", "2")]
    public byte Ancient { get; set; }

    /// <summary>
    /// Gets or sets the ancient bonus level.
    /// </summary>
    [Argument("ancBonuslvl", false)]
    [ValidValues("1", "2")]
    public byte AncientBonusLevel { get; set; }
}
