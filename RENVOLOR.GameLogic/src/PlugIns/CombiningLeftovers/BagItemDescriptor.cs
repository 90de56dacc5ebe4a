/*
 * Describes one bag slot's item by slot, group, number and level.
 */
namespace RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;

public sealed record BagItemDescriptor(
    byte Slot,
    byte Group,
    short Number,
    byte Level,
    bool Locked = false,
    int Quantity = 1);
