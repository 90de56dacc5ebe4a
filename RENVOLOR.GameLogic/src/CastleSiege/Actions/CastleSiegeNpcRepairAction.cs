/*
 * Repairs a living gate or statue to full health for officers of the castle owner, then shows the
 * result with current and maximum health in the player's view. As with buying, the core runs under
 * the context's administrative gate, so checks, payment, healing and saving run one caller at a
 * time. Health comes from the spawned attackable NPC when one exists; otherwise it comes from the
 * persisted state and the controller's maximum. The cost combines missing health with upgrade
 * levels.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CastleSiege.NPC;
using RENVOLOR.GameLogic.Views.CastleSiege;

namespace RENVOLOR.GameLogic.CastleSiege.Actions;

/// <summary>
/// Обрабатывает ремонт защитного сооружения.
/// </summary>
public static class CastleSiegeNpcRepairAction
{
    /// <summary>
    /// Ремонтирует живые ворота или статую и отправляет результат игроку.
    /// </summary>
    public static async ValueTask<CastleSiegeNpcOperationResult> RepairAsync(
        Player player,
        CastleSiegeContext context,
        uint npcNumber,
        uint npcIndex)
    {
        // Health values reach the view even on failure. Failures before the structure is found
        // carry zeros.
        var (result, currentHealth, maximumHealth) = await RepairCoreAsync(player, context, npcNumber, npcIndex).ConfigureAwait(false);
        await player.InvokeViewPlugInAsync<ICastleSiegeNpcOperationResultPlugIn>(
            view => view.ShowRepairResultAsync(result, npcNumber, npcIndex, currentHealth, maximumHealth)).ConfigureAwait(false);
        return result;
    }

    private static async ValueTask<(CastleSiegeNpcOperationResult Result, int CurrentHealth, int MaximumHealth)> RepairCoreAsync(
        Player player,
        CastleSiegeContext context,
        uint npcNumber,
        uint npcIndex)
    {
        if (context?.Configuration is not { Enabled: true })
            return (CastleSiegeNpcOperationResult.Failed, 0, 0);
        await context.AdministrativeGate.WaitAsync().ConfigureAwait(false);
        try
        {
            if (context.CurrentState == CastleSiegeState.End)
                return (CastleSiegeNpcOperationResult.Failed, 0, 0);
            if (!await CastleSiegeNpcAuthorization.IsOwnerOfficerAsync(player, context).ConfigureAwait(false))
                return (CastleSiegeNpcOperationResult.NotAuthorized, 0, 0);

            var runtime = context.NpcController.FindDefenseStructure(npcNumber, npcIndex);
            // Only alive structures with persisted state can be repaired. Dead ones fail here,
            // while the buy action accepts only dead ones.
            if (runtime is not { IsAlive: true, PersistedState: { } state })
                return (CastleSiegeNpcOperationResult.Failed, 0, 0);

            var attackableNpc = runtime.SpawnedInstance as CastleSiegeAttackableNpc;
            // A spawned attackable instance supplies both health values. Without one, the maximum
            // comes from the controller and the current value from the persisted state.
            var maximumHealth = attackableNpc?.MaximumHealth ?? context.NpcController.GetMaximumHealth(runtime);
            var currentHealth = attackableNpc?.Health ?? state.CurrentHp;
            if (maximumHealth <= 0)
                return (CastleSiegeNpcOperationResult.Failed, currentHealth, maximumHealth);

            // The subtraction is done in long and clamped at zero, so a structure above its
            // maximum yields zero missing health rather than a negative cost.
            var missingHealth = Math.Max(0L, maximumHealth - (long)currentHealth);
            var monsterNumber = runtime.Definition.MonsterDefinition?.Number;
            // For example, a gate with maximum 1000, current 600, a cost of 5 per point, defense
            // level 2 and a cost of 100 per level costs 400*5 + 2*100 = 2200. A statue also adds
            // its regen level to the level count.
            var cost = monsterNumber == CastleSiegeGate.MonsterNumber
                ? missingHealth * context.Configuration.GateRepairCostPerHealthPoint
                    + state.DefenseLevel * (long)context.Configuration.RepairCostPerUpgradeLevel
                : monsterNumber == CastleSiegeStatue.MonsterNumber
                    ? missingHealth * context.Configuration.StatueRepairCostPerHealthPoint
                        + (state.DefenseLevel + state.RegenLevel) * (long)context.Configuration.RepairCostPerUpgradeLevel
                    : -1L;
            // Structures that are neither a gate nor a statue get -1 and fail here. Costs above
            // int.MaxValue also fail, because the cost is narrowed to int for payment.
            if (cost < 0L || cost > int.MaxValue)
                return (CastleSiegeNpcOperationResult.Failed, currentHealth, maximumHealth);
            if (!player.TryRemoveMoney((int)cost))
                return (CastleSiegeNpcOperationResult.InsufficientMoney, currentHealth, maximumHealth);

            // Without a spawned instance, only the persisted state is healed. Otherwise the
            // instance restores its own health.
            if (attackableNpc is null)
            {
                state.CurrentHp = maximumHealth;
                runtime.IsAlive = true;
            }
            else
            {
                attackableNpc.RestoreFullHealth();
            }
            await context.SaveNpcStatesAsync().ConfigureAwait(false);
            // The returned current health is read from the persisted state after the repair, not
            // from the instance.
            return (CastleSiegeNpcOperationResult.Success, state.CurrentHp, maximumHealth);
        }
        finally
        {
            // The gate is released on every path after it was awaited.
            context.AdministrativeGate.Release();
        }
    }
}
