using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// The configuration of an NPC talk plug-in (<see cref="NpcTalkPlugInBase"/>): the NPC it handles.
/// </summary>
public class NpcTalkConfiguration
{
    /// <summary>
    /// Gets or sets the definition of the NPC the plug-in handles.
    /// </summary>
    public MonsterDefinition? NpcDefinition { get; set; }
}
