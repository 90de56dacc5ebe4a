/*
 * Records when a real player account enters or leaves the world. It skips template players, bot
 * accounts, accounts without an account object and accounts with an empty id. For the rest it
 * stamps the current UTC time through GiftBoxActivity. Any failure is logged as a warning and
 * never reaches the caller, and the method always returns a completed task.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

/// <summary>Records the latest entry observed for persistent client accounts.</summary>
[PlugIn, Display(Name = "GiftBoxActivityPlugIn_Name", Description = "GiftBoxActivityPlugIn_Description",
    ResourceType = typeof(Properties.PlugInResources)), Guid("22FA3C8E-5E29-48AB-9C1B-1375B4B90C74")]
public sealed class GiftBoxActivityPlugIn : IPlayerStateChangedPlugIn
{
    private readonly IRenvolorPlayerStateRowBackend? _backend;
    private readonly TimeProvider _clock;
    /// <summary>
    /// The parameterless constructor leaves the backend null, so each event resolves it from the
    /// registry; the internal one lets tests inject a backend and clock.
    /// </summary>
    public GiftBoxActivityPlugIn() : this(null) { }
    internal GiftBoxActivityPlugIn(IRenvolorPlayerStateRowBackend? backend, TimeProvider? clock = null)
    { _backend = backend; _clock = clock ?? TimeProvider.System; }

    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        if (player.IsTemplatePlayer || player.Account is not { IsBot: false, } otherAccount || otherAccount.GetId() == Guid.Empty)
            return ValueTask.CompletedTask;
        // Passes when either state is EnteredWorld, so both entering and leaving the world update
        // the time.
        if (currentState != PlayerState.EnteredWorld && previousState != PlayerState.EnteredWorld) return ValueTask.CompletedTask;
        try
        {
            // Uses save/renvolor-state.json under the application base directory.
            var backend = _backend ?? RenvolorPlayerStateRowStoreRegistry.GetBackend(
                Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json"));
            // A fresh GiftBoxActivity per event still shares the per-backend cache and lock.
            new GiftBoxActivity(backend).Observe(otherAccount.GetId(), _clock.GetUtcNow().UtcDateTime);
        }
        catch (Exception ex) { player.Logger.LogWarning(ex,
            "Could not record gift box activity for account {AccountId}.", otherAccount.GetId()); }
        return ValueTask.CompletedTask;
    }
}
