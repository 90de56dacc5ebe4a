namespace RENVOLOR.GameLogic.MiniGames.Kanturu;

/// <summary>
/// A group of phases which share one time limit: the first phase of the group with a time limit
/// starts the deadline, and every later phase of the group runs against it.
/// </summary>
/// <param name="Name">The name of the group.</param>
public sealed record KanturuWaveGroup(string Name);
