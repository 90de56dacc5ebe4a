namespace RENVOLOR.GameLogic;

/// <summary>
/// The states of a player, from the login screen through the game world to the end of the connection.
/// </summary>
public static class PlayerState
{
    /// <summary>
    /// The state of a player who just connected.
    /// </summary>
    public static readonly State Initial = new(new Guid("C8F2A51E-3C0B-4E9B-9E1A-6D1F4A7B2C01"), "Initial");

    /// <summary>
    /// The player sees the login screen.
    /// </summary>
    public static readonly State LoginScreen = new(new Guid("C8F2A51E-3C0B-4E9B-9E1A-6D1F4A7B2C02"), "Login Screen");

    /// <summary>
    /// The player logged in with an account.
    /// </summary>
    public static readonly State Authenticated = new(new Guid("C8F2A51E-3C0B-4E9B-9E1A-6D1F4A7B2C03"), "Authenticated");

    /// <summary>
    /// The player sees the character selection.
    /// </summary>
    public static readonly State CharacterSelection = new(new Guid("C8F2A51E-3C0B-4E9B-9E1A-6D1F4A7B2C04"), "Character Selection");

    /// <summary>
    /// The player entered the game world with a character.
    /// </summary>
    public static readonly State EnteredWorld = new(new Guid("C8F2A51E-3C0B-4E9B-9E1A-6D1F4A7B2C05"), "Entered World");

    /// <summary>
    /// The player requested a trade or got a trade request.
    /// </summary>
    public static readonly State TradeRequested = new(new Guid("C8F2A51E-3C0B-4E9B-9E1A-6D1F4A7B2C06"), "Trade Requested");

    /// <summary>
    /// The trade window of the player is open.
    /// </summary>
    public static readonly State TradeOpened = new(new Guid("C8F2A51E-3C0B-4E9B-9E1A-6D1F4A7B2C07"), "Trade Opened");

    /// <summary>
    /// The player pressed the trade button.
    /// </summary>
    public static readonly State TradeButtonPressed = new(new Guid("C8F2A51E-3C0B-4E9B-9E1A-6D1F4A7B2C08"), "Trade Button Pressed");

    /// <summary>
    /// The player opened the dialog of an NPC.
    /// </summary>
    public static readonly State NpcDialogOpened = new(new Guid("C8F2A51E-3C0B-4E9B-9E1A-6D1F4A7B2C09"), "NPC Dialog Opened");

    /// <summary>
    /// The player disconnected.
    /// </summary>
    public static readonly State Disconnected = new(new Guid("C8F2A51E-3C0B-4E9B-9E1A-6D1F4A7B2C0A"), "Disconnected");

    /// <summary>
    /// The player was cleaned up after the disconnection; nothing follows.
    /// </summary>
    public static readonly State Finished = new(new Guid("C8F2A51E-3C0B-4E9B-9E1A-6D1F4A7B2C0B"), "Finished");

    static PlayerState()
    {
        Add(Initial, LoginScreen, Disconnected);
        Add(LoginScreen, Authenticated, Disconnected);
        Add(Authenticated, CharacterSelection, LoginScreen, Disconnected);
        Add(CharacterSelection, EnteredWorld, LoginScreen, Disconnected);
        Add(EnteredWorld, CharacterSelection, LoginScreen, TradeRequested, NpcDialogOpened, Disconnected);
        Add(TradeRequested, TradeOpened, EnteredWorld, Disconnected);
        Add(TradeOpened, TradeButtonPressed, EnteredWorld, Disconnected);
        Add(TradeButtonPressed, TradeOpened, EnteredWorld, Disconnected);
        Add(NpcDialogOpened, EnteredWorld, Disconnected);
        Add(Disconnected, Finished);
    }

    /// <summary>
    /// Determines whether the state is <see cref="Disconnected"/> or <see cref="Finished"/>.
    /// </summary>
    /// <param name="state">The state.</param>
    /// <returns><c>true</c> if the player is disconnected or finished.</returns>
    public static bool IsDisconnectedOrFinished(State state) => state == Disconnected || state == Finished;

    private static void Add(State state, params State[] transitions)
    {
        foreach (var transition in transitions)
        {
            state.PossibleTransitions.Add(transition);
        }
    }
}
