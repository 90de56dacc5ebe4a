namespace RENVOLOR.GameLogic.TestActors;

/// <summary>
/// A command which a test actor performs, e.g. a warp; the name tells the actor what to do.
/// </summary>
/// <param name="Name">The name of the command.</param>
public abstract record ActorCommand(string Name);
