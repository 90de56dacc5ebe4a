using RENVOLOR.GameLogic.CastleSiege.NPC;

namespace RENVOLOR.GameLogic.Views.CastleSiege;

/// <summary>
/// The view which shows the interface of a siege machine.
/// </summary>
public interface ICastleSiegeMachineInterfacePlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the interface of the siege machine, or its refusal.
    /// </summary>
    /// <param name="success">A value indicating whether the player operates the machine.</param>
    /// <param name="machineType">The type of the machine.</param>
    /// <param name="machineId">The object id of the machine.</param>
    ValueTask ShowMachineInterfaceAsync(bool success, CastleSiegeMachineType machineType, ushort machineId);
}

/// <summary>
/// The view which shows the interface of a gate lever.
/// </summary>
public interface ICastleSiegeGateInterfacePlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the interface of the gate which the lever operates.
    /// </summary>
    /// <param name="leverType">The type of the lever.</param>
    /// <param name="gateId">The object id of the gate.</param>
    /// <param name="isGateOpen">A value indicating whether the gate is open.</param>
    ValueTask ShowGateInterfaceAsync(byte leverType, ushort gateId, bool isGateOpen);
}

/// <summary>
/// The view which shows the siege mini map.
/// </summary>
public interface ICastleSiegeMiniMapPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the positions of the players of the own side.
    /// </summary>
    /// <param name="players">The positions.</param>
    ValueTask ShowPlayerPositionsAsync(IReadOnlyList<CastleSiegeMiniMapPlayerInfo> players);

    /// <summary>
    /// Shows the positions of the standing gates and statues.
    /// </summary>
    /// <param name="npcs">The positions.</param>
    ValueTask ShowNpcPositionsAsync(IReadOnlyList<CastleSiegeMiniMapNpcInfo> npcs);
}

/// <summary>
/// The view which shows the state of a crown switch.
/// </summary>
public interface ICastleSiegeSwitchInfoPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the state of the switch.
    /// </summary>
    /// <param name="switchInfo">The state of the switch.</param>
    ValueTask ShowSwitchInfoAsync(CastleSiegeSwitchInfo switchInfo);
}

/// <summary>
/// The view which shows whether the crown can be taken.
/// </summary>
public interface ICastleSiegeCrownStatePlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows whether the crown can be taken.
    /// </summary>
    /// <param name="isAvailable">A value indicating whether the crown can be taken.</param>
    ValueTask ShowCrownStateAsync(bool isAvailable);
}

/// <summary>
/// The view which shows a command of the alliance master.
/// </summary>
public interface ICastleSiegeCommandPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the command.
    /// </summary>
    /// <param name="team">The command group.</param>
    /// <param name="positionX">The x coordinate.</param>
    /// <param name="positionY">The y coordinate.</param>
    /// <param name="command">The command.</param>
    ValueTask ShowGuildCommandAsync(byte team, byte positionX, byte positionY, CastleSiegeCommandType command);
}

/// <summary>
/// The view which shows the result of buying or repairing a defense structure.
/// </summary>
public interface ICastleSiegeNpcOperationResultPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the result of a purchase.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <param name="npcNumber">The monster number of the structure.</param>
    /// <param name="npcIndex">The instance id of the structure.</param>
    ValueTask ShowBuyResultAsync(CastleSiegeNpcOperationResult result, uint npcNumber, uint npcIndex);

    /// <summary>
    /// Shows the result of a repair.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <param name="npcNumber">The monster number of the structure.</param>
    /// <param name="npcIndex">The instance id of the structure.</param>
    /// <param name="currentHealth">The health after the repair.</param>
    /// <param name="maximumHealth">The maximum health.</param>
    ValueTask ShowRepairResultAsync(CastleSiegeNpcOperationResult result, uint npcNumber, uint npcIndex, int currentHealth, int maximumHealth);
}

/// <summary>
/// The view which shows the list of the defense structures to the castle owner.
/// </summary>
public interface ICastleSiegeNpcListPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the structures.
    /// </summary>
    /// <param name="npcs">The structures.</param>
    ValueTask ShowNpcListAsync(IReadOnlyList<CastleSiegeNpcInfo> npcs);
}

/// <summary>
/// The view which shows the information of the hunt zone guard.
/// </summary>
public interface ICastleSiegeHuntZoneGuardInfoPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the access and the fee of the hunt zone.
    /// </summary>
    /// <param name="accessType">The access of the player.</param>
    /// <param name="isHuntZoneEnabled">A value indicating whether the hunt zone is open.</param>
    /// <param name="fee">The hunt tax the player sees.</param>
    /// <param name="maximumTax">The maximum hunt tax.</param>
    /// <param name="baseFee">The base entrance fee.</param>
    ValueTask ShowHuntZoneGuardInfoAsync(CastleSiegeHuntZoneAccessType accessType, bool isHuntZoneEnabled, int fee, int maximumTax, int baseFee);
}
