using System.Globalization;
using Microsoft.Extensions.Logging;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.Pathfinding;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic;

/// <summary>
/// A player of the game: the account, the selected character with its inventory and attributes, the position in
/// the game world, and the views through which the game shows something to the player.
/// </summary>
public partial class Player : IAttackable, IAttacker
{
    private readonly PlayerSaveCoordinator saveCoordinator;

    private GameMap? currentMap;

    /// <summary>
    /// Initializes a new instance of the <see cref="Player"/> class.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    public Player(IGameContext gameContext)
    {
        this.GameContext = gameContext;
        this.Id = ObjectIds.Next();
        this.Logger = gameContext.LoggerFactory.CreateLogger<Player>();
        this.PersistenceContext = gameContext.PersistenceContextProvider.CreateNewPlayerContext(gameContext.Configuration);
        this.saveCoordinator = new PlayerSaveCoordinator(this);
        this.PlayerState = new StateMachine.StateMachine(GameLogic.PlayerState.Initial);
        this.PlayerState.CurrentStateChanging += async args =>
        {
            if (gameContext.PlugInManager.GetPlugInPoint<IPlayerStateChangingPlugIn>() is { } plugIn)
            {
                await plugIn.PlayerStateChangingAsync(this, args).ConfigureAwait(false);
            }
        };
        this.PlayerState.CurrentStateChanged += async (previous, current) =>
        {
            if (gameContext.PlugInManager.GetPlugInPoint<IPlayerStateChangedPlugIn>() is { } plugIn)
            {
                await plugIn.PlayerStateChangedAsync(this, previous, current).ConfigureAwait(false);
            }
        };
        this.MagicEffectList = new MagicEffectsList(this);
    }

    /// <summary>
    /// Gets the game context.
    /// </summary>
    public IGameContext GameContext { get; }

    /// <inheritdoc />
    public ushort Id { get; }

    /// <summary>
    /// Gets the logger.
    /// </summary>
    public ILogger Logger { get; }

    /// <summary>
    /// Gets the persistence context of the player, which holds the account and its characters.
    /// </summary>
    public IPlayerContext PersistenceContext { get; }

    /// <summary>
    /// Gets the state machine of the player state, see <see cref="GameLogic.PlayerState"/>.
    /// </summary>
    public StateMachine.StateMachine PlayerState { get; }

    /// <summary>
    /// Gets the view plug-ins through which the game shows something to the player.
    /// </summary>
    public ICollection<IViewPlugIn> ViewPlugIns { get; } = new List<IViewPlugIn>();

    /// <summary>
    /// Gets or sets the account.
    /// </summary>
    public Account? Account { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the vault is locked by the account's PIN in this session.
    /// </summary>
    public bool IsVaultLocked { get; set; }

    /// <summary>
    /// Gets a value indicating whether the player is changing maps at the moment.
    /// </summary>
    public bool IsTeleporting { get; private set; }

    /// <summary>
    /// Gets the selected character; set through <see cref="SetSelectedCharacterAsync"/>.
    /// </summary>
    public Character? SelectedCharacter { get; private set; }

    /// <summary>
    /// Gets the inventory of the selected character.
    /// </summary>
    public IInventoryStorage? Inventory { get; private set; }

    /// <summary>
    /// Gets or sets the time the server takes for one walk step of the player.
    /// </summary>
    public TimeSpan StepDelay { get; set; } = TimeSpan.FromMilliseconds(300);

    /// <summary>
    /// Gets the storage of the personal shop of the selected character.
    /// </summary>
    public IShopStorage? ShopStorage { get; private set; }

    /// <summary>
    /// Gets the attributes of the selected character.
    /// </summary>
    public ItemAwareAttributeSystem? Attributes { get; private set; }

    /// <inheritdoc />
    IAttributeSystem IAttackable.Attributes => this.Attributes ?? throw Error.NotInitializedProperty(this, nameof(this.Attributes));

    /// <inheritdoc />
    IAttributeSystem IAttacker.Attributes => this.Attributes ?? throw Error.NotInitializedProperty(this, nameof(this.Attributes));

    /// <inheritdoc />
    public MagicEffectsList MagicEffectList { get; }

    /// <summary>
    /// Gets the skills the selected character has learned.
    /// </summary>
    public SkillList? SkillList { get; private set; }

    /// <summary>
    /// Gets the time (UTC) at which this player's session started: the connection, or the take-over of an
    /// offline player.
    /// </summary>
    public DateTime SessionStartedUtc { get; } = DateTime.UtcNow;

    /// <summary>
    /// Gets or sets the party of the player.
    /// </summary>
    public Party? Party { get; set; }

    /// <summary>
    /// Gets or sets the duel room of the duel the player fights or watches.
    /// </summary>
    public DuelRoom? DuelRoom { get; set; }

    /// <summary>
    /// Gets or sets the mini game in which the player is.
    /// </summary>
    public MiniGames.MiniGameContext? CurrentMiniGame { get; set; }

    /// <summary>
    /// The number of slots of the <see cref="TemporaryStorage"/> (8 x 4).
    /// </summary>
    public const int TemporaryStorageSize = 32;

    /// <summary>
    /// Gets or sets the guild membership of the selected character.
    /// </summary>
    public RENVOLOR.Interfaces.GuildMemberStatus? GuildStatus { get; set; }

    /// <summary>
    /// Gets or sets the guild war the player takes part in, with its team; <c>null</c> outside a guild war.
    /// </summary>
    public GuildWarContext? GuildWarContext { get; set; }

    /// <summary>
    /// Gets or sets the NPC whose dialog the player has opened.
    /// </summary>
    public NPC.NonPlayerCharacter? OpenedNpc { get; set; }

    /// <summary>
    /// Gets the temporary storage, in which the player places the items of a crafting (e.g. the chaos machine).
    /// Its items are not persisted.
    /// </summary>
    public IStorage TemporaryStorage { get; } = new Storage(TemporaryStorageSize, 0, 0, new TemporaryItemStorage());

    /// <summary>
    /// Gets or sets the culture of the player; by default the one of the language of the account.
    /// </summary>
    public CultureInfo Culture
    {
        get => field ?? (string.IsNullOrEmpty(this.Account?.LanguageIsoCode) ? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(this.Account.LanguageIsoCode));
        set;
    }

    /// <summary>
    /// Gets the name of the selected character, or else the login name.
    /// </summary>
    public string Name => this.SelectedCharacter?.Name ?? this.Account?.LoginName ?? string.Empty;

    /// <summary>
    /// Gets the map on which the player is.
    /// </summary>
    public GameMap? CurrentMap => this.currentMap;

    /// <inheritdoc />
    public Point Position { get; set; }

    /// <summary>
    /// Gets or sets the direction the player faces.
    /// </summary>
    public Direction Rotation { get; set; }

    /// <summary>
    /// Gets the level of the selected character.
    /// </summary>
    public int Level => (int)(this.Attributes?[Stats.Level] ?? 0);

    /// <inheritdoc />
    public bool IsAlive => this.Attributes?[Stats.CurrentHealth] > 0;

    /// <summary>
    /// Gets a value indicating whether the player is connected.
    /// </summary>
    public virtual bool IsConnected => !GameLogic.PlayerState.IsDisconnectedOrFinished(this.PlayerState.CurrentState);

    /// <summary>
    /// Gets a value indicating whether the player plays a template account, whose progress isn't saved.
    /// </summary>
    public bool IsTemplatePlayer => this.Account?.IsTemplate ?? false;

    /// <summary>
    /// Gets the money in the inventory.
    /// </summary>
    public int Money => this.SelectedCharacter?.Inventory?.Money ?? 0;

    /// <summary>
    /// Gets or sets the check whether the outcome of the last asset operation is known; while it reports
    /// <c>false</c>, the progress isn't saved.
    /// </summary>
    public Func<ValueTask<bool>>? m_
    {
        get => this.saveCoordinator.OperationDefinitiveCheck;
        set => this.saveCoordinator.OperationDefinitiveCheck = value;
    }

    /// <inheritdoc />
    GameMap? ILocateable.CurrentMap => this.currentMap;

    /// <summary>
    /// Sets the selected character; its inventory and attributes become the ones of the player.
    /// </summary>
    /// <param name="character">The character, or <c>null</c> to leave the character.</param>
    public ValueTask SetSelectedCharacterAsync(Character? character)
    {
        this.Attributes?.Dispose();
        this.SelectedCharacter = character;
        if (character is null)
        {
            this.Inventory = null;
            this.ShopStorage = null;
            this.Attributes = null;
            this.SkillList = null;
            this.GuildStatus = null;
            return ValueTask.CompletedTask;
        }

        var account = this.Account ?? throw Error.NotInitializedProperty(this, nameof(this.Account));
        this.Attributes = new ItemAwareAttributeSystem(account, character, this.GameContext.Configuration);
        this.Inventory = new InventoryStorage(character);
        this.ShopStorage = new ShopStorage(character);
        this.SkillList = new SkillList(this, character);
        this.Position = new Point(character.PositionX, character.PositionY);
        return this.LoadGuildStatusAsync();
    }

    /// <summary>
    /// Adds money to the inventory, if the result stays between 0 and the maximum of the configuration.
    /// </summary>
    /// <param name="value">The money to add.</param>
    /// <returns><c>true</c> if the money was added.</returns>
    public bool TryAddMoney(int value)
    {
        if (this.SelectedCharacter?.Inventory is not { } inventory)
        {
            return false;
        }

        var result = (long)inventory.Money + value;
        if (result < 0 || result > this.GameContext.Configuration.MaximumInventoryMoney)
        {
            return false;
        }

        inventory.Money = (int)result;
        return true;
    }

    /// <summary>
    /// Removes money from the inventory, if there is enough.
    /// </summary>
    /// <param name="value">The money to remove.</param>
    /// <returns><c>true</c> if the money was removed.</returns>
    public bool TryRemoveMoney(int value)
    {
        if (value < 0 || this.SelectedCharacter?.Inventory is not { } inventory || inventory.Money < value)
        {
            return false;
        }

        inventory.Money -= value;
        return true;
    }

    /// <summary>
    /// Gives the items left in the <see cref="TemporaryStorage"/> (e.g. the chaos machine) back to the inventory, when the
    /// player leaves the machine or the game; an item for which the inventory has no room stays where it is.
    /// </summary>
    /// <returns>The task.</returns>
    public async ValueTask ReturnTemporaryItemsAsync()
    {
        if (this.Inventory is not { } inventory || !this.TemporaryStorage.Items.Any())
        {
            return;
        }

        foreach (var item in this.TemporaryStorage.Items.ToList())
        {
            if (inventory.CheckInvSpace(item) is null)
            {
                this.Logger.LogWarning("The inventory of {Player} has no room for {Item} of the chaos machine.", this.Name, item);
                continue;
            }

            await this.TemporaryStorage.RemoveItemAsync(item).ConfigureAwait(false);
            await inventory.AddItemAsync(item).ConfigureAwait(false);
        }

        if (this.IsConnected)
        {
            await this.InvokeViewPlugInAsync<Views.Inventory.IUpdateInventoryListPlugIn>(view => view.UpdateInventoryListAsync()).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Saves the progress of the player.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns><c>true</c> if the progress was saved.</returns>
    public ValueTask<bool> SaveProgressAsync(CancellationToken cancellationToken = default) => this.saveCoordinator.SaveAsync(cancellationToken);

    /// <summary>
    /// Runs an action while no save of the player runs.
    /// </summary>
    /// <typeparam name="T">The type of the result.</typeparam>
    /// <param name="action">The action.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The result of the action.</returns>
    public ValueTask<T> RunPersistenceExclusiveAsync<T>(Func<ValueTask<T>> action, CancellationToken cancellationToken = default) =>
        this.saveCoordinator.RunExclusiveAsync(action, cancellationToken);

    /// <summary>
    /// Runs an action while no save of the player runs.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The task.</returns>
    public ValueTask RunPersistenceExclusiveAsync(Func<ValueTask> action, CancellationToken cancellationToken = default) =>
        this.saveCoordinator.RunExclusiveAsync(action, cancellationToken);

    /// <summary>
    /// Invokes the view plug-in of the given type, if the player has one.
    /// </summary>
    /// <typeparam name="T">The type of the view plug-in.</typeparam>
    /// <param name="action">The action on the view plug-in.</param>
    /// <returns>The task.</returns>
    public async ValueTask InvokeViewPlugInAsync<T>(Func<T, ValueTask> action)
        where T : class, IViewPlugIn
    {
        if (this.ViewPlugIns.OfType<T>().FirstOrDefault() is { } plugIn)
        {
            await action(plugIn).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Invokes the view plug-in of the given type of each player who sees this player.
    /// </summary>
    /// <typeparam name="T">The type of the view plug-in.</typeparam>
    /// <param name="action">The action on the view plug-in.</param>
    /// <param name="includeThis">If set to <c>true</c>, the view plug-in of this player is invoked, too.</param>
    /// <returns>The task.</returns>
    public async ValueTask ForEachWorldObserverAsync<T>(Func<T, ValueTask> action, bool includeThis)
        where T : class, IViewPlugIn
    {
        if (this.currentMap is not { } map)
        {
            if (includeThis)
            {
                await this.InvokeViewPlugInAsync(action).ConfigureAwait(false);
            }

            return;
        }

        var observers = map.GetObjectsInRange(this.Position, this.GameContext.Configuration.InfoRange)
            .OfType<Player>()
            .Where(p => includeThis || p != this);
        foreach (var observer in observers)
        {
            await observer.InvokeViewPlugInAsync(action).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Shows a blue message to the player.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <returns>The task.</returns>
    public ValueTask ShowBlueMessageAsync(string message) =>
        this.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(message, MessageType.BlueNormal));

    /// <summary>
    /// Shows a blue message of the <see cref="PlayerMessage"/> resources in the culture of the player.
    /// </summary>
    /// <param name="messageKey">The key of the message.</param>
    /// <param name="formatArguments">The arguments of the message.</param>
    /// <returns>The task.</returns>
    public ValueTask ShowLocalizedBlueMessageAsync(string messageKey, params object?[] formatArguments) =>
        this.ShowBlueMessageAsync(this.GetLocalizedMessage(messageKey, formatArguments));

    /// <summary>
    /// Gets a message of the <see cref="PlayerMessage"/> resources in the culture of the player.
    /// </summary>
    /// <param name="messageKey">The key of the message.</param>
    /// <param name="formatArguments">The arguments of the message.</param>
    /// <returns>The message; the key, if the resources don't hold it.</returns>
    public string GetLocalizedMessage(string messageKey, params object?[] formatArguments)
    {
        var text = PlayerMessage.ResourceManager.GetString(messageKey, this.Culture) ?? messageKey;
        return formatArguments.Length == 0 ? text : string.Format(this.Culture, text, formatArguments);
    }

    /// <summary>
    /// Moves the player to another position of the current map.
    /// </summary>
    /// <param name="target">The target position.</param>
    /// <returns>The task.</returns>
    public ValueTask MoveAsync(Point target)
    {
        this.Position = target;
        if (this.SelectedCharacter is { } character)
        {
            character.PositionX = target.X;
            character.PositionY = target.Y;
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Warps the player to a random position of the exit gate, on its map; a player warped off the map of its mini game leaves the game.
    /// </summary>
    /// <param name="gate">The exit gate.</param>
    /// <returns>The task.</returns>
    public async ValueTask WarpToAsync(ExitGate gate)
    {
        var targetMap = gate.Map is { } definition
            ? await this.GameContext.GetMapAsync((ushort)definition.Number).ConfigureAwait(false)
            : null;
        if (targetMap is null)
        {
            this.Logger.LogWarning("The exit gate {Gate} has no map; {Player} isn't warped.", gate, this.Name);
            return;
        }

        var target = new Point(
            (byte)Rand.NextInt(gate.X1, gate.X2 + 1),
            (byte)Rand.NextInt(gate.Y1, gate.Y2 + 1));
        if (targetMap != this.currentMap)
        {
            if (this.CurrentMiniGame is { } miniGame && miniGame.Map != targetMap)
            {
                miniGame.Leave(this);
            }

            this.IsTeleporting = true;
            if (this.currentMap is { } previousMap)
            {
                await previousMap.RemoveAsync(this).ConfigureAwait(false);
            }

            this.currentMap = targetMap;
            if (this.SelectedCharacter is { } character)
            {
                character.CurrentMap = targetMap.Definition;
            }

            await this.MoveAsync(target).ConfigureAwait(false);
            await targetMap.AddAsync(this).ConfigureAwait(false);
            this.IsTeleporting = false;
        }
        else
        {
            await this.MoveAsync(target).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Occurs when the player has disconnected and left the game.
    /// </summary>
    public event Func<Player, ValueTask>? PlayerDisconnected;

    /// <summary>
    /// Disconnects the player: the player leaves the map and the game, and the progress is saved.
    /// </summary>
    /// <returns>The task.</returns>
    public virtual async ValueTask DisconnectAsync()
    {
        if (!await this.PlayerState.TryAdvanceToAsync(GameLogic.PlayerState.Disconnected).ConfigureAwait(false))
        {
            return;
        }

        if (this.currentMap is { } map)
        {
            await map.RemoveAsync(this).ConfigureAwait(false);
            this.currentMap = null;
        }

        if (this.Party is { } party)
        {
            await party.RemoveAsync(this, true).ConfigureAwait(false);
        }

        this.DuelRoom?.Leave(this);
        this.CurrentMiniGame?.Leave(this);

        await this.GameContext.RemovePlayerAsync(this).ConfigureAwait(false);
        if (this.SelectedCharacter is not null)
        {
            await this.ReturnTemporaryItemsAsync().ConfigureAwait(false);
            await this.SaveProgressAsync().ConfigureAwait(false);
        }

        await this.PlayerState.TryAdvanceToAsync(GameLogic.PlayerState.Finished).ConfigureAwait(false);
        if (this.PlayerDisconnected is { } disconnected)
        {
            await disconnected(this).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Removes the player from its current map and mini game, e.g. when it leaves the world without disconnecting.
    /// </summary>
    /// <returns>The task.</returns>
    public async ValueTask RemoveFromMapAsync()
    {
        this.CurrentMiniGame?.Leave(this);
        if (this.currentMap is { } map)
        {
            this.currentMap = null;
            await map.RemoveAsync(this).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Determines whether the attacker may attack this player, i.e. no <see cref="IPlayerAttackRestrictionPlugIn"/> prevents it.
    /// </summary>
    /// <param name="attacker">The attacking player.</param>
    /// <returns><c>true</c> if the attacker may attack this player.</returns>
    public bool B(Player attacker)
    {
        var args = new System.ComponentModel.CancelEventArgs();
        this.GameContext.PlugInManager.GetPlugInPoint<IPlayerAttackRestrictionPlugIn>()?.CheckAttack(attacker, this, args);
        return !args.Cancel;
    }

    /// <inheritdoc />
    public override string ToString() => this.Name;
}
