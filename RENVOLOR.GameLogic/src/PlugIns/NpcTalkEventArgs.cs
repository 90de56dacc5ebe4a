namespace RENVOLOR.GameLogic.PlugIns;

using System.ComponentModel;

/// <summary>Provides arguments of an NPC talk event.</summary>
public class NpcTalkEventArgs : CancelEventArgs
{
    /// <summary>Gets or sets whether the NPC talk event has been handled by a plug-in.</summary>
    public bool HasBeenHandled { get => this.Cancel; set => this.Cancel = value; }

    /// <summary>
    /// Gets or sets whether the NPC's talk dialog should be kept open after the plug-in's handler
    /// returns.
    /// </summary>
    public bool LeavesDialogOpen { get; set; }
}
