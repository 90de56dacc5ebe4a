using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.Offline;

/// <summary>
/// Keeps the offline players: characters which stay in the game after their owner disconnected.
/// </summary>
public class OfflinePlayerManager
{
    private readonly IGameContext gameContext;

    private readonly ConcurrentDictionary<string, OfflinePlayer?> players = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Initializes a new instance of the <see cref="OfflinePlayerManager"/> class.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    public OfflinePlayerManager(IGameContext gameContext)
    {
        this.gameContext = gameContext;
    }

    /// <summary>
    /// Gets the active offline players.
    /// </summary>
    public IEnumerable<OfflinePlayer> OfflinePlayers => this.players.Values.OfType<OfflinePlayer>().ToList();

    /// <summary>
    /// Determines whether an offline player of the account is active.
    /// </summary>
    /// <param name="accountLoginName">The login name of the account.</param>
    /// <returns><c>true</c> if an offline player of the account is active or starting.</returns>
    public bool IsActive(string accountLoginName) => this.players.ContainsKey(accountLoginName);

    /// <summary>
    /// Starts the offline trade of the player: its progress is saved, the player disconnects and an offline player
    /// takes the character over at the same place, until <paramref name="maxDurationHours"/> passed.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="accountLoginName">The login name of the account.</param>
    /// <param name="maxDurationHours">The maximum duration in hours; 0 for no limit.</param>
    /// <param name="stopWhenSoldOut">If set to <c>true</c>, the offline trade stops when the shop is sold out.</param>
    /// <returns><c>true</c> if the offline player took over.</returns>
    public async ValueTask<bool> StartOffTradeAsync(Player player, string accountLoginName, int maxDurationHours, bool stopWhenSoldOut)
    {
        if (player.SelectedCharacter is not { } character || player.CurrentMap is not { } map || !this.players.TryAdd(accountLoginName, null))
        {
            return false;
        }

        try
        {
            if (!await player.SaveProgressAsync().ConfigureAwait(false))
            {
                this.players.TryRemove(accountLoginName, out _);
                return false;
            }

            var offlinePlayer = new OfflinePlayer(this.gameContext, accountLoginName)
            {
                StopWhenSoldOut = stopWhenSoldOut,
                IsOffTrade = true,
                EndsAtUtc = maxDurationHours > 0 ? DateTime.UtcNow.AddHours(maxDurationHours) : null,
            };
            offlinePlayer.Account = await offlinePlayer.PersistenceContext.GetAccountByLoginNameAsync(accountLoginName).ConfigureAwait(false);
            var offlineCharacter = offlinePlayer.Account?.Characters.FirstOrDefault(c => c.Name == character.Name);
            if (offlineCharacter is null)
            {
                this.players.TryRemove(accountLoginName, out _);
                return false;
            }

            var position = player.Position;
            await player.DisconnectAsync().ConfigureAwait(false);

            await offlinePlayer.SetSelectedCharacterAsync(offlineCharacter).ConfigureAwait(false);
            foreach (var state in new[] { PlayerState.LoginScreen, PlayerState.Authenticated, PlayerState.CharacterSelection, PlayerState.EnteredWorld })
            {
                await offlinePlayer.PlayerState.TryAdvanceToAsync(state).ConfigureAwait(false);
            }

            await this.gameContext.AddPlayerAsync(offlinePlayer).ConfigureAwait(false);
            await offlinePlayer.WarpToAsync(new ExitGate { Map = map.Definition, X1 = position.X, X2 = position.X, Y1 = position.Y, Y2 = position.Y }).ConfigureAwait(false);
            this.players[accountLoginName] = offlinePlayer;
            if (offlinePlayer.EndsAtUtc is { } endsAt)
            {
                _ = this.StopAtAsync(offlinePlayer, endsAt);
            }

            return true;
        }
        catch (Exception ex)
        {
            this.players.TryRemove(accountLoginName, out _);
            player.Logger.LogError(ex, "The offline trade of {Player} couldn't start.", player.Name);
            return false;
        }
    }

    /// <summary>
    /// Stops the offline player of the account: it leaves the game and its progress is saved.
    /// </summary>
    /// <param name="accountLoginName">The login name of the account.</param>
    /// <returns><c>true</c> if an offline player was stopped.</returns>
    public async ValueTask<bool> StopAsync(string accountLoginName)
    {
        if (!this.players.TryRemove(accountLoginName, out var offlinePlayer) || offlinePlayer is null)
        {
            return false;
        }

        await offlinePlayer.DisconnectAsync().ConfigureAwait(false);
        return true;
    }

    private async Task StopAtAsync(OfflinePlayer offlinePlayer, DateTime endsAtUtc)
    {
        for (var delay = endsAtUtc - DateTime.UtcNow; delay > TimeSpan.Zero; delay = endsAtUtc - DateTime.UtcNow)
        {
            await Task.Delay(delay < TimeSpan.FromDays(1) ? delay : TimeSpan.FromDays(1)).ConfigureAwait(false);
        }

        if (this.players.TryGetValue(offlinePlayer.AccountLoginName, out var current) && current == offlinePlayer)
        {
            await this.StopAsync(offlinePlayer.AccountLoginName).ConfigureAwait(false);
        }
    }
}
