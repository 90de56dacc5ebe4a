namespace RENVOLOR.GameLogic.PlugIns.JewelBank;

/// <summary>No arguments for the <c>/clearmaster</c> chat command.</summary>
public sealed class ClearMasterArguments : GameLogic.PlugIns.ChatCommands.ArgumentsBase;
