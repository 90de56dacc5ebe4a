/*
 * Decides whether a player may start an offline shop session using plain flags and numbers that
 * the caller gathers, so it reads and changes no game state. EvaluateStart runs its checks in a
 * fixed order and returns the first failing reason. If every check passes, it returns an allowed
 * decision carrying the clamped fee, the duration limit and the sold-out flag. IsExpired compares
 * a running session against that duration limit.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Versioning;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlayerShopCurrencies;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.PlugIns;
using RENVOLOR.Pathfinding;
using RENVOLOR.GameLogic.Views;
using System;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.OfflineTrade;

/// <summary>
/// Result of evaluating whether a player may start an offline shop vending session.
/// </summary>
public readonly record struct OfflineTradeDecision(
    bool Allowed,
    OfflineTradeDenialReason Reason,
    int ZenFee,
    int MaxDurationHours,
    bool StopWhenSoldOut);

/// <summary>
/// Pure gate logic for offline trade, kept stateless for easy unit testing.
/// </summary>
public static class OfflineTradeEngine
{
    /// <summary>
    /// The check order decides which reason a player sees when several fail; a dead player standing
    /// outside a safe zone gets NotAlive, not NotInSafeZone.
    /// </summary>
    public static OfflineTradeDecision EvaluateStart(
        OfflineTradeConfiguration config,
        bool isPlugInActive,
        bool hasCharacter,
        bool isAlive,
        bool isInMiniGame,
        bool alreadyOffline,
        bool isStoreOpen,
        int storeItemCount,
        bool isSafeZone,
        short mapNumber,
        int level,
        long zen,
        bool usesNonZenCurrency)
    {
        ArgumentNullException.ThrowIfNull(config);

        if (!isPlugInActive)
            return Deny(OfflineTradeDenialReason.Disabled);
        if (!hasCharacter)
            return Deny(OfflineTradeDenialReason.NoCharacterSelected);
        if (!isAlive)
            return Deny(OfflineTradeDenialReason.NotAlive);
        if (isInMiniGame)
            return Deny(OfflineTradeDenialReason.InMiniGame);
        if (alreadyOffline)
            return Deny(OfflineTradeDenialReason.AlreadyOffline);
        if (!isStoreOpen)
            return Deny(OfflineTradeDenialReason.StoreNotOpen);
        if (storeItemCount <= 0)
            return Deny(OfflineTradeDenialReason.StoreEmpty);
        if (config.SafeZoneOnly && !isSafeZone)
            return Deny(OfflineTradeDenialReason.NotInSafeZone);

        var allowedMaps = config.AllowedMapNumbers;
        // A null or empty map list allows every map; a non-empty list admits only the map numbers
        // it contains.
        if (allowedMaps is { Count: > 0 } && !config.AllowedMapNumbers!.Contains(mapNumber))
            return Deny(OfflineTradeDenialReason.MapNotAllowed);
        // A MinimumLevel of 0 or below still requires level 1.
        if (level < Math.Max(1, config.MinimumLevel))
            return Deny(OfflineTradeDenialReason.LevelTooLow);
        if (!config.AllowCoinCurrencies && usesNonZenCurrency)
            return Deny(OfflineTradeDenialReason.CoinCurrenciesNotAllowed);

        // Negative fees count as 0. With a fee of 500 and 300 Zen, the denial carries 500 so the
        // message can state the amount.
        var fee = Math.Max(0, config.OpenFeeZen);
        if (fee > 0 && zen < fee)
            return Deny(OfflineTradeDenialReason.NotEnoughZen, fee);

        // A negative MaxDurationHours becomes 0, which IsExpired reads as no time limit.
        return new OfflineTradeDecision(
            Allowed: true,
            Reason: OfflineTradeDenialReason.None,
            ZenFee: fee,
            MaxDurationHours: Math.Max(0, config.MaxDurationHours),
            StopWhenSoldOut: config.StopWhenSoldOut);
    }

    /// <summary>True when the session has exceeded its maximum duration.</summary>
    public static bool IsExpired(DateTime startedAtUtc, DateTime nowUtc, int maxDurationHours) =>
        maxDurationHours > 0 && nowUtc - startedAtUtc >= TimeSpan.FromHours(maxDurationHours);

    /// <summary>
    /// Denials always report zero duration and StopWhenSoldOut true; TryStartAsync reads only
    /// Reason and ZenFee from them.
    /// </summary>
    private static OfflineTradeDecision Deny(OfflineTradeDenialReason reason, int fee = 0) =>
        new(false, reason, fee, 0, true);
}
