using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.TestActors;

/// <summary>
/// A warp command for game logic tests.
/// </summary>
public sealed record WarpCommand(int GateNumber) : ActorCommand("warp");
