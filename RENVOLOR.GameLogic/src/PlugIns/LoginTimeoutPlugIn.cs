using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Guid = System.Runtime.InteropServices.GuidAttribute;

using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.Properties;
using static RENVOLOR.GameLogic.Properties.PlugInResources;

namespace RENVOLOR.GameLogic.PlugIns;

[PlugIn]
[Display(Name = nameof(LoginTimeoutPlugIn_Name), Description = nameof(LoginTimeoutPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("7CCAB352-EB98-48E4-A6D1-751F3E45EBFD")]
public class LoginTimeoutPlugIn : IPeriodicTaskPlugIn, ISupportCustomConfiguration<LoginTimeoutPlugInConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    #region Properties

    public LoginTimeoutPlugInConfiguration? Configuration { get; set; }

    #endregion

    #region Methods

    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        // We do not use the configured (de)initialization, since then the plug-in could be reinitialized with
        // a new configuration while the timeout for a player hasn't passed, which would give him some additional time.
        // And the game server might be delayed anyway anytime when there are many monsters or much players
        // and we do therefore not need to be so precise here.
        var configuration = Configuration ??= CreateDefaultConfiguration();

        var timeout = configuration.Timeout;
        var now = DateTime.UtcNow;

        var players = await gameContext.GetPlayersAsync().ConfigureAwait(false);

        foreach (var player in players)
        {
            if (player.PlayerState.CurrentState != PlayerState.LoginScreen)
            {
                // Player is not on login screen.
                continue;
            }

            // The first periodic run that sees the player on the login screen records the start
            // time, so the timeout counts from that run rather than from the moment of connecting.
            var waitingSinceHolder = _waitingSince.GetValue(player, _ => new StrongBox<DateTime>(now));
            var waitingSince = waitingSinceHolder.Value;

            // With the default of 5 minutes, a player first seen at time t is disconnected on the
            // first run at or after t + 5 minutes.
            if (now - waitingSince < timeout)
            {
                // Player has not been waiting long enough to timeout; wait longer.
                continue;
            }

            player.Logger.LogInformation("Disconnecting {Player}, because it didn't log in within {Timeout}.", player, timeout);

            // A failed disconnect is only logged, so the remaining players are still checked in
            // this run.
            try
            {
                await player.DisconnectAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                player.Logger.LogError(ex, "Error when disconnecting {Player} after the login timeout.", player);
            }
        }
    }

    public void ForceStart()
    {
    }

    public object CreateDefaultConfig() => CreateDefaultConfiguration();

    private static LoginTimeoutPlugInConfiguration CreateDefaultConfiguration()
    {
        return new LoginTimeoutPlugInConfiguration();
    }
    #endregion

    /// <summary>
    /// Weak keys let an entry disappear once its Player is collected, so disconnected players need
    /// no explicit cleanup.
    /// </summary>
    private readonly ConditionalWeakTable<Player, StrongBox<DateTime>> _waitingSince = new();
}
