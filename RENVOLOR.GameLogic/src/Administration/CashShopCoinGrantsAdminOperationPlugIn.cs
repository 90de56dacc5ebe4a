/*
 * Looks up a connected, in-world player by account login name, applies that account's pending cash
 * shop coin grants, and returns the resulting coin and point balances. PreviewAsync and
 * ExecuteAsync both validate the argument through GetLoginName and resolve the player through
 * FindPlayerAsync, so a preview fails in the same cases an execution would. ExecuteAsync does not
 * read expectedPreview. After applying the grants, it pushes the new points to the client only
 * when that player's cash shop is open. Key returns OperationName, so a strategy lookup by that
 * string resolves to this plugin.
 */
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views.CashShop;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.Administration;

/// <summary>Applies the pending account cash grants of a character in the game.</summary>
[RENVOLOR.PlugIns.PlugIn]
[System.ComponentModel.DataAnnotations.Display(
    Name = nameof(PlugInResources.CashShopCoinGrantsAdminOperationPlugIn_Name),
    Description = nameof(PlugInResources.CashShopCoinGrantsAdminOperationPlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("5C8E3A61-0B7F-4D92-A4E6-19F2C7B83D05")]
public sealed class CashShopCoinGrantsAdminOperationPlugIn
    : IAdminOperationPlugIn, IStrategyPlugIn<string>
{
    /// <summary>
    /// Serves as both the strategy key and the operation name in the descriptor.
    /// </summary>
    public const string OperationName = "cash_shop_apply_grants";

    public string Key => OperationName;

    /// <summary>
    /// A new descriptor and schema are built on every read. The 10-character maxLength matches the
    /// length check in GetLoginName.
    /// </summary>
    public AdminPluginOperationInfo Operation => new(
        GetType().GUID,
        OperationName,
        "Applies the pending cash shop coin grants of an account which is in the game, so that its balance changes at once.",
        "Operator",
        Elevatable: false,
        ElevationRequired: false,
        MutatesState: true,
        InputSchema: new JsonObject
        {
            ["type"] = "object",
            ["required"] = new JsonArray("loginName"),
            ["properties"] = new JsonObject
            {
                ["loginName"] = new JsonObject { ["type"] = "string", ["maxLength"] = 10 }
            }
        });

    public async ValueTask<JsonObject> PreviewAsync(
        IGameContext context,
        JsonObject arguments,
        CancellationToken cancellationToken)
    {
        Player player = await FindPlayerAsync(
            context, GetLoginName(arguments)).ConfigureAwait(false);
        // The character name becomes null when no character is selected, because of the ?.
        // operator.
        return new JsonObject
        {
            ["loginName"] = player.Account.LoginName,
            ["characterName"] = player.SelectedCharacter?.Name
        };
    }

    public async ValueTask<JsonObject> ExecuteAsync(
        IGameContext context,
        JsonObject arguments,
        JsonObject expectedPreview,
        CancellationToken cancellationToken)
    {
        Player player = await FindPlayerAsync(context, GetLoginName(arguments)).ConfigureAwait(false);
        // The grants are applied before the account is read, so the returned balances already
        // include them.
        await player.ApplyPendingCashShopCoinGrantsAsync().ConfigureAwait(false);
        Account account = player.Account;

        // A closed cash shop receives no points update from this method.
        if (player.IsCashShopOpen)
        {
            await player.InvokeViewPlugInAsync<ICashShopViewPlugIn>(
                p => p.ShowPointsAsync(account)).ConfigureAwait(false);
        }

        return new()
        {
            ["loginName"] = account.LoginName,
            ["wCoinC"] = account.WCoinC,
            ["wCoinP"] = account.WCoinP,
            ["goblinPoints"] = account.GoblinPoints
        };
    }

    private static string GetLoginName(JsonObject arguments)
    {
        try
        {
            // A non-string value makes GetValue throw InvalidOperationException, which is rethrown
            // as ArgumentException. A missing value, an empty string or one longer than 10
            // characters falls through to the second throw. For example, "abcdefghijk" (11
            // characters) is rejected.
            if (arguments["loginName"]?.GetValue<string>() is { Length: > 0 and <= 10 } value)
                return value;
        }
        catch (InvalidOperationException ex)
        {
            throw new ArgumentException(
                "Give the loginName of the account.", nameof(arguments), ex);
        }
        throw new ArgumentException(
            "Give the loginName of the account.", nameof(arguments));
    }

    /// <summary>
    /// The login name is compared ordinally and ignoring case. Offline, disconnected and
    /// not-yet-entered-world players are skipped, the first match wins, and no match throws
    /// ArgumentException.
    /// </summary>
    private static async ValueTask<Player> FindPlayerAsync(IGameContext context, string loginName) =>
        (await context.GetPlayersAsync().ConfigureAwait(false))
            .FirstOrDefault(p => p is not OfflinePlayer &&
                                 p.IsConnected &&
                                 p.PlayerState.CurrentState == PlayerState.EnteredWorld &&
                                 string.Equals(p.Account?.LoginName, loginName,
                                     StringComparison.OrdinalIgnoreCase))
        ?? throw new ArgumentException("The account is not in the game on this server.",
            nameof(loginName));
}
