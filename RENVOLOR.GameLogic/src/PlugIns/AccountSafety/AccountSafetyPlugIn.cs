using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Vault;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.AccountSafety;

/// <summary>
/// Account safety in the game: the access PIN (second password) that guards the vault, trades and
/// personal stores for a session, and the item locks that keep an item from being sold, traded or
/// used up. The state lives in the <see cref="AccountSafetyStore"/> shared with the website.
/// </summary>
[PlugIn]
[Display(Name = "RENVOLOR Account Safety", Description = "Access PIN for vault, trade and personal store, item locks and login history (OFF by default).")]
[Guid("6C2B8F41-9A73-4E15-B0D6-3F1E7A95C28D")]
public sealed class AccountSafetyPlugIn : IPlayerStateChangedPlugIn, ISupportCustomConfiguration<AccountSafetyConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    /// <summary>
    /// The game contexts in which the plug-in was asked for, so the website can find players of
    /// servers it doesn't hold itself.
    /// </summary>
    private static readonly ConcurrentDictionary<IGameContext, byte> Contexts = new();

    /// <summary>
    /// When each player last entered his correct PIN in this session.
    /// </summary>
    private static readonly ConditionalWeakTable<Player, StrongBox<DateTime>> Entered = new();

    private (AccountSafetyConfiguration Configuration, AccountSafetyEngine Engine)? _engine;

    /// <summary>Gets or sets the <see cref="AccountSafetyConfiguration"/>.</summary>
    public AccountSafetyConfiguration? Configuration { get; set; }

    /// <summary>Gets the active account safety plug-in of a game context, when one is present.</summary>
    /// <param name="gameContext">The game context whose plug-ins are examined.</param>
    /// <returns>The active plug-in, or null.</returns>
    public static AccountSafetyPlugIn? Get(IGameContext gameContext)
    {
        Contexts.TryAdd(gameContext, 0);
        return gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<AccountSafetyPlugIn>().FirstOrDefault();
    }

    /// <summary>Gets the game contexts in which the plug-in was asked for.</summary>
    /// <returns>The known game contexts.</returns>
    public static IEnumerable<IGameContext> KnownContexts() => Contexts.Keys.ToList();

    /// <summary>Finds the player who is online with an account in one of the game contexts.</summary>
    /// <param name="contexts">The game contexts.</param>
    /// <param name="login">The login name of the account.</param>
    /// <returns>The player, or null when the account isn't online.</returns>
    public static async ValueTask<Player?> FindPlayerAsync(IEnumerable<IGameContext> contexts, string login)
    {
        if (string.IsNullOrWhiteSpace(login))
        {
            return null;
        }

        foreach (var context in contexts)
        {
            var players = await context.GetPlayersAsync().ConfigureAwait(false);
            var player = players.FirstOrDefault(p => string.Equals(p.Account?.LoginName?.Trim(), login.Trim(), StringComparison.OrdinalIgnoreCase));
            if (player is not null)
            {
                return player;
            }
        }

        return null;
    }

    /// <summary>Forgets the PIN the player entered in this session, so it is asked for again.</summary>
    /// <param name="player">The player.</param>
    public static void ForgetEntered(Player player) => Entered.Remove(player);

    /// <summary>Describes an item for the lock list and the histories, e.g. "Kris +9".</summary>
    /// <param name="item">The item.</param>
    /// <returns>The description.</returns>
    public static string Describe(Item item)
    {
        var name = item.Definition?.Name.ValueInNeutralLanguage;
        if (string.IsNullOrWhiteSpace(name))
        {
            name = item.Definition is { } definition ? $"Item {definition.Group}/{definition.Number}" : "Item";
        }

        return item.Level > 0 ? $"{name} +{item.Level}" : name;
    }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new AccountSafetyConfiguration();

    /// <summary>Gets the engine built from the current configuration.</summary>
    /// <returns>The engine.</returns>
    public AccountSafetyEngine GetEngine()
    {
        var configuration = this.Configuration ??= new AccountSafetyConfiguration();
        if (this._engine is { } cached && ReferenceEquals(cached.Configuration, configuration))
        {
            return cached.Engine;
        }

        var engine = new AccountSafetyEngine(configuration, AccountSafetyStore.Open(configuration.FileName));
        this._engine = (configuration, engine);
        return engine;
    }

    /// <inheritdoc />
    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        if (currentState != PlayerState.EnteredWorld || player.Account is not { } account)
        {
            return;
        }

        // A new session starts locked whenever a PIN is set.
        ForgetEntered(player);
        player.IsVaultLocked = AccountSafetyEngine.HasPin(account.VaultPassword);
        var engine = this.GetEngine();
        var (previous, changed) = engine.EnterWorld(account.LoginName, (player as IHasIpAddress)?.IpAddress ?? string.Empty, DateTime.UtcNow);
        if (changed && previous is not null && engine.Configuration.NotifyNewAddress)
        {
            var vietnamese = IsVietnamese(player);
            await player.ShowBlueMessageAsync(vietnamese
                ? $"Tài khoản vào từ địa chỉ mới. Lần trước: {AccountSafetyEngine.Mask(previous.Address)} lúc {engine.Local(previous.AtUtc, true)}."
                : $"This account signed in from a new address. Last time: {AccountSafetyEngine.Mask(previous.Address)} at {engine.Local(previous.AtUtc, false)}.").ConfigureAwait(false);
        }

        await this.SendStateAsync(player, eligible: false).ConfigureAwait(false);
    }

    /// <summary>Checks a PIN the player entered; a correct one unlocks his session.</summary>
    /// <param name="player">The player.</param>
    /// <param name="normalizedPin">The normalized PIN, or null when the input wasn't one.</param>
    /// <param name="unlocksVault">Whether the vault window is told about the unlock, too.</param>
    /// <returns>The outcome of the check.</returns>
    public async ValueTask<PinCheck> EnterPinAsync(Player player, string? normalizedPin, bool unlocksVault)
    {
        var vietnamese = IsVietnamese(player);
        if (player.Account is not { } account)
        {
            return new PinCheck(PinCheckResult.NoPin, 0, null);
        }

        var engine = this.GetEngine();
        var now = DateTime.UtcNow;
        var check = engine.CheckPin(account.LoginName, account.VaultPassword, normalizedPin, now);
        switch (check.Result)
        {
            case PinCheckResult.Ok:
            case PinCheckResult.NoPin:
                Entered.AddOrUpdate(player, new StrongBox<DateTime>(now));
                player.IsVaultLocked = false;
                if (unlocksVault)
                {
                    await player.InvokeViewPlugInAsync<IShowVaultLockChangeResponse>(p => p.ShowResponseAsync(VaultLockChangeResult.Unlocked)).ConfigureAwait(false);
                }

                break;
            case PinCheckResult.Wrong:
                await player.ShowBlueMessageAsync(vietnamese
                    ? $"Sai mã PIN. Còn {check.TriesLeft} lần thử."
                    : $"Wrong PIN. {check.TriesLeft} tries left.").ConfigureAwait(false);
                break;
            case PinCheckResult.LockedOut:
                await player.ShowBlueMessageAsync(vietnamese
                    ? $"Nhập sai quá nhiều lần. Hãy thử lại sau {engine.Local(check.LockedOutUntilUtc ?? now, true)}."
                    : $"Too many wrong PINs. Try again after {engine.Local(check.LockedOutUntilUtc ?? now, false)}.").ConfigureAwait(false);
                break;
        }

        await this.SendStateAsync(player, eligible: false).ConfigureAwait(false);
        return check;
    }

    /// <summary>Locks the PIN of the session again at once, after the player proved he knows it.</summary>
    /// <param name="player">The player.</param>
    /// <param name="normalizedPin">The normalized PIN, or null when the input wasn't one.</param>
    /// <returns>The task.</returns>
    public async ValueTask LockPinAsync(Player player, string? normalizedPin)
    {
        var vietnamese = IsVietnamese(player);
        if (player.Account is not { } account)
        {
            return;
        }

        if (!AccountSafetyEngine.HasPin(account.VaultPassword))
        {
            await player.ShowBlueMessageAsync(vietnamese ? "Bạn chưa đặt mã PIN." : "You have no PIN set.").ConfigureAwait(false);
            return;
        }

        var check = this.GetEngine().CheckPin(account.LoginName, account.VaultPassword, normalizedPin, DateTime.UtcNow);
        if (check.Result != PinCheckResult.Ok)
        {
            await player.ShowBlueMessageAsync(check.Result == PinCheckResult.LockedOut
                ? (vietnamese ? "Nhập sai quá nhiều lần, hãy thử lại sau." : "Too many wrong PINs, try again later.")
                : (vietnamese ? $"Sai mã PIN. Còn {check.TriesLeft} lần thử." : $"Wrong PIN. {check.TriesLeft} tries left.")).ConfigureAwait(false);
            return;
        }

        ForgetEntered(player);
        player.IsVaultLocked = true;
        await player.ShowBlueMessageAsync(vietnamese ? "Đã khóa lại mật khẩu cấp 2." : "The second password is locked again.").ConfigureAwait(false);
        await this.SendStateAsync(player, eligible: false).ConfigureAwait(false);
    }

    /// <summary>Records a PIN which the player set in the game; his session stays unlocked.</summary>
    /// <param name="player">The player.</param>
    public void PinSetInGame(Player player)
    {
        if (player.Account is not { } account)
        {
            return;
        }

        var now = DateTime.UtcNow;
        this.GetEngine().PinChanged(account.LoginName, now);
        Entered.AddOrUpdate(player, new StrongBox<DateTime>(now));
    }

    /// <summary>Locks the item in a slot of the player's inventory.</summary>
    /// <param name="player">The player.</param>
    /// <param name="requested">Whether the player asked from the account safety window; then the window gets the new state.</param>
    /// <param name="slot">The inventory slot.</param>
    /// <returns>The task.</returns>
    public async ValueTask LockItemAsync(Player player, bool requested, byte slot)
    {
        var vietnamese = IsVietnamese(player);
        if (player.Account is not { } account || player.Inventory?.GetItem(slot) is not { } item)
        {
            await player.ShowBlueMessageAsync(vietnamese ? "Không có vật phẩm ở ô đó." : "There is no item in that cell.").ConfigureAwait(false);
            return;
        }

        var description = Describe(item);
        var result = this.GetEngine().Lock(account.LoginName, item.GetId(), description, player.SelectedCharacter?.Name ?? string.Empty, DateTime.UtcNow);
        await player.ShowBlueMessageAsync(result switch
        {
            ItemLockResult.Locked => vietnamese ? $"Đã khóa {description}." : $"{description} is locked.",
            ItemLockResult.AlreadyLocked => vietnamese ? $"{description} đã được khóa." : $"{description} is already locked.",
            ItemLockResult.UnlockCancelled => vietnamese ? $"Đã hủy mở khóa {description}." : $"The unlock of {description} is cancelled.",
            ItemLockResult.TooMany => vietnamese ? "Bạn đã khóa quá nhiều vật phẩm." : "You have locked too many items.",
            _ => vietnamese ? "Khóa vật phẩm đang tắt." : "Item locks are off.",
        }).ConfigureAwait(false);
        if (requested)
        {
            await this.SendStateAsync(player, eligible: true).ConfigureAwait(false);
        }
    }

    /// <summary>Refuses an action on a locked item, and tells the player why.</summary>
    /// <param name="player">The player.</param>
    /// <param name="item">The item.</param>
    /// <returns>True when the item is locked and the action is refused.</returns>
    public async ValueTask<bool> RefuseLockedItemAsync(Player player, Item item)
    {
        if (player.Account is not { } account || !this.GetEngine().IsLocked(account.LoginName, item.GetId(), DateTime.UtcNow))
        {
            return false;
        }

        await player.ShowBlueMessageAsync(IsVietnamese(player)
            ? $"{Describe(item)} đang bị khóa."
            : $"{Describe(item)} is locked.").ConfigureAwait(false);
        return true;
    }

    /// <summary>Refuses an action which the configuration guards with the PIN while the player's session is locked.</summary>
    /// <param name="player">The player.</param>
    /// <param name="action">The action, e.g. a trade or the opening of a personal store.</param>
    /// <returns>True when the action is refused (the player is told why).</returns>
    public async ValueTask<bool> RefuseWithoutPinAsync(Player player, SafetyAction action)
    {
        if (!player.IsVaultLocked || !this.GetEngine().IsRequired(action))
        {
            return false;
        }

        await player.ShowBlueMessageAsync(IsVietnamese(player)
            ? "Hãy nhập mã PIN trước."
            : "Enter your PIN first.").ConfigureAwait(false);
        return true;
    }

    /// <summary>Sends the account safety state to the player's client.</summary>
    /// <param name="player">The player.</param>
    /// <param name="eligible">Whether the player asked for it; otherwise it is pushed.</param>
    /// <returns>The task.</returns>
    public async ValueTask SendStateAsync(Player player, bool eligible)
    {
        if (player.Account is not { } account)
        {
            return;
        }

        var engine = this.GetEngine();
        var now = DateTime.UtcNow;
        var unlockedUntil = Entered.TryGetValue(player, out var entered) && engine.Configuration.UnlockedMinutes > 0
            ? entered.Value.AddMinutes(engine.Configuration.UnlockedMinutes)
            : (DateTime?)null;
        var json = JsonSerializer.Serialize(new
        {
            hasPin = AccountSafetyEngine.HasPin(account.VaultPassword),
            unlocked = !player.IsVaultLocked,
            unlockedUntil,
            lockedOutUntil = engine.LockedOutUntil(account.LoginName, now),
            requireForVault = engine.Configuration.RequireForVault,
            requireForTrade = engine.Configuration.RequireForTrade,
            requireForPersonalStore = engine.Configuration.RequireForPersonalStore,
            itemLockEnabled = engine.Configuration.ItemLockEnabled,
            locks = engine.Locks(account.LoginName, now).Select(l => new { id = l.ItemId, description = l.Description, character = l.Character, unlockAt = l.UnlockAtUtc }),
        });
        await player.InvokeViewPlugInAsync<IRenvolorAccountSafetyViewPlugIn>(p => p.ShowAccountSafetyAsync(json, eligible)).ConfigureAwait(false);
    }

    private static bool IsVietnamese(Player player) => player.Culture.TwoLetterISOLanguageName == "vi";
}
