/*
 * Declares eleven kinds with implicit values, Destructible 0 through TrapObject 10, so inserting
 * or reordering members shifts every later value.
 */
namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The NpcObjectKind values.
/// </summary>
public enum NpcObjectKind
{
    Destructible,
    GeneralDefense,
    GeneralMonster,
    GeneralSlayer,
    Guard,
    Merchant,
    Mine,
    Monster,
    PassiveNpc,
    Trap,
    TrapObject,
}
