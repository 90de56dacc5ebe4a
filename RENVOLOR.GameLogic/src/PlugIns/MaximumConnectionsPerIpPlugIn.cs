/*
 * Limits how many logged-in players may share one network address. When a player becomes
 * Authenticated, the code counts the other players in the same game context whose address matches
 * exactly. If that count reaches the configured maximum, the new player gets a message and is
 * disconnected.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Properties;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Disconnects a player who logs in while the configured number of other logged-in players already share his
/// network address.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.MaximumConnectionsPerIpPlugIn_Name), Description = nameof(PlugInResources.MaximumConnectionsPerIpPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("3E7F2C9A-5B41-4D86-A0F3-8C1D6E2B9F47")]
public class MaximumConnectionsPerIpPlugIn : IPlayerStateChangedPlugIn, ISupportCustomConfiguration<MaximumConnectionsPerIpPlugInConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <inheritdoc />
    public MaximumConnectionsPerIpPlugInConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public object? CreateDefaultConfig() => new MaximumConnectionsPerIpPlugInConfiguration();

    /// <inheritdoc />
    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only the change into Authenticated is checked, and players with no address or an empty
        // one are never limited.
        if (currentState != PlayerState.Authenticated
            || player is not IHasIpAddress { IpAddress: { Length: > 0 } address })
        {
            return;
        }

        // Without a configuration, the defaults of a new configuration apply.
        var maximum = (this.Configuration ?? new MaximumConnectionsPerIpPlugInConfiguration()).MaximumConnectionsPerIp;
        var others = 0;
        await player.GameContext.ForEachPlayerAsync(other =>
        {
            // The player itself is excluded by reference, and only players with an account who are
            // not at the login screen, disconnected or finished are counted.
            if (!ReferenceEquals(other, player)
                && other.Account is not null
                && other.PlayerState.CurrentState != PlayerState.LoginScreen
                && other.PlayerState.CurrentState != PlayerState.Disconnected
                && other.PlayerState.CurrentState != PlayerState.Finished
                && other is IHasIpAddress { IpAddress: { } otherAddress }
                && string.Equals(otherAddress, address, StringComparison.Ordinal))
            {
                others++;
            }

            return Task.CompletedTask;
        }).ConfigureAwait(false);

        // With a maximum of 2 and two others on the address, 2 >= 2 and this third player is
        // dropped.
        if (others >= maximum)
        {
            await player.ShowBlueMessageAsync($"Connection limit reached: at most {maximum} connections per address.").ConfigureAwait(false);
            // The message is sent first, while the connection is still open.
            await player.DisconnectAsync().ConfigureAwait(false);
        }
    }
}
