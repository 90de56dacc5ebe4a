using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Shows the configured messages to every player of the game, one each interval, in turn.
/// </summary>
[PlugIn]
[Display(Name = "Server announcements", Description = "Shows the configured messages to every player in turn, one each interval.")]
[Guid("15C3337E-2D4A-47E7-A79F-ECFFAE6947C9")]
public class ServerAnnouncementsPlugIn : IPeriodicTaskPlugIn, IDisabledByDefault, ISupportCustomConfiguration<ServerAnnouncementsConfiguration>, ISupportDefaultCustomConfiguration
{
    private DateTime _nextUtc = DateTime.MinValue;
    private int _nextIndex;

    /// <inheritdoc />
    public ServerAnnouncementsConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public object? CreateDefaultConfig() => new ServerAnnouncementsConfiguration();

    /// <inheritdoc />
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var configuration = this.Configuration;
        var now = DateTime.UtcNow;
        if (configuration?.Messages is not { Count: > 0 } messages || now < this._nextUtc)
        {
            return;
        }

        this._nextUtc = now + (configuration.Interval > ServerAnnouncementsConfiguration.MinimumInterval ? configuration.Interval : ServerAnnouncementsConfiguration.MinimumInterval);
        // The list may have become shorter since the last message; then it starts over.
        var message = messages[this._nextIndex % messages.Count];
        this._nextIndex = (this._nextIndex % messages.Count) + 1;
        foreach (var player in await gameContext.GetPlayersAsync().ConfigureAwait(false))
        {
            // Players still choosing their character are not in the game world yet.
            if (player.SelectedCharacter is null)
            {
                continue;
            }

            // Only a "vi" culture gets the Vietnamese text, if there is one; everyone else gets English.
            var text = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(message.TextVi)
                ? message.TextVi
                : message.TextEn;
            await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(text, message.Type)).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Makes the next run show the next message right away.
    /// </summary>
    public void ForceStart() => this._nextUtc = DateTime.MinValue;
}
