/*
 * Buys back a dead gate or statue for officers of the castle owner. The public entry point runs
 * the purchase core, then shows the outcome in the player's view and returns it. The core first
 * checks that the siege feature is enabled. It then holds the context's administrative gate for
 * every later step, so the state checks, payment, reset of upgrade levels and saving of NPC states
 * run one caller at a time. Gates and statues are priced from configuration, and any other
 * structure fails.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CastleSiege.NPC;
using RENVOLOR.GameLogic.Views.CastleSiege;

namespace RENVOLOR.GameLogic.CastleSiege.Actions;

/// <summary>
/// Обрабатывает покупку защитного сооружения.
/// </summary>
public static class CastleSiegeNpcBuyAction
{
    /// <summary>
    /// Покупает защитное сооружение и отправляет результат игроку.
    /// </summary>
    public static async ValueTask<CastleSiegeNpcOperationResult> BuyAsync(
        Player player,
        CastleSiegeContext context,
        uint npcNumber,
        uint npcIndex)
    {
        // The view is called for every result, failures included, so the client gets a reply to
        // each request.
        var result = await BuyCoreAsync(player, context, npcNumber, npcIndex).ConfigureAwait(false);
        await player.InvokeViewPlugInAsync<ICastleSiegeNpcOperationResultPlugIn>(
            view => view.ShowBuyResultAsync(result, npcNumber, npcIndex)).ConfigureAwait(false);
        return result;
    }

    private static async ValueTask<CastleSiegeNpcOperationResult> BuyCoreAsync(
        Player player,
        CastleSiegeContext context,
        uint npcNumber,
        uint npcIndex)
    {
        // A null context or a disabled configuration fails before the gate is awaited, so this
        // path never reaches the release in finally.
        if (context?.Configuration is not { Enabled: true })
            return CastleSiegeNpcOperationResult.Failed;
        await context.AdministrativeGate.WaitAsync().ConfigureAwait(false);
        try
        {
            if (context.CurrentState == CastleSiegeState.End)
                return CastleSiegeNpcOperationResult.Failed;
            if (!await CastleSiegeNpcAuthorization.IsOwnerOfficerAsync(player, context).ConfigureAwait(false))
                return CastleSiegeNpcOperationResult.NotAuthorized;

            var runtime = context.NpcController.FindDefenseStructure(npcNumber, npcIndex);
            // A structure that is still alive cannot be bought. A missing structure passes this
            // check and fails on the next one.
            if (runtime is { IsAlive: true })
                return CastleSiegeNpcOperationResult.RequirementNotMet;
            if (runtime?.PersistedState is not { } state)
                return CastleSiegeNpcOperationResult.Failed;

            var monsterNumber = runtime.Definition.MonsterDefinition?.Number;
            // Full health is the first entry of the monster's Value upgrade table. If that table
            // is missing, health is 0, and the check below rejects the purchase just as it does
            // for unknown monster types, which get (0, 0).
            var (price, fullHealth) = monsterNumber == CastleSiegeGate.MonsterNumber
                ? (
                    context.Configuration.GateBuyPrice,
                    context.Configuration.GetUpgrades(CastleSiegeGate.MonsterNumber, CastleSiegeUpgradeType.Value)?.GetValue(0) ?? 0)
                : monsterNumber == CastleSiegeStatue.MonsterNumber
                    ? (
                        context.Configuration.StatueBuyPrice,
                        context.Configuration.GetUpgrades(CastleSiegeStatue.MonsterNumber, CastleSiegeUpgradeType.Value)?.GetValue(0) ?? 0)
                    : (0, 0);
            if (price <= 0 || fullHealth <= 0)
                return CastleSiegeNpcOperationResult.Failed;
            // Money is taken only after every check has passed, so the failures above leave the
            // player's money untouched.
            if (!player.TryRemoveMoney(price))
                return CastleSiegeNpcOperationResult.InsufficientMoney;

            // A bought structure starts over with all upgrade levels at zero and full health.
            state.DefenseLevel = 0;
            state.LifeLevel = 0;
            state.RegenLevel = 0;
            state.CurrentHp = fullHealth;
            // In the Complete or Remain states the structure is respawned at once, and a respawned
            // gate is then closed. In other states it is only marked alive.
            if (context.CurrentState is CastleSiegeState.Complete or CastleSiegeState.Remain)
            {
                await context.NpcController.RespawnAsync(runtime).ConfigureAwait(false);
                if (runtime.SpawnedInstance is CastleSiegeGate gate)
                    await gate.CloseAsync().ConfigureAwait(false);
            }
            else
            {
                runtime.IsAlive = true;
            }
            // Saving happens while the gate is still held, so the stored states match the changes
            // just made.
            await context.SaveNpcStatesAsync().ConfigureAwait(false);
            return CastleSiegeNpcOperationResult.Success;
        }
        finally
        {
            // The gate is released on every path after it was awaited, including returns and
            // exceptions.
            context.AdministrativeGate.Release();
        }
    }
}
